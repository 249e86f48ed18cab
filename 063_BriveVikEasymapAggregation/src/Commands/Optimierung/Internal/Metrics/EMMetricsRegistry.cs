using System;
using System.Threading.Tasks;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Document.Licenses;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics
{
    /// <summary>
    /// Lizenzfragen zu den Entfernungsberechnungen des Programms. Die eingebauten Luftlinienberechnungen sind
    /// lizenzfrei; alle anderen (z. B. Distanzmatrizen) gelten nur dann als lizenziert, wenn die Lizenzdaten
    /// des Programms (Pro-Lizenz mit verfügbaren Credits) es sagen. Ohne solche Daten lautet die Antwort immer
    /// "nicht lizenziert".
    /// </summary>
    public static class EMMetricsRegistry
    {
        private static bool s_registered;

        /// <summary>
        /// Meldet die Distanzmatrix-Berechnungen (ID "Verkehrsmittel.Bereichstyp") bei der
        /// <see cref="MetricsRegistry"/> an, damit gespeicherte Einstellungen sie wiederfinden.
        /// </summary>
        public static void RegisterEmMetrics()
        {
            if (s_registered)
                return;
            s_registered = true;
            MetricsRegistry.Instance.RegisterResolver(ResolveDistanceMatrixProvider);
            MetricsRegistry.Instance.RegisterProviderSource(DistanceMatrixProviderHelper.GetAvailableDistanceCalculationProviders);
        }

        private static IDistanceCalculationProvider ResolveDistanceMatrixProvider(string id)
        {
            int dot = id.IndexOf('.');
            if (dot <= 0 || dot == id.Length - 1)
                return null;
            TransportModes tm;
            RangeTypes rt;
            if (!Enum.TryParse(id.Substring(0, dot), out tm) || !Enum.IsDefined(typeof(TransportModes), tm))
                return null;
            if (!Enum.TryParse(id.Substring(dot + 1), out rt) || !Enum.IsDefined(typeof(RangeTypes), rt))
                return null;
            return new DistanceMatrixMetricsProvider(tm, rt);
        }

        /// <summary>
        /// TRUE, wenn die Berechnung eine Lizenz braucht: alles außer den eingebauten Luftlinienberechnungen.
        /// </summary>
        public static bool IsLicenseDependent(IDistanceCalculationProvider provider)
        {
            if (provider == null)
                return false;
            return !(provider is EuklidischeDistanzProvider) && !(provider is BarrierendistanzProvider);
        }

        /// <summary>
        /// TRUE nur, wenn die Lizenzdaten des Programms eine gültige Pro-Lizenz mit verfügbaren Credits
        /// ausweisen; in allen anderen Fällen (auch bei Fehlern der Abfrage) FALSE.
        /// </summary>
        public static async Task<bool> IsLicensedAsync(IDistanceCalculationProvider provider)
        {
            if (provider == null)
                return false;
            try
            {
                var app = EMApplication.Current;
                if (app == null || !app.IsPro)
                    return false;
                int credits = await EmProCreditsHelper.Instance.GetCreditsAvailableAsync(false).ConfigureAwait(false);
                return credits > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Ersetzt eine nicht lizenzierte, lizenzpflichtige Berechnung durch die Luftlinienberechnung.
        /// </summary>
        public static IDistanceCalculationProvider CheckReplaceProvider(IWindow owner, MapBasedAnalysis analyse, IDistanceCalculationProvider provider)
        {
            return ReplaceIfLicenseDependent(provider);
        }

        /// <summary>
        /// Wie oben; <paramref name="isLicensed"/> ist das Ergebnis von <see cref="IsLicensedAsync"/>.
        /// </summary>
        public static IDistanceCalculationProvider CheckReplaceProvider(CommandExecuteArgs args, IDistanceCalculationProvider provider, bool isLicensed)
        {
            if (isLicensed)
                return provider;
            return ReplaceIfLicenseDependent(provider);
        }

        private static IDistanceCalculationProvider ReplaceIfLicenseDependent(IDistanceCalculationProvider provider)
        {
            if (provider == null || IsLicenseDependent(provider))
                return MetricsRegistry.DefaultDistanceCalculationProvider;
            return provider;
        }

        /// <summary>
        /// Verbucht einen Credit für <paramref name="feature"/>, wenn die Berechnung lizenzpflichtig ist. Sind
        /// keine Credits verfügbar, wirft der Lizenzdienst eine Ausnahme.
        /// </summary>
        public static async Task ConsumeCredits(IDistanceCalculationProvider provider, string feature)
        {
            if (!IsLicenseDependent(provider))
                return;
            await EmProCreditsHelper.Instance.ConsumeCreditsAsync(feature).ConfigureAwait(false);
        }
    }
}
