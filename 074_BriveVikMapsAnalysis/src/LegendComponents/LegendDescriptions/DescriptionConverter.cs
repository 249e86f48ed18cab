/*
 * Converts a legend description into another description type. CanConvertTo and ConvertTo follow
 * the same table of source and target types, and both read the mutable SampleValues: size and
 * gradient descriptions become simple entry lists only when sample values are set, while a
 * gradient becomes a classification only when they are null. Because Instance is one shared
 * object, SampleValues and Converter must be set right before the calls that depend on them.
 * Converter only affects label text.
 */
using System;
using System.Collections;
using System.Linq;
using BriveVik.Common.Conversion;
using BriveVik.Classify;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {

    public class DescriptionConverter {

        /// <summary>
        /// One shared object, so SampleValues and Converter set by one user are seen by every other
        /// user of Instance.
        /// </summary>
        public static DescriptionConverter Instance {
            get;
            private set;
        } = new DescriptionConverter();

        public bool CanConvertTo (ILegendDescription legendDescription, DescriptionType destinationType) {

            if (legendDescription == null)
                return false;

            return CanConvertTo(legendDescription.DescriptionType, destinationType);
        }

        /// <summary>
        /// Identical types always convert. Uniform goes to a simple entry list; SizeCalculation and
        /// ColorGradient go there only with SampleValues set; ColorGradient goes to a
        /// classification only with SampleValues null; everything else is false.
        /// </summary>
        public bool CanConvertTo (DescriptionType sourceType, DescriptionType destinationType) {

            if (sourceType == destinationType)
                return true;

            if (
                sourceType == UniformDescription.DescriptionType_UniformDescriptionDescription &&
                destinationType == SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList)
                return true;

            if (
                sourceType == SizeCalculationDescription.DescriptionType_SizeCalculationDescriptionDescription &&
                destinationType == SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList &&
                SampleValues != null)
                return true;

            if (
                sourceType == ColorGradientDescription.DescriptionType_ColorGradientDescriptionDescription &&
                destinationType == SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList &&
                SampleValues != null)
                return true;

            if (
                sourceType == ColorGradientDescription.DescriptionType_ColorGradientDescriptionDescription &&
                destinationType == ClassificationDescription.DescriptionType_ClassificationDescription &&
                SampleValues == null)
                return true;

            return false;
        }

        /// <summary>
        /// One legend entry is made per value; null instead selects the gradient-to-classification
        /// route.
        /// </summary>
        public IEnumerable SampleValues { get; set; }

        public TypeConverter Converter { get; set; }

        /// <summary>
        /// Null and DBNull give an empty label; otherwise Converter is used when it can produce
        /// strings, else ToString.
        /// </summary>
        private String FormatValue (Object obj) {

            if (obj.IsNullOrDBNull())
                return String.Empty;

            if (Converter != null && Converter.CanConvertTo(typeof(String)))
                return Converter.ConvertToString(obj);

            return obj.ToString();
        }

        /// <summary>
        /// Returns the description itself when the type already matches, and otherwise mirrors
        /// CanConvertTo; unlisted pairs and a null description throw NotSupportedException.
        /// Gradient routes may still return null when bounds are missing or unconvertible.
        /// </summary>
        public ILegendDescription ConvertTo (ILegendDescription legendDescription, DescriptionType destinationType) {

            if (legendDescription != null && legendDescription.DescriptionType == destinationType)
                return legendDescription;

            if (legendDescription is UniformDescription ud && destinationType == SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList)
                return ConvertToEntryList(ud);

            if (legendDescription is SizeCalculationDescription scd && destinationType == SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList && SampleValues != null)
                return ConvertToEntryList(scd, SampleValues);

            if (legendDescription is ColorGradientDescription cgd && destinationType == SimpleLegendEntryList.DescriptionType_SimpleLegendEntryList && SampleValues != null)
                return ConvertToEntryList(cgd, SampleValues);

            if (legendDescription is ColorGradientDescription gcd && destinationType == ClassificationDescription.DescriptionType_ClassificationDescription && SampleValues == null)
                return ConvertToClassificationDescription(gcd, 20);

            throw new NotSupportedException();
        }

        /// <summary>
        /// Yields one entry with the uniform display and description text; the Display object is
        /// shared with the source.
        /// </summary>
        private SimpleLegendEntryList ConvertToEntryList (UniformDescription uniformDescription) {
            var d = new LegendListEntry { Display = uniformDescription.Display, Label = uniformDescription.Description };
            var ld = new SimpleLegendEntryList(new[] { d });
            ld.SizingContext = uniformDescription.SizingContext;
            return ld;
        }

        /// <summary>
        /// A null or non-numeric value gives a null entry, so the list can hold nulls. Size is
        /// evaluated twice, as current and as normalized size.
        /// </summary>
        private LegendListEntry ToLegendListEntry (SizeCalculationDescription sizeCalculationDescription, Object value) {

            if (value == null)
                return null;

            if (!LTConvert.TryToDouble(value, out double dValue))
                return null;

            SizeDescription sd = sizeCalculationDescription.Eval(dValue, SizeDescriptionOptions.CurrentSize);
            SizeDescription normalizedSize = sizeCalculationDescription.Eval(dValue, SizeDescriptionOptions.NormalizedSize);

            return new LegendListEntry {
                Display = new DisplayProperties() { Size = sd, NormalizedSize = normalizedSize },
                Label = FormatValue(value)
            };
        }

        private SimpleLegendEntryList ConvertToEntryList (SizeCalculationDescription sizeCalculationDescription, System.Collections.IEnumerable values) {

            // One entry per sample value in the given order, with null where a value could not be
            // used.
            LegendListEntry[] a = values.Cast<Object>().Select(_v => ToLegendListEntry(sizeCalculationDescription, _v)).ToArray();
            var result = new SimpleLegendEntryList(a);
            result.SizingContext = sizeCalculationDescription.SizingContext;
            result.SetTypeConverter(sizeCalculationDescription.GetTypeConverter());
            return result;
        }

        private LegendListEntry ToLegendListEntry (ColorGradientDescription colorGradientDescription, Object value, double dMin, double dMax, Verlauf<Color> farbverlauf) {

            // A null value, or one that ForceToDouble turns into NaN, yields a null entry instead
            // of a swatch.
            if (value == null)
                return null;

            double dValue = NumericSimulation.ForceToDouble(value, colorGradientDescription.DataType);

            if (Double.IsNaN(dValue))
                return null;

            // Places the value between the statistics bounds: with dMin 0 and dMax 200, value 50
            // gives 0.25 and value 250 gives 1.25, which ForceInto then bounds by 0 and 1.
            double anteil = (dValue - dMin) / (dMax - dMin);
            anteil = MathEx.ForceInto(anteil, 0, 1);

            Color gradColor = SpecialVerlaufInterpolation.GetColorInVerlauf(farbverlauf, (float)anteil);

            return new LegendListEntry {
                Display = new DisplayProperties() { Brush = new SolidBrush(gradColor) },
                Label = FormatValue(value)
            };
        }

        private SimpleLegendEntryList ConvertToEntryList (ColorGradientDescription colorGradientDescription, IEnumerable values) {

            // Bounds come from the statistics read as DataType; if either is NaN the whole
            // conversion returns null instead of a list.
            double dMin = NumericSimulation.ForceToDouble(colorGradientDescription.Statistics?.Minimum, colorGradientDescription.DataType);
            double dMax = NumericSimulation.ForceToDouble(colorGradientDescription.Statistics?.Maximum, colorGradientDescription.DataType);

            if (Double.IsNaN(dMin) || Double.IsNaN(dMax))
                return null;

            var farbverlauf = new Verlauf<Color>();
            farbverlauf.AddRange(colorGradientDescription.Entries.Select(_e => new Stuetzpunkt<Color>((float)_e.Portion, _e.Color)));
            LegendListEntry[] b = values.Cast<Object>().Select(_v => ToLegendListEntry(colorGradientDescription, _v, dMin, dMax, farbverlauf)).ToArray();
            var result = new SimpleLegendEntryList(b);
            result.SizingContext = colorGradientDescription.SizingContext;
            result.SetTypeConverter(colorGradientDescription.GetTypeConverter());
            return result;
        }

        private ClassificationDescription ConvertToClassificationDescription (ColorGradientDescription colorGradientDescription, int steps) {

            // Like the entry-list path, returns null when Statistics or either bound is missing,
            // because GetType() is called on the bounds.
            if (colorGradientDescription.Statistics?.Minimum == null || colorGradientDescription.Statistics.Maximum == null)
                return null;

            // Bounds are read by their own runtime types, while the interval bounds below are
            // created as DataType.
            double dMin = NumericSimulation.ForceToDouble(colorGradientDescription.Statistics.Minimum, colorGradientDescription.Statistics.Minimum.GetType());
            double dMax = NumericSimulation.ForceToDouble(colorGradientDescription.Statistics.Maximum, colorGradientDescription.Statistics.Maximum.GetType());

            if (Double.IsNaN(dMin) || Double.IsNaN(dMax))
                return null;

            double differenz = dMax - dMin;
            var entries = new List<IntervalClassEntry>();

            // Splits dMin to dMax into steps equal intervals whose neighbours share a bound; with
            // dMin 0, dMax 100 and 20 steps, i = 0 gives 0 to 5 and i = 19 gives 95 to 100.
            for (int i = 0; i < steps; i++) {

                float von = (float)i / steps;
                float bis = (float)(i + 1) / steps;

                double vert1 = dMin + von * differenz;
                double vert2 = dMin + bis * differenz;

                // If any bound cannot be created as DataType, the whole conversion returns null
                // instead of a partial list.
                try {
                    object vertUntere = NumericSimulation.GetFromDouble(vert1, colorGradientDescription.DataType);
                    object vertObere = NumericSimulation.GetFromDouble(vert2, colorGradientDescription.DataType);

                    var entry = new IntervalClassEntry(vertUntere, vertObere);
                    entries.Add(entry);
                }
                catch (Exception) {
                    return null;
                }
            }

            // The classification takes over the gradient's data type, statistics, formatter and
            // other shared settings.
            var result = new ClassificationDescription(entries);
            BaseClassificationDescriptionHelper.CopyMembers(colorGradientDescription, result);
            return result;
        }

    }
}
