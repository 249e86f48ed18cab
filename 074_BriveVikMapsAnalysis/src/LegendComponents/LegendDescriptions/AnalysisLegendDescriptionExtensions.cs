/*
 * Extension methods that read and write legend description settings without callers knowing the
 * concrete class. Typed settings go to BaseAnalysisDescription or BaseClassificationDescription
 * through type tests, and getters fall back to null or a default for other types. Loosely typed
 * settings go into the description's ExtendedProperties bag under fixed string keys, so each
 * setter and its getter must use the same key. Further helpers list class entries together with
 * the unclassified entry, derive sample values from statistics, and test whether a value falls
 * into a class entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Collections;
using BriveVik.Common.Conversion;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    public static class AnalysisLegendDescriptionExtensions {
        /// <summary>
        /// Defined as the negation of IsStetig, so a null description counts as Diskret.
        /// </summary>
        public static bool IsDiskret (this ILegendDescription ld) {
            return !IsStetig (ld);
        }

        /// <summary>
        /// Only ColorGradientDescription and SizeCalculationDescription, including subclasses, are
        /// Stetig; null and every other type are not.
        /// </summary>
        public static bool IsStetig (this ILegendDescription ld) {
            if (ld == null)
                return false;

            return (ld is ColorGradientDescription) || (ld is SizeCalculationDescription);
        }

        /// <summary>
        /// Null unless ld is a ClassificationDescription; a ColorGradientDescription also has a
        /// DataType but yields null here, because it derives only from
        /// BaseClassificationDescription.
        /// </summary>
        public static Type GetDataType (this ILegendDescription ld) {
            var cd = ld as ClassificationDescription;
            return cd?.DataType;
        }

        /// <summary>
        /// String data aligns left; every other type, including the null type GetDataType returns
        /// for non-classifications, aligns right.
        /// </summary>
        public static GridCellAlignment GetTextAlignment (this ILegendDescription ld) {
            Type dt = GetDataType(ld);
            GridCellAlignment txtAlign = (dt == typeof(String) ? GridCellAlignment.Left : GridCellAlignment.Right);
            return txtAlign;
        }

        /// <summary>
        /// Returns the Formatter of any BaseClassificationDescription, and null for other types or
        /// a null description.
        /// </summary>
        public static TypeConverter GetTypeConverter (this ILegendDescription ld) {
            var cd = ld as BaseClassificationDescription;
            return cd?.Formatter;
        }

        /// <summary>
        /// Stored as an int under a fixed key that GetSupportedUniformAspectDisplayModes reads
        /// back; a null description is ignored.
        /// </summary>
        public static void SetSupportedUniformAspectDisplayModes (this ILegendDescription ld, UniformAspectDisplayModes modes) {
            if (ld == null)
                return;

            ld.ExtendedProperties["SupportedUniformAspectDisplayModes", -1] = (int)modes;
        }

        /// <summary>
        /// The two fallbacks differ: a null description yields AlwaysUseLegendSettings, while a
        /// negative stored value, including the -1 default for an unset key, yields
        /// UseAnalysisSettingIfUniform.
        /// </summary>
        public static UniformAspectDisplayModes GetSupportedUniformAspectDisplayModes (this ILegendDescription ld) {
            if (ld == null)
                return UniformAspectDisplayModes.AlwaysUseLegendSettings;

            int sdm = ld.ExtendedProperties["SupportedUniformAspectDisplayModes", -1];
            if (sdm < 0)
                return UniformAspectDisplayModes.UseAnalysisSettingIfUniform;

            return (UniformAspectDisplayModes)sdm;
        }

        public static SizingContext GetSizingContext (this ILegendDescription ld) {
            var d = ld as BaseAnalysisDescription;
            return d?.SizingContext;
        }

        /// <summary>
        /// Stored under "DataDimensions" with 1 as default, so GetDataDims reports one dimension
        /// for null or unset descriptions.
        /// </summary>
        public static void SetDataDims (this ILegendDescription ld, int nDims) {
            if (ld == null)
                return;

            ld.ExtendedProperties["DataDimensions", 1] = nDims;
        }

        public static int GetDataDims (this ILegendDescription ld) {
            if (ld == null)
                return 1;

            return ld.ExtendedProperties["DataDimensions", 1];
        }

        /// <summary>
        /// Puts UnclassifiedEntry after the entries, or before them when append is false. Union
        /// drops repeats by default equality, so an UnclassifiedEntry also present in Entries
        /// appears once, and a null UnclassifiedEntry is yielded as null.
        /// </summary>
        public static IEnumerable<ClassEntry> GetEntriesIncludeRestklasse (
            this ClassificationDescription kd,
            bool append = true) {

            IReadOnlyList<ClassEntry> entries = kd.Entries;
            IEnumerable<ClassEntry> restklasse = new ClassEntry[] { kd.UnclassifiedEntry };

            if (append)
                return entries.Union(restklasse);
            else
                return restklasse.Union(entries);
        }


        /// <summary>
        /// Runs as an iterator, so the ArgumentOutOfRangeException for manual modes is raised only
        /// when enumeration starts. Yields nothing unless Statistics has a Minimum and Maximum that
        /// both convert to double; otherwise yields three values in the order minimum, average,
        /// maximum, as CalcValues derives them from those bounds.
        /// </summary>
        public static IEnumerable<double> GetSampleValues (this BaseClassificationDescription scd, LegendSampleValueModes legendSampleValueMode) {

            if (legendSampleValueMode.IsManual())
                throw new ArgumentOutOfRangeException("Bei manuellen Beispielwerten kann diese Funktion nicht genutzt werden.");

            if (scd?.Statistics?.Maximum != null && scd?.Statistics?.Minimum != null &&
                LTConvert.TryToDouble(scd?.Statistics?.Minimum, out double minVal) &&
                LTConvert.TryToDouble(scd?.Statistics?.Maximum, out double maxVal)) {
                legendSampleValueMode.CalcValues(minVal, maxVal, out double minSample, out double maxSample, out double avgSample);
                yield return minSample;
                yield return avgSample;
                yield return maxSample;
            }
        }


        /// <summary>
        /// This and the next three setters write to a BaseClassificationDescription and return
        /// true; for any other type or null they change nothing and return false.
        /// </summary>
        public static bool SetTypeConverter (this ILegendDescription ld, TypeConverter c) {
            var bcd = ld as BaseClassificationDescription;
            if (bcd != null) {
                bcd.Formatter = c;
                return true;
            }

            return false;
        }

        public static bool SetCustomTagType (this ILegendDescription ld, Type ctt) {
            var bcd = ld as BaseClassificationDescription;
            if (bcd != null) {
                bcd.CustomTagType = ctt;
                return true;
            }

            return false;
        }

        public static bool SetDataDescription (this ILegendDescription ld, string dataDescription) {
            var bcd = ld as BaseClassificationDescription;
            if (bcd != null) {
                bcd.DataDescription = dataDescription;
                return true;
            }

            return false;
        }

        public static bool SetStatisticsAvailability (this ILegendDescription ld, StatisticsAvailability statisticsAvailability) {
            var bcd = ld as BaseClassificationDescription;
            if (bcd != null) {
                bcd.StatisticsAvailability = statisticsAvailability;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Returns the feature of a BaseAnalysisDescription, otherwise defaultResult;
        /// SetEditedFeature likewise ignores other types.
        /// </summary>
        public static BriveVik.Classify.EditedFeature GetEditedFeature (this ILegendDescription description, BriveVik.Classify.EditedFeature defaultResult = BriveVik.Classify.EditedFeature.Undefined) {
            if (description is BaseAnalysisDescription bad) {
                var result = bad.EditedFeature;
                return result;
            }

            return defaultResult;
        }

        public static void SetEditedFeature (this ILegendDescription description, BriveVik.Classify.EditedFeature editedFeature) {
            if (description is BaseAnalysisDescription bad) {
                bad.EditedFeature = editedFeature;
            }
        }

        /// <summary>
        /// Kept under "PreferredClassLabel"; a null description is ignored here and gives null from
        /// the getter.
        /// </summary>
        public static void SetPreferredClassLabel (this ILegendDescription ld, string classLabel) {
            if (ld == null)
                return;

            ld.ExtendedProperties["PreferredClassLabel"] = classLabel;
        }

        public static string GetPreferredClassLabel (this ILegendDescription ld) {
            if (ld == null)
                return null;

            return ld.ExtendedProperties["PreferredClassLabel"];
        }


        /// <summary>
        /// Builds a one-class Klassifizierung with the given comparison mode, writes the entry's
        /// range into that class and reports whether Analyse places value in it.
        /// </summary>
        public static bool Contains (this ClassEntry ce, object value, Classify.CmpModes cmpMode) {

            var klassifizierung = new Classify.Klassifizierung();
            klassifizierung.CmpMode = cmpMode;

            // Creates the single class at index 0 whose bounds are overwritten below.
            klassifizierung.GenAequidistant(1, 0, 1);

            // An interval entry supplies von and bis; a discrete entry uses its Value for both, so
            // only values equal under cmpMode match. Other entry types keep the bounds
            // GenAequidistant set. The casts throw InvalidCastException for a non-null bound that
            // is not IComparable.
            if (ce is IntervalClassEntry ice) {
                klassifizierung[0].von = (IComparable)ice.From;
                klassifizierung[0].bis = (IComparable)ice.To;
            }
            else if (ce is DiscreteClassEntry dce) {
                klassifizierung[0].von = (IComparable)dce.Value;
                klassifizierung[0].bis = klassifizierung[0].von;
            }

            // Analyse returns the class the value falls into; comparing it with class 0 turns that
            // into a yes or no.
            Classify.Werteklasse wkl = klassifizierung.Analyse(value);
            return wkl == klassifizierung[0];

        }
    }
}
