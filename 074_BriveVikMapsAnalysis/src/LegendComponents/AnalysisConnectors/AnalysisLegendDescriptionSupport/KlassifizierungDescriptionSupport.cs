/*
 * Builds legend descriptions from a Klassifizierung for the analysis legend, and reports which
 * description type that will be. GetDescription picks the builder from the classification: uniform
 * when it is not data-bound, otherwise by KlassenlosMode (class list, colour gradient,
 * proportional or square-root size, or direct values). All builders except the direct one then get
 * a shared finishing pass: unclassified entry, data type, tag type, comparison mode, then common
 * statistics and per-class statistics from the analysis data. The direct builder counts its own
 * hits and returns before that pass. Separate entry points copy uniform brush, size and tag
 * defaults from other classifications into a description's DisplayDefaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Classify;
using BriveVik.Classify.Helper;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.AnalysisLegendDescriptionSupport
    {
    /// <summary>
    /// KlassifizierungDescriptionSupport:
    /// Erzeugt aus einer Klassifizierung eine <see cref="ILegendDescription"/>, die für das Anzeigen in der
    /// <see cref="AnalyseLegendControl"/> verwendet werden kann.
    /// btw.: Klassifizierung ist ein hardgecodetter Tippfehler, der aus Zeitgründen durch alle Schichten gezogen und nicht
    /// korrigiert wurde. Es soll <b>Klassifikation</b> heissen.
    /// </summary>
    public static class KlassifizierungDescriptionSupport
        {
        /// <summary>
        /// Erzeugt aus einer Klassifizierung eine <see cref="ILegendDescription"/>, die für das Anzeigen in der
        /// <see cref="AnalyseLegendControl"/> verwendet werden kann.
        /// </summary>
        /// <param name="k">Die Klassifikation</param>
        /// <param name="daten">Die Daten für die Statistik</param>
        /// <param name="ef">Gibt an, was von der Klassifizierung bearbeitet wird</param>
        /// <param name="szCtx">Der Skalierung- und Normierungskontext einer Karte mit aktuellem Ausschnitt</param>
        /// <param name="requirements">Gibt an welche Art von Informationrn benötigt werden</param>
        /// <returns>Die legende</returns>
        public static ILegendDescription GetDescription(Klassifizierung k, IAnalyisData daten, EditedFeature ef, SizingContext szCtx, LegendDescriptionRequirements requirements)
            {
            // Non-data-bound classifications short-circuit to a UniformDescription, which skips
            // every statistics step below.
            if (IsUniform(k))
                return GetUniformDescription(k, ef, szCtx);
            else
                {
                BaseClassificationDescription result = null;
                // GetDescriptionType mirrors this dispatch, so a new mode has to be added in both
                // places.
                switch (k.KlassenlosMode)
                    {
                    case KlassenlosModes.NichtKlassifiziert:
                        result = GetKlassifizierungDescription(k, ef, szCtx);
                        break;
                    case KlassenlosModes.LineareInterpolation:
                        // The asserts record which EditedFeature each mode expects; they only
                        // trace and do not stop execution.
                        TraceHelper.Assert(ef.HasFlag(EditedFeature.Color));
                        result = GetVerlaufDescription(k);
                        break;
                    case KlassenlosModes.ProportionaleGroesse:
                        TraceHelper.Assert(ef.HasFlag(EditedFeature.Size));
                        result = GetSizeCalculationDescription(k, szCtx, SizeCalculationModes.Linear);
                        break;
                    case KlassenlosModes.SqrtGroesse:
                        TraceHelper.Assert(ef.HasFlag(EditedFeature.Size));
                        result = GetSizeCalculationDescription(k, szCtx, SizeCalculationModes.Sqrt);
                        break;
                    case KlassenlosModes.Direkt:
                        TraceHelper.Assert(!ef.HasFlag(EditedFeature.Size));
                        // Direct mode returns early: its builder already set the unclassified
                        // entry and hit counts, so the shared finishing steps below are skipped
                        // and only DataType is copied.
                        result = GetDirectDescription(k, ef, szCtx, daten, requirements);

                        result.DataType = k.DataType;

                        return result;
                    default:
                        // An unknown mode throws here, while GetDescriptionType returns
                        // DescriptionType.Invalid for the same case.
                        throw new NotSupportedException();
                    }
                // Only the class-list builder and the direct builder set an unclassified entry
                // themselves; the gradient and size builders get the Restklasse as a plain
                // ClassEntry here.
                if (result.UnclassifiedEntry==null)
                    result.UnclassifiedEntry = ToWerteklasseEntry(k.Restklasse, ef, szCtx, false, true);

                result.DataType = k.DataType;
                // Null when the Restklasse or its Tag is null.
                result.CustomTagType = k.Restklasse?.Tag?.GetType();
                result.ComparisonMode = k.CmpMode;

                // The gradient builder presets Statistics with KlassenlosMin/Max; in that case
                // only Sum and Count are refilled, so its Minimum and Maximum stay as set.
                if (result.Statistics == null)
                    result.Statistics = GetCommonStatistics(daten, k, requirements);
                else
                    FillCommonStatisticsSumAndCounts(daten, k, result.Statistics, requirements);

                if (requirements.HasFlag(LegendDescriptionRequirements.Statistics))
                    ApplyStatistik(result as ClassificationDescription, k, daten);

                return result;
                }
            }

        /// <summary>
        /// Gibt die DescriptionType von der zu erzeugenden Legende zurück.
        /// </summary>
        /// <param name="k">Die Klassifikation</param>
        public static DescriptionType GetDescriptionType(Klassifizierung k)
            {
            // Uses the same uniform test as GetDescription, so both agree on when a
            // UniformDescription is produced.
            if (IsUniform(k))
                return UniformDescription.DescriptionType_UniformDescriptionDescription;

            switch (k.KlassenlosMode)
                {
                case KlassenlosModes.ProportionaleGroesse:
                case KlassenlosModes.SqrtGroesse:
                    return SizeCalculationDescription.DescriptionType_SizeCalculationDescriptionDescription;
                case KlassenlosModes.LineareInterpolation:
                    return ColorGradientDescription.DescriptionType_ColorGradientDescriptionDescription;
                case KlassenlosModes.NichtKlassifiziert:
                case KlassenlosModes.Direkt:
                    return ClassificationDescription.DescriptionType_ClassificationDescription;
                default:
                    return DescriptionType.Invalid;
                }
            }
        /// <summary>
        /// Chooses the formula for the factor F in GetSizeCalculationDescription.
        /// </summary>
        private enum SizeCalculationModes
            {
            Linear,
            Sqrt
            }

        /// <summary>
        /// Returns null when there is no data or HardData is not requested, so callers must accept
        /// a null Statistics.
        /// </summary>
        private static CommonStatistics GetCommonStatistics(IAnalyisData daten, Klassifizierung k, LegendDescriptionRequirements requirements)
            {
            if (daten == null)
                return null;

            if (!requirements.HasFlag(LegendDescriptionRequirements.HardData))
                return null;

            CommonStatistics result = null;
            // If no forced min/max is available, the statistics stay without Minimum/Maximum, and
            // the Statistics flag is removed from the local copy of requirements. That makes the
            // fill call below use the short count from daten.Count instead of iterating single
            // values.
            if (!k.GetMinMaxForced(daten, out IComparable min, out IComparable max))
                {
                result = new CommonStatistics();
                requirements &= ~LegendDescriptionRequirements.Statistics;
                }
            else
                {
                result = new CommonStatistics
                    {
                    Minimum=min,
                    Maximum=max
                    };
                }
            
            FillCommonStatisticsSumAndCounts(daten, k, result, requirements);

            return result;
            }

        /// <summary>
        /// Resets Sum and Count first, so a preset statistics object never keeps stale totals, even
        /// when the method returns early.
        /// </summary>
        private static void FillCommonStatisticsSumAndCounts(IAnalyisData daten, Klassifizierung k, CommonStatistics commonStatistics, LegendDescriptionRequirements requirements)
            {
            commonStatistics.Sum = 0;
            commonStatistics.Count = 0;

            if (!requirements.HasFlag(LegendDescriptionRequirements.HardData)
                || daten == null)
                return;

            if (!requirements.HasFlag(LegendDescriptionRequirements.Statistics))
                {
                // Nein, es ist nicht cool daten.Count zu verwenden, da es nicht gleich der Anzahl der Einzeldaten sein muss
                // (z.B. bei kombinierter Filterung), sondern eine gängige Abkürzung
                commonStatistics.Count = daten.Count;
                return;
                }

            // Every single value raises Count, but only values convertible to a finite double add
            // to Sum. For example, values 2, "x" and 3 give Count 3 and Sum 5.
            foreach (// Intelligentes Hochzählern, wenn es Multi-AnalysedFeature-Daten sind
                var haeppchen in EinzeldatenHelper.GetEinzeldaten(daten))
                {
                commonStatistics.Count++;
                if (haeppchen.TryToFiniteDouble(out double ht))
                    { commonStatistics.Sum += ht; }
                }
            }

        /// <summary>
        /// Creates DisplayDefaults only for the two description types it knows; any other
        /// implementer left with null makes this return false, and the caller then skips it.
        /// </summary>
        private static bool EnsureDefaultDisplayProperties(IDefaultDisplaySettings kld)
            {
            if (kld.DisplayDefaults != null)
                return true;

            if (kld is BaseClassificationDescription bck)
                bck.DisplayDefaults = new DisplayProperties();
            if (kld is UniformDescription ud)
                ud.DisplayDefaults = new DisplayProperties();

            TraceHelper.Assert(kld.DisplayDefaults != null);
            return kld.DisplayDefaults != null;
            }


        // ApplyDefaultsFromOtherKlassifizierung können Teil eines ClassificationDescriptions-Objektes
        // sein. Hier werden sie auf der obersten Ebene verwendet
        /// <summary>
        /// Verarbeitet die Defaults der angegebenen <see cref="Klassifizierung"/> für die angegebene
        /// <see cref="ILegendDescription"/>, falls diese <see cref="ILegendDescription"/> DisplayDefaults unterstützt.
        /// </summary>
        public static void ApplyDefaultsFromOtherKlassifizierung(ILegendDescription legendDescription, Klassifizierung k, EditedFeature ef)
            {
            // Class-free classifications have no uniform defaults to contribute.
            if (k.Klassenlos)
                return;

            if (!(legendDescription is IDefaultDisplaySettings idd))
                return;

            if (!EnsureDefaultDisplayProperties(idd))
                return;

            // uniform_brush
            if (ef.HasFlag(EditedFeature.Color))
                {
                idd.DisplayDefaults.Brush = k.GetUniformBrush();
                }

            // uniform_size_or_factor
            if (ef.HasFlag(EditedFeature.Size))
                {
                var sizeContext = legendDescription.GetSizingContext();
                var uniformSize = k.GetUniformSize();
                // A NaN uniform size or a missing sizing context leaves both size defaults
                // unchanged.
                if (!double.IsNaN(uniformSize) && sizeContext != null)
                    {
                    // The same uniform size gives the current size and the normalized size,
                    // converted through the description's sizing context.
                    idd.DisplayDefaults.Size = uniformSize.ToSizeDescription(sizeContext, SizeDescriptionOptions.CurrentSize);
                    idd.DisplayDefaults.NormalizedSize = uniformSize.ToSizeDescription(sizeContext, SizeDescriptionOptions.NormalizedSize);
                    }
                }

            // custom_tag
            if (ef.HasFlag(EditedFeature.CustomTag))
                {
                idd.DisplayDefaults.CustomTag = k.GetUniformTag();
                }
            }

        /// <summary>
        /// Nutzt die Defaults der andere Klassifikationen, um die DefaultDisplaySettings des als Parameter angegebenen ILegendDescriptions
        /// zu ermitteln
        /// </summary>
        /// <param name="legendDescription"></param>
        /// <param name="implementation"></param>
        public static void ApplyDefaultsFromOtherKlassifizierungen(ILegendDescription legendDescription, IKlassifizierteAnalyseImplementation implementation)
            {
            if (implementation == null)
                return;

            // Classifications are applied in index order, each with its own EditedFeature, so
            // later ones overwrite features set by earlier ones.
            for (int i = 0; i < implementation.Count; i++)
                ApplyDefaultsFromOtherKlassifizierung(legendDescription, implementation.GetKlassifizierung(i), implementation.GetEditedFeature(i));
            }
        


        private static UniformDescription GetUniformDescription(Klassifizierung k, EditedFeature ef, SizingContext szCtx)
            {
            UniformDescription result = new UniformDescription();
            // The displayed appearance always comes from the Restklasse, converted like an
            // unclassified entry.
            result.Display = ToWerteklasseEntry(k.Restklasse, ef, szCtx, false, true).Display;
            result.Description = k.Restklasse.bezeichnung;
            result.SizingContext = szCtx;

            // UniformDescription ist auch der Test auf !Datenbasiert. Bei einklassig ist es aber Datenbasiert
            if (k.Klassen.Count == 1
                && k[0].von == null
                && k[0].bis == null)
                {
                result.Description = k[0].bezeichnung;
                }

            return result;
            }

        /// <summary>
        /// isMerkmal takes priority: a feature value gives a DiscreteClassEntry on von; otherwise
        /// the Restklasse gives a plain ClassEntry without bounds; otherwise an IntervalClassEntry
        /// from von to bis.
        /// </summary>
        private static ClassEntry ToWerteklasseEntry(Werteklasse wk, EditedFeature ef, SizingContext szCtx, bool isMerkmal, bool isRestklasse)
            {
            ClassEntry result = null;
            if (isMerkmal)
                result = new DiscreteClassEntry(wk.von);
            else
                if (isRestklasse)
                result = new ClassEntry();
            else
                result = new IntervalClassEntry(wk.von, wk.bis);

            result.Label = wk.bezeichnung;

            DisplayProperties display = new DisplayProperties();

            // Only the features named in ef are copied; the brush is cloned, while the tag is
            // passed by reference.
            if (ef.HasFlag(EditedFeature.Color))
                display.Brush = wk.farbe.CloneTyped();

            if (ef.HasFlag(EditedFeature.CustomTag))
                display.CustomTag = wk.Tag;

            // Sizes need a sizing context; direct entries are built with a null context and so
            // never carry sizes.
            if (ef.HasFlag(EditedFeature.Size) && szCtx != null)
                {
                display.Size = wk.Symbolsize.ToSizeDescription(szCtx, SizeDescriptionOptions.CurrentSize);
                display.NormalizedSize = wk.Symbolsize.ToSizeDescription(szCtx, SizeDescriptionOptions.NormalizedSize);
                }

            result.Display = display;
            return result;
            }

        private static bool IsUniform(Klassifizierung k)
            {
            // Uniform means the classification is not bound to data.
            return !KlassifizierungHelper.IsDataBound(k);
            }

        private static bool IsMerkmal(Klassifizierung k)
            {
            return k.LastGenMode == GenModes.Merkmal;
            }

        /// <summary>
        /// A feature classification whose only class has both bounds null counts as empty; its
        /// legend gets no class entries.
        /// </summary>
        private static bool IsLeereMerkmalsklassifizierung(Klassifizierung k)
            {
            return k != null
                && k.LastGenMode == GenModes.Merkmal
                && k.Klassen.Count == 1
                && k.Klassen[0].von == null
                && k.Klassen[0].bis == null;
            }

        private static ClassificationDescription GetKlassifizierungDescription(Klassifizierung k, EditedFeature ef, SizingContext szCtx)
            {
            if (IsLeereMerkmalsklassifizierung(k))
                return new ClassificationDescription(new ClassEntry[] { });

            // Every class becomes an entry in class order, discrete for feature classifications
            // and interval for the rest.
            IEnumerable<ClassEntry> result = from _wk in k.Klassen select ToWerteklasseEntry(_wk, ef, szCtx, IsMerkmal(k), false);
            ClassificationDescription cd = new ClassificationDescription(result);
            return cd;
            }

        private static ColorGradientDescription GetVerlaufDescription(Klassifizierung k)
            {
            // Each gradient stop keeps its share and value in the order of k.Farbverlauf.
            var distribution = from _sp in k.Farbverlauf select new ColorGradientEntry(_sp.Anteil, _sp.Wert);
            ColorGradientDescription result = new ColorGradientDescription(distribution);
            // These Minimum/Maximum values are what the shared finishing step in GetDescription
            // keeps when it refills Sum and Count.
            result.Statistics = new CommonStatistics { Minimum = k.KlassenlosMin, Maximum = k.KlassenlosMax };
            return result;
            }

        private static SizeCalculationDescription GetSizeCalculationDescription(Klassifizierung k, SizingContext szCtx, SizeCalculationModes mode)
            {
            SizeCalculationDescription result = new SizeCalculationDescription();

            // A zero maximum would divide by zero in both formulas below.
            if (k.KlassenlosMax == 0)
                throw new ArgumentException();

            TraceHelper.Assert(k.Groessenverlauf.Count == 2);
            TraceHelper.Assert(k.KlassenlosMin == 0, "Falls KlassenlosMin!=0, kann keine SizeCalculationDescription in dieser Form ausgegeben werden.");

            // Uses the value of the second size stop as the size at KlassenlosMax, or 1 when fewer
            // than two stops exist.
            double groesseAucKlassenlosMax = k.Groessenverlauf.Count >= 2 ? k.Groessenverlauf[1].Wert : 1;
            switch (mode)
                {
                case SizeCalculationModes.Linear:
                    // Example: a size of 10 at a maximum of 100 gives F = 10 / 100 = 0.1.
                    result.F = groesseAucKlassenlosMax / k.KlassenlosMax;
                    break;
                case SizeCalculationModes.Sqrt:
                    // Example: a size of 10 at a maximum of 100 gives F = 10 / sqrt(100) = 1 with
                    // exponent E = 0.5, and 1 * 100^0.5 = 10 again.
                    result.F = groesseAucKlassenlosMax / Math.Sqrt(k.KlassenlosMax);
                    result.E = 0.5;
                    break;
                }

            result.SizingContext = szCtx;

            return result;
            }

        private static ClassEntry FromDirectData(Klassifizierung k, EditedFeature ef, object wert)
            {
            // Values that Analyse maps to the Restklasse are compared by reference and give null;
            // GetClassEntries later drops these nulls.
            Werteklasse wk = k.Analyse(wert);
            if ((object)wk == (object)k.Restklasse)
                return null;

            // Direct values always become discrete entries without a sizing context.
            return ToWerteklasseEntry(wk, ef, null, true, false);
            }

        private static IComparer<object> GetComparer(Type t)
            {
            // Brushes are ordered with the common brush comparer, cast to work on object; all
            // other types use the default comparer.
            if (t == typeof(Brush))
                return LinqStyleExtensions.CastComparer<object, Brush>(CommonBrushComparer.Instance);
            else
                return Comparer<object>.Default;
            }

        private static bool IsKlassifizierbar(Klassifizierung k, EditedFeature ef, object wert)
            {
            // Achtung: Gilt nur vorläufig. in virtual_direct.cs gibt es drei Fälle. die aber bisher nicht unterstützt werden. 
            if (ef == EditedFeature.Color)
                {
                DirekteKlassifizierung.VirtualDirectInfos di = wert.GetVirtualDirectInfos();
                return di?.Colors?.Count > 0;
                }
            else
                return (object)k.Analyse(wert) != (object)k.Restklasse;
            }

        private static IEnumerable<ClassEntry> GetClassEntries(IDictionary<object, ClassEntry> valueToClassEntryLookup)
            {
            // Drops the null entries that FromDirectData returns for values that fall into the
            // Restklasse.
            IEnumerable<ClassEntry> result = from _we in valueToClassEntryLookup.Values where _we.IsNotNull() select _we;
            return result;
            }


        private static IDictionary<object, ClassEntry> GetValueToClassEntryLookup(Klassifizierung k, EditedFeature ef, IAnalyisData daten)
            {
            if (daten == null)
                return new Dictionary<object, ClassEntry>();

            // Keeps only values that can be classified, then sorts them with DefaultComparer and
            // removes duplicates. This gives one key per distinct value, each mapped to its entry
            // or to null.
            var koennenKlassifiziertWerden = daten.Cast<object>().Where(_d0 => IsKlassifizierbar(k, ef, _d0)).ToArray();
            var typ = koennenKlassifiziertWerden.Select(_d => _d.GetType()).FirstOrDefault();

            var ergebnis = koennenKlassifiziertWerden.OrderBy(_d => _d, DefaultComparer.Default).ToArray();
            var dict = ergebnis.Distinct().ToDictionary(_d => _d, _d => FromDirectData(k, ef, _d));

            return dict;
            }

        private static ClassificationDescription GetDirectDescription(Klassifizierung k, EditedFeature ef, SizingContext szCtx, IAnalyisData daten, LegendDescriptionRequirements requirements)
            {
            var valueToClassEntryLookup = GetValueToClassEntryLookup(k, ef, daten);
            var wees = GetClassEntries(valueToClassEntryLookup);

            ClassificationDescription cd = new ClassificationDescription(wees);

            cd.UnclassifiedEntry = ToWerteklasseEntry(k.Restklasse, ef, szCtx, false, true);

            // Hit counting happens only with data and at least one requirement flag set; without
            // it the entries keep null statistics.
            if (daten != null && requirements != LegendDescriptionRequirements.None)
                {
                // One slot per entry plus a last slot for the unclassified entry, the layout
                // InternalApplyStatistik checks for.
                Statistics[] ergebnisse = new Statistics[cd.Entries.Count + 1];
                Dictionary<ClassEntry, int> hilfe = new Dictionary<ClassEntry, int>();

                for (int i = 0; i < cd.Entries.Count; i++)
                    {
                    var entry = cd.Entries[i];
                    // Maps each entry to its index so that a value's looked-up entry can find its
                    // slot.
                    if (entry.IsNotNullOrDBNull())
                        hilfe[entry] = i;
                    }

                // Each single value is counted as unclassified first and taken back on a hit.
                // Example: 5 values with 3 hits leave 2 in the last slot.
                int NichtKlassifiziert = 0;
                foreach (// Intelligentes Hochzählern, wenn es Multi-AnalysedFeature-Daten sind
                    var einzelwert in EinzeldatenHelper.GetEinzeldaten(daten))
                    {
                    NichtKlassifiziert++;
                    if (valueToClassEntryLookup.TryGetValue(einzelwert, out ClassEntry cle))
                        {
                        if (hilfe.TryGetValue(cle, out int index))
                            {
                            // Slots are created lazily, so entries that were never hit keep null
                            // statistics, and SetInUseFlag then marks them as in use.
                            if (ergebnisse[index] == null)
                                ergebnisse[index] = new Statistics();

                            ergebnisse[index].HitCount++;
                            NichtKlassifiziert--;
                            }
                        }
                    }

                ergebnisse[cd.Entries.Count] = new Statistics();
                ergebnisse[cd.Entries.Count].HitCount = NichtKlassifiziert;

                InternalApplyStatistik(cd, ergebnisse);
                }

            return cd;
            }

        private static void SetInUseFlag(ClassEntry we)
            {
            // Entries without statistics count as in use; with statistics, only a HitCount above
            // zero does.
            we.InUse = we.Statistics == null || we.Statistics.HitCount > 0;
            }


        private static void ApplyStatistik(ClassificationDescription desc, Klassifizierung k, IAnalyisData daten)
            {
            if (desc == null || (object)k == null || daten == null)
                return;

            Statistics[] stats = GetWerteklasseStatistik(k, daten);
            InternalApplyStatistik(desc, stats);
            }

        private static void InternalApplyStatistik(ClassificationDescription desc, Statistics[] stats)
            {
            // Arrays of the wrong length are ignored without an error, leaving the entries'
            // statistics unchanged.
            if (stats == null || stats.Length != desc.Entries.Count + 1)
                return;

            // Slot i belongs to entry i, and the last slot always belongs to the unclassified
            // entry.
            List<ClassEntry> list = new List<ClassEntry>(desc.Entries);
            for (int i = 0; i < list.Count; i++)
                {
                list[i].Statistics = stats[i];
                SetInUseFlag(list[i]);
                }

            desc.UnclassifiedEntry.Statistics = stats[stats.Length - 1];
            SetInUseFlag(desc.UnclassifiedEntry);
            }

        private static Statistics[] GetWerteklasseStatistik(Klassifizierung k, IAnalyisData daten)
            {

            if ((object)k == null || daten == null || k.Klassenlos)
                return null;

            // Index i holds the statistics of class i, and the extra last index holds the
            // Restklasse.
            Statistics[] result = new Statistics[k.GetAnzahlKlassen() + 1];
            int restklasse = k.GetAnzahlKlassen();

            double gesamtSumme = 0;
            for (int i = 0; i < result.Length; i++)
                result[i] = new Statistics();

            foreach (var wert in EinzeldatenHelper.GetEinzeldaten(daten))
                {

                // A negative index from AnalyseIndex sends the value to the Restklasse slot.
                int wkIndex = k.AnalyseIndex(wert);
                double gesamtErgebnis = 0;
                // Hits are counted whatever the outcome of the conversion; its result is added to
                // the class sum and to the overall total.
                wert.TryToFiniteDouble(out gesamtErgebnis);
                

                if (wkIndex > -1)
                    {
                    result[wkIndex].HitCount++;
                    result[wkIndex].Sum += gesamtErgebnis;
                    }
                else
                    {
                    result[restklasse].HitCount++;
                    result[restklasse].Sum += gesamtErgebnis;
                    }

                gesamtSumme += gesamtErgebnis;
                }
            // With a zero overall total, PercentualSum keeps its default. Example: class sums 30
            // and 70 give a total of 100 and percentages 30 and 70.
            if (gesamtSumme != 0)
                for (int i = 0; i < result.Length; i++)
                    result[i].PercentualSum = result[i].Sum * 100 / gesamtSumme;


            return result;
            }
        }
    }
