using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// Die bekannten Entfernungsberechnungen (Luftlinie, Luftlinie mit Barrieren), nach ihrer ID abrufbar.
    /// Voreinstellung ist die Luftlinienentfernung.
    /// </summary>
    public class MetricsRegistry
    {
        // vor s_instance, das sie im Konstruktor verwendet
        /// <summary>
        /// Luftlinienentfernung; wird verwendet, wenn keine oder eine unbekannte Berechnung gewählt ist.
        /// </summary>
        public static readonly IDistanceCalculationProvider DefaultDistanceCalculationProvider = new EuklidischeDistanzProvider();

        static readonly MetricsRegistry s_instance = new MetricsRegistry();

        readonly List<IDistanceCalculationProvider> m_providers = new List<IDistanceCalculationProvider>();

        readonly List<Func<string, IDistanceCalculationProvider>> m_resolvers = new List<Func<string, IDistanceCalculationProvider>>();

        readonly List<Func<Providers.IGeographicStructure, IEnumerable<IDistanceCalculationProvider>>> m_sources =
            new List<Func<Providers.IGeographicStructure, IEnumerable<IDistanceCalculationProvider>>>();

        MetricsRegistry()
        {
            m_providers.Add(DefaultDistanceCalculationProvider);
            m_providers.Add(new BarrierendistanzProvider());
        }

        public static MetricsRegistry Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Die Berechnung mit der ID <paramref name="id"/>, oder null, wenn keine solche bekannt ist.
        /// </summary>
        public IDistanceCalculationProvider GetById(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            lock (m_providers)
            {
                foreach (IDistanceCalculationProvider p in m_providers)
                {
                    if (string.Equals(p.GetID(), id, StringComparison.Ordinal))
                        return p;
                }
                foreach (var resolve in m_resolvers)
                {
                    IDistanceCalculationProvider p = resolve(id);
                    if (p != null)
                        return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Meldet eine Funktion an, die die für eine Wurzelebene zusätzlich verfügbaren Berechnungen liefert.
        /// </summary>
        public void RegisterProviderSource(Func<Providers.IGeographicStructure, IEnumerable<IDistanceCalculationProvider>> source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            lock (m_providers)
            {
                if (!m_sources.Contains(source))
                    m_sources.Add(source);
            }
        }

        /// <summary>
        /// Die fest registrierten Berechnungen und die für <paramref name="rootLayer"/> zusätzlich verfügbaren.
        /// </summary>
        public IList<IDistanceCalculationProvider> GetProviders(Providers.IGeographicStructure rootLayer)
        {
            var result = new List<IDistanceCalculationProvider>();
            Func<Providers.IGeographicStructure, IEnumerable<IDistanceCalculationProvider>>[] sources;
            lock (m_providers)
            {
                result.AddRange(m_providers);
                sources = m_sources.ToArray();
            }
            if (rootLayer != null)
            {
                foreach (var source in sources)
                {
                    foreach (var p in source(rootLayer))
                    {
                        if (p != null && !result.Exists(r => string.Equals(r.GetID(), p.GetID(), StringComparison.Ordinal)))
                            result.Add(p);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Meldet eine Funktion an, die Berechnungen erzeugt, deren IDs nicht fest registriert sind (z. B.
        /// Distanzmatrizen je Verkehrsmittel); sie liefert null für unbekannte IDs.
        /// </summary>
        public void RegisterResolver(Func<string, IDistanceCalculationProvider> resolver)
        {
            if (resolver == null)
                throw new ArgumentNullException(nameof(resolver));
            lock (m_providers)
            {
                if (!m_resolvers.Contains(resolver))
                    m_resolvers.Add(resolver);
            }
        }
    }
}
