/*
 * Collects the analyses under a report container and converts each classification they expose to
 * user-defined mode, first queuing into a Veränderungen an action that restores the
 * classification's prior state. IterateKlassifizierungen is the shared walker: it skips null
 * analyses and null classifications, applies an optional predicate, then runs two callbacks in
 * fixed order on each match. The remaining helpers set every analysis under a GeographicArea to
 * ignore data source pre-filters, and turn a classification's current class colours and symbol
 * sizes into explicit values.
 */
using BriveVik.Classify;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Common.Data;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Reporting.Internal
{
    public class ReportKlassifizierungHelper
    {
        public static void SetKlassifizierungenToBenutzerdefiniert(WindowlessContainer master, Predicate<Classify.Klassifizierung> changeKlassifizierung, Veränderungen v)
        {
            master.PerformLayout();

            // The projection may yield null analyses; IterateKlassifizierungen skips those.
            var ana = master.FindByType<IAnalysisLayer>(/*direction*/ false).Select(_al => _al.Analysis);
            
            // The save callback runs before the mode change for each classification, so the
            // restore copy holds its state from before the conversion.
            IterateKlassifizierungen(ana, changeKlassifizierung,
                (k) =>
                {
                    SaveKlassifizierung(k, v);
                },
                (k) =>
                {
                    SetLastGenModeToBenutzerdefiniertEx(k);
                });

            // Added after every per-classification restore action, so the layout refresh is the
            // last action queued.
            v.Aktionen.Add(delegate ()
            {
                master.PerformLayout();
            });
        }

        /// <summary>
        /// Classifications with classes switch to user-defined mode. Classless ones change only in
        /// discrete mode, where the forced min and max are pinned to the current classless range;
        /// other classless modes are left untouched.
        /// </summary>
        private static void SetLastGenModeToBenutzerdefiniertEx(Classify.Klassifizierung k)
        {
            if (!k.Klassenlos)
            {
                k.SetLastGenModeToBenutzerdefiniert();
            }
            else
            {
                if (k.LastGenMode == GenModes.Klassenlos_Diskret)
                {
                    k.ForceMin = k.KlassenlosMin;
                    k.ForcedMax = k.KlassenlosMax;
                }
            }
        }

        /// <summary>
        /// A null predicate accepts every non-null classification, and either action may be null.
        /// Example: with both actions set and an implementation holding 3 classifications, one of
        /// them null, each action runs twice.
        /// </summary>
        public static void IterateKlassifizierungen(IEnumerable<IAnalysis> analysen, Predicate<Klassifizierung> changeKlassifizierung, Action<Klassifizierung> action1, Action<Klassifizierung> action2)
        {
            foreach (IAnalysis ana in analysen)
            {
                if (ana == null)
                    continue;

                // Runs for each non-null analysis, even ones that do not expose a classified
                // implementation below.
                ana.TryForcePendingUpdateDynamicKlassifizierung();

                IKlassifizierteAnalyseImplementationProvider kap
                    = ana as IKlassifizierteAnalyseImplementationProvider;
                var ai = kap?.AnalysisImplementation;
                if (ai != null)
                {
                    for (int i = 0; i < ai.Count; i++)
                    {
                        Klassifizierung k = ai.GetKlassifizierung(i);
                        if (k != null)
                        {
                            if (changeKlassifizierung == null || changeKlassifizierung(k))
                            {
                                if (action1 != null)
                                {
                                    action1(k);
                                }
                                if (action2 != null)
                                {
                                    action2(k);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The snapshot is taken now. The delegate holds both the copy and the live object, so
        /// running it writes the snapshot back into the same instance k, and references to k held
        /// elsewhere see the restored values.
        /// </summary>
        public static void SaveKlassifizierung(Klassifizierung k, Veränderungen v)
        {
            Klassifizierung kKopie = new Klassifizierung();
            Klassifizierung.CopyInto(k, kKopie);
            v.Aktionen.Add(delegate ()
            {
                Klassifizierung.CopyInto(kKopie, k);
            });
        }

        public static void SetKlassifizierungenBeachteInseldarstellung(GeographicArea ga)
        {
            // Null layers and layers without an analysis are skipped.
            foreach (IAnalysisLayer al in ga.FindByType<IAnalysisLayer>(/*direction*/ false))
            {
                if (al?.Analysis != null)
                {
                    al.Analysis.DataInspectionOps = DataInspectionOps.IgnoreDatasourcePreFilters;
                }
            }
        }

        /// <summary>
        /// Classless classifications return unchanged. For each class the current colour and size
        /// are read first, then the explicit flag is set, then the same value is assigned again, so
        /// the visible value is kept but now marked explicit.
        /// </summary>
        public static void FixColors(Classify.Klassifizierung k)
        {
            if (k.Klassenlos)
                return;

            TraceHelper.Assert(k.LastGenMode == GenModes.Benutzerdefiniert, false, "");

            foreach(Werteklasse w in k.Klassen)
            {
                Brush ss = w.farbe;
                w.FarbeExplizit = true;
                w.farbe = ss;

                double sz = w.Symbolsize;
                w.SymbolsizeExplizit = true;
                w.Symbolsize = sz;
            }
        }
    }
}
