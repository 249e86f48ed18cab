/*
 * Turns provider names from a configuration section into lazily created geo data formats, and uses
 * those formats to create and open physical maps. Providers are read once from the registry
 * section, can be edited through InstalledProvidersRequested, and stay cached for the process.
 * Creation passes a format filter, then the format's own CreatePhysicalMap, then the
 * PhysicalMapInstanceCreated event, and the filter or the event can veto it. Opening takes the
 * Provider key from the connection string, creates the map and calls Open. A second overload
 * reopens with a forced projection when needed. Providers can also be guessed from a file
 * extension.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;


namespace BriveVik.Maps.Providers
{
    public class PhysicalMapFactory
    {
        #region InstalledProviders
        /// <summary>
        /// Guards the one-time build of both provider dictionaries.
        /// </summary>
        private static object lockGetInstalledProviders = new Object();
        /// <summary>
        /// Name-to-type-name pairs after event handlers have had their say; extension lookup also
        /// scans this dictionary directly.
        /// </summary>
        private static Dictionary<string, string> m_InstalledProvidersRaw;
        /// <summary>
        /// The same keys wrapped as InstalledProvider. It is built with the default string
        /// comparer, so lookups are case-sensitive.
        /// </summary>
        private static Dictionary<string, IMapProvider> m_InstalledProviders;

        public class InstalledProvidersRequestedArgs : EventArgs
        {
            /// <summary>
            /// Handlers receive the live dictionary and change it in place, since the property has
            /// a private setter.
            /// </summary>
            public InstalledProvidersRequestedArgs(Dictionary<string, string> installedProviders)
            {
                InstalledProviders = installedProviders;
            }

            public Dictionary<string, string> InstalledProviders { get; private set; }
        }

        /// <summary>
        /// Wird ausgelöst, wenn die InstalledProviders ermittelt werden. Dabei werden die installierten Provider Namen und ihr TypeName aus den Registryeinträgen
        /// als Dictionary&lt;string,string&gt; im Argument übergeben. 
        /// In diesem Dictionary können im EventProzessor zusätzliche Provider aufgenommen oder vorhandene herausgenommen werden.
        /// </summary>
        public static event EventHandler<InstalledProvidersRequestedArgs> InstalledProvidersRequested;

        /// <summary>
        /// A lazy wrapper that resolves TypeName to a geo data format on first access and remembers
        /// a failure.
        /// </summary>
        private class InstalledProvider : IMapProvider
        {
            private IGeoDataFormat _geoDataFormat;

            /// <summary>
            /// Set once loading has failed. After that, GeoDataFormat stays null, IsValid returns
            /// false, and there is no retry.
            /// </summary>
            private bool _inError;

            public InstalledProvider(string name, string typeName)
            {
                Name = name;
                TypeName = typeName;
            }

            private object lockCreateGeoDataFormat = new object();

            public string Name { get; private set; }

            public string TypeName { get; private set; }

            public bool IsValid()
            {
                // Also false when the type name cannot be resolved; this check does not create the
                // format instance.
                if (_inError ||
                    null == Type.GetType(TypeName))
                {
                    return false;
                }
                return true;
            }

            private void EnsureGeoDataFormat()
            {
                // Fast path without the lock, once a format exists or loading has failed.
                if (_geoDataFormat != null || _inError)
                {
                    return;
                }

                lock (lockCreateGeoDataFormat)
                {

                    // Checked again inside the lock so that only one thread creates the format.
                    if (_geoDataFormat == null)
                    {
                        try
                        {
                            Type type = Type.GetType(TypeName);
                            // Prefers a public static Instance property as a shared instance.
                            // Without it, the type's parameterless constructor is used after an
                            // assertion.
                            System.Reflection.PropertyInfo fieldInfo = type.GetProperty("Instance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
                            if (fieldInfo != null)
                                _geoDataFormat = (IGeoDataFormat)fieldInfo.GetValue(null);
                            else
                            {
                                TraceHelper.Assert(false, "Kein Instanzmember vorhanden");
                                _geoDataFormat = (IGeoDataFormat)Activator.CreateInstance(type);
                            }

                        }
                        catch (Exception e)
                        {
                            // Failures in type resolution, property access, the constructor or the
                            // cast are all traced and mark the provider as broken.
                            TraceHelper.TraceAndReportError(e);
                            _inError = true;
                            return;
                        }
                    }
                }
            }

            public IGeoDataFormat GeoDataFormat
            {
                get
                {
                    EnsureGeoDataFormat();
                    return _geoDataFormat;
                }
            }
        }


        private static void EnsureInstalledProvidersAvailable()
        {
            // One lock serializes all callers: the first builds the tables, and later callers
            // return immediately.
            lock (lockGetInstalledProviders)
            {
                if (null == m_InstalledProvidersRaw)
                {
                    m_InstalledProvidersRaw = Registry.GetSectionEntries(PhysicalMapFactory.ConfigSectionMapFormats);

                    // The event fires only on that first build, so handlers subscribed later never
                    // see the list.
                    if (null != InstalledProvidersRequested)
                    {
                        InstalledProvidersRequestedArgs args = new InstalledProvidersRequestedArgs(m_InstalledProvidersRaw);
                        InstalledProvidersRequested(null, args);
                        // Adopts the args' dictionary so that handlers' additions and removals
                        // take effect.
                        m_InstalledProvidersRaw = args.InstalledProviders;
                    }

                    m_InstalledProviders = m_InstalledProvidersRaw.ToDictionary(pair => pair.Key, pair => {
                        return new InstalledProvider(pair.Key, pair.Value) as IMapProvider;
                    });
                }
            }
        }

        public static IEnumerable<IMapProvider> GetInstalledProviders()
        {
            EnsureInstalledProvidersAvailable();
            // Includes providers whose type cannot be loaded; callers can filter them with
            // IsValid.
            return m_InstalledProviders.Values;
        }

        /// <summary>
        /// Liefert für einen Provider (z.B. MIF oder ATKIS) eine bereits erstellte
        /// GeoDataFormat Instanz zurück, der zuvor bereits z.B. für die Dateifilter
        /// verwendet worden ist.
        /// </summary>
        /// <param name="strProvider"></param>
        /// <returns></returns>
        public static IGeoDataFormat GetGeoDataFormat(string strProvider)
        {
            EnsureInstalledProvidersAvailable();

            // An unknown name yields null, and so does a known provider whose format failed to
            // load.
            if (false == m_InstalledProviders.ContainsKey(strProvider))
            {
                return null;
            }

            return m_InstalledProviders[strProvider].GeoDataFormat;
        }
        #endregion

        /// <summary>
        /// Convenience overload that treats the request as not browsing.
        /// </summary>
        public static IPhysicalMap Create(IServiceProvider serviceProvider, string strProvider)
        {
            return Create(serviceProvider, strProvider, false);
        }

        /// <summary>
        /// Cancelable event data for the format filter, naming the format that is about to produce
        /// a map.
        /// </summary>
        public class CreatingPhysicalMapInstanceArgs : System.ComponentModel.CancelEventArgs
        {
            public CreatingPhysicalMapInstanceArgs(IGeoDataFormat geoDataFormat)
            {
                GeoDataFormat = geoDataFormat;
            }

            public IGeoDataFormat GeoDataFormat { get; private set; }
            /// <summary>
            /// Wird false, wenn eine Datei exportiert wird.
            /// </summary>
            public bool Browsing { get; set; }
        }

        #region Create PhysicalMap
        private static bool IsAllowedFormat(IGeoDataFormat geoDataFormat, bool browsing)
        {
            // With no creating handler registered, every format is allowed.
            if (false == AssemblyGlobalProperties.HasPhysicalMapInstanceCreatingHandler)
                return true;

            var args = new CreatingPhysicalMapInstanceArgs(geoDataFormat);
            args.Browsing = browsing;
            // A handler vetoes the format by setting Cancel.
            AssemblyGlobalProperties.FirePhysicalMapInstanceCreating(null, args);
            return !args.Cancel;
        }

        /// <summary>
        /// Cancelable event data for PhysicalMapInstanceCreated; the map already exists when the
        /// event is raised.
        /// </summary>
        public class CreatePhysicalMapInstanceArgs : System.ComponentModel.CancelEventArgs
        {
            public CreatePhysicalMapInstanceArgs(IPhysicalMap pm)
            {
                PhysicalMap = pm;
            }

            public IPhysicalMap PhysicalMap { get; private set; }
        }
        public static event EventHandler<CreatePhysicalMapInstanceArgs> PhysicalMapInstanceCreated;

        /// <summary>
        /// Erstellt eine IPhysicalMap für einen bestimmten Provider.
        /// </summary>
        /// <returns></returns>
        public static IPhysicalMap Create(IServiceProvider serviceProvider, string strProvider, bool browsing)
        {
            IGeoDataFormat map = GetGeoDataFormat(strProvider);
            // Returns null for an unknown provider, a format that failed to load, or a vetoed
            // format.
            if (map == null || false == IsAllowedFormat(map, browsing))
            {
                return null;
            }
            var m = map.CreatePhysicalMap(new PhysicalMapFromFormatCreationArgs(serviceProvider));

            if (m == null)
            {
                TraceHelper.Assert(false, "Der GeoDataFormat " + map.GetType().FullName + " konnte keine PhysicalMap erstellen.");
                return null;
            }

            // Asserts that the new map reports the requested provider name and, if it exposes a
            // service provider, that it is the caller's.
            TraceHelper.Assert(PhysicalMapExtensions.GetProviderName(m) == strProvider);

            var pmSite = m as IServiceProviderSite;
            if (pmSite != null)
            {
                TraceHelper.Assert(pmSite.ServiceProvider == serviceProvider);
            }

            if (m != null && PhysicalMapInstanceCreated != null)
            {
                CreatePhysicalMapInstanceArgs args = new CreatePhysicalMapInstanceArgs(m);
                PhysicalMapInstanceCreated(null, args);
                // A handler can cancel here, and null is then returned.
                if (args.Cancel)
                    m = null;
            }

            return m;
        }
        #endregion

        #region Open a physical map
        /// <summary>
        /// Erstelle eine PhysicalMap und öffne sie mit einer Verbindungszeichenfolge.
        /// </summary>
        /// <param name="strConnectionString"></param>
        /// <returns></returns>
        public static IPhysicalMap Open(IServiceProvider serviceProvider, string strConnectionString, CancellationToken cancellationToken=default(CancellationToken))
        {
            // Read the provider first to load correct data access components
            string strProvider = GetProvider(strConnectionString);
            // Passes browsing as false to the format filter.
            IPhysicalMap pm = Create(serviceProvider, strProvider);
            if (pm == null)
            {
                // Unlike Create, this reports a failed creation by throwing rather than returning
                // null.
                throw new System.Exception("Failed to create PhysicalMap");
            }

            // Open may throw; the created map is then disposed and the exception rethrown.
            try
            {
                pm.Open(strConnectionString, cancellationToken);
            }
            catch
            {
                pm.Dispose();
                throw;
            }
            return pm;
        }

        public static IPhysicalMap Open(IServiceProvider serviceProvider, string connectionString, SpatialReference spatialReference, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (spatialReference == null)
                throw new ArgumentNullException();
            if (connectionString == null)
                throw new ArgumentNullException();
            var args = ConnectionStringParser.Parse(connectionString);
            // The caller's reference must be the only source of the projection, so a connection
            // string that already sets one is rejected.
            if (ArgumentParser.TryGetFirstValue(args, "ProjectionSettings", out var _, false))
            {
                throw new ArgumentException("20241011: Der ConnectionString darf nicht bereits ein Koordinatensystem festlegen", nameof(connectionString));
            }

            // The call goes to the overload without a reference, which throws if creation or
            // opening fails. If the opened map's projection already equals the requested one, that
            // map is returned.
            var pm = Open(serviceProvider, connectionString, cancellationToken);
            if (pm == null)
                return null;
            var cmpr = BriveVik.Projection.ProjectionComparer.Instance.Equals(pm.ProjectionSettings, spatialReference);
            if (cmpr)
                return pm;
            pm.Dispose();
            var spref = SpatialReferenceEncoding.FromSpatialReference(spatialReference, SpatialReferenceEncodings.SemicolonSeparated);

            // Otherwise reopens with the target encoded semicolon-separated as ProjectionSettings;
            // the first map is disposed before that.
            ArgumentParser.Set(args, "ProjectionSettings", spref);
            connectionString = (string)ConnectionStringParser.ToString(args);
            var pm2 = Open(serviceProvider, connectionString, cancellationToken);
            // A map whose projection still differs after reopening is disposed, and null is
            // returned.
            cmpr = BriveVik.Projection.ProjectionComparer.Instance.Equals(pm2.ProjectionSettings, spatialReference);
            TraceHelper.Assert(cmpr);
            if (!cmpr)
            {
                pm2.Dispose();
                return null;
            }
            return pm2;
        }
        #endregion

        #region Determine provider from filename
        public static string GetProviderNameFromFilename(IServiceProvider serviceProvider, string filename)
        {
            // Example: "roads.abc" gives ext ".ABC" and extProvider "ABC". The dotted extension is
            // then lowercased to ".abc" for the file-filter pass.
            string ext = Path.GetExtension(filename).ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(ext))
                return null;
            var extProvider = ext.Substring(1);
            ext = ext.ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(extProvider))
                return null;

            EnsureInstalledProvidersAvailable();

            // Exakter Track auf Provider.
            foreach (var kvp in m_InstalledProvidersRaw)
            {
                // Matches provider names exactly and case-sensitively against the upper-case
                // extension.
                if (extProvider == kvp.Key)
                    return kvp.Key;
            }

            // Track auf geladene filefilter,
            foreach (var kvp in m_InstalledProvidersRaw)
            {
                // Each provider is created just to read its extensions, so this pass raises the
                // creation events for every provider it tries.
                if (GetAllFileFilters(serviceProvider, kvp.Key).Contains(ext))
                    return kvp.Key;
            }

            return null;
        }

        private static IEnumerable<string> GetAllFileFilters(IServiceProvider serserviceProvider, string provider)
        {
            try
            {
                // Builds a throwaway map, with browsing as false, to read its format's
                // SupportedFileExtensions. A vetoed or failed creation gives an empty list.
                using (var pm = Create(serserviceProvider, provider))
                {
                    IEnumerable<string> allFilters = pm?.GeoDataFormat?.SupportedFileExtensions;
                    TraceHelper.Assert(allFilters != null, $"GeoDataFormat {pm?.GeoDataFormat?.GetType().FullName} liefert keine SupportedFileExtensions zurück");
                    return allFilters ?? new string[] {};
                }
            }
            catch (Exception e)
            {
                // Creation errors are traced and treated as no supported extensions.
                TraceHelper.TraceAndReportError(e);
            }
            return new string[] {};
        }
        #endregion

        #region Other
        public static IPhysicalMap GetProviderFromFilename(IServiceProvider serviceProvider, string filename)
        {
            string provider = GetProviderNameFromFilename(serviceProvider, filename);
            if (string.IsNullOrEmpty(provider))
                return null;

            // Returns an unopened map for the provider guessed from the file name, or null.
            return PhysicalMapFactory.Create(serviceProvider, provider);
        }

        public static string GetProvider(string connect)
        {
            var args = ConnectionStringParser.Parse(connect);
            // The provider name is the first Provider entry of the parsed connection string.
            return ArgumentParser.GetFirstValue(args, "Provider", false);
        }
        #endregion

        /// <summary>
        /// The configuration section whose entries map provider names to type names.
        /// </summary>
        public const string ConfigSectionMapFormats = "BriveVik.Maps.Providers.GeoDataFormats";
    }
}
