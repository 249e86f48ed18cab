using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BriveVik.Projection {

    [Description("Konvertiert SpatialReferences in andere Objekte. Vordefinierte Projektionen werden in Klartexte konvertiert (die auch zurückkonvertiert werden können), ansonsten wird mit Wkt-Strings gearbeitet.")]
    public class ProjectionConverter : TypeConverter {

        private static ProjectionConverter s_instance;

        public ProjectionConverter() {
        }

        /// <summary>
        /// Non-public predefined projections are listed only when debug features are on; the list
        /// keeps the predefined order.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            List<SpatialReference> li = new List<SpatialReference>();
            foreach (PredefinedSpatialReference psr in SpatialReference.PredefinedSpatialReferences) {
                if (Common.GlobalConfig.DebugFeatures || psr.IsPublic) {
                    li.Add(psr);
                }
            }
            return new StandardValuesCollection(li);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            // An int is accepted because ConvertFrom works on value.ToString(), so 25832 is read
            // as an EPSG code.
            if (sourceType == typeof(int)) return true;
            if (sourceType == typeof(string)) return true;
            return false;
        }

        /// <summary>Konvertiert eine vordefinierte Projektion (Name, ID oder alternativer Name), einen EPSG code oder eine Projektionsbeschreibung in eine Projektion</summary>
        /// <param name="value">Name, ID oder EPSG code oder Projektionsbeschreibung</param>
        /// <returns>Projektion oder null</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            if (value == null) return null;
            string input = value.ToString();
            if (string.IsNullOrWhiteSpace(input)) return null;
            // prüfen, ob der gegebene String mit einer bekannten Projektion (deutsch/englisch) übereinstimmt
            foreach (PredefinedSpatialReference psr in SpatialReference.PredefinedSpatialReferences) {
                // With a null culture the localized name is the default description, so it is
                // still compared.
                string lokaleBeschreibung = GetLocalizedDescription(psr, culture);
                if (input.Equals(lokaleBeschreibung, StringComparison.InvariantCultureIgnoreCase)) return psr; // eine vordefinierte Projektion wird in der landesspezifischen Sprache übergeben (kann gespeichert und wieder hergestellt werden)
                if (input.Equals(psr.DescriptionDE, StringComparison.InvariantCultureIgnoreCase)) return psr; // eine vordefinierte Projektion wird in deutsch übergeben (kann gespeichert und wieder hergestellt werden)
                if (input.Equals(psr.DescriptionEN, StringComparison.InvariantCultureIgnoreCase)) return psr; // eine vordefinierte Projektion wird in englisch übergeben (kann gespeichert und wieder hergestellt werden)
                if (input.Equals(psr.ID, StringComparison.InvariantCultureIgnoreCase)) return psr; // eine vordefinierte Projektion wird im ID-Format (EPSG:xxxx) übergeben (kann gespeichert und wieder hergestellt werden)
                foreach (string alternative in psr.AlternativeNames) {
                    if (input.Equals(alternative, StringComparison.InvariantCultureIgnoreCase)) return psr; // eine vordefinierte Projektion wird mit einem alternativen Namen übergeben
                }
            }
            // Only "EPSG:n" with exactly one colon is handled here. A parsed but invalid code
            // returns null without trying the later formats, and any exception falls through to
            // them.
            try {
                string[] split = input.Split(':');
                if (split.Length == 2) {
                    string head = split[0]?.Trim();
                    string value1 = split[1]?.Trim();
                    if (string.Equals(head, "epsg", StringComparison.InvariantCultureIgnoreCase)
                        && int.TryParse(value1, NumberStyles.Integer, CultureInfo.InvariantCulture, out int epsg)) {
                        SpatialReference sr123b = SpatialReference.FromEpsg(epsg);
                        if (sr123b.IsValid) {
                            return sr123b;
                        } else {
                            return null;
                        }
                    }
                }
            } catch { }
            // prüfen, ob der gegebene String eine Zahl ist. Wenn ja, dann als EPSG code annehmen
            if (int.TryParse(input, out int epsgId)) {
                SpatialReference sr123 = SpatialReference.FromEpsg(epsgId);
                if (!sr123.IsValid) {
                    return null;
                }
                return sr123;
            }
            // ansonsten das Format automatisch erkennen, danach utm / Proj4 versuchen
            SpatialReference sr = SpatialReference.FromStringAutodetectFormat(input);
            if (sr.IsValid) {
                return sr;
            }
            // int.MaxValue means the input is not a UTM name.
            int utmZone = GetUtmZone(input);
            if (utmZone != int.MaxValue) {
                // For example, "UTM 32" becomes "+proj=utm +zone=32".
                string utmcode = $"+proj=utm +zone={utmZone}";
                sr = SpatialReference.FromWktString(utmcode);
                if (sr.IsValid) {
                    sr = sr.GetExpanded(true, true);
                    return sr;
                }
            }
            {
                // This last attempt treats the input as a PROJ projection name, so "merc" becomes
                // "+proj=merc".
                string proj4 = $"+proj={input}";
                sr = SpatialReference.FromWktString(proj4);
                if (sr.IsValid) {
                    sr = sr.GetExpanded(true, true);
                    return sr;
                }
            }
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (destinationType == typeof(string)) return true;
            if (destinationType == typeof(SpatialReference)) return true;
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            SpatialReference sr = value as SpatialReference;
            if (sr == null) {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            if (destinationType == typeof(string)) {
                // 1. In eine bekannte vorbereitete Projektion überführen – vergleichen mit Equals
                foreach (PredefinedSpatialReference psr in SpatialReference.PredefinedSpatialReferences) {
                    // Exact equality is tried over the whole list before the looser comparer, so
                    // an exact match wins over an earlier near match.
                    if (sr.Equals(psr)) {
                        return GetLocalizedDescription(psr, culture);
                    }
                }
                // 2. in eine bekannte vorbereitete Projektion überführen – vergleichen mit dem ProjectionComparer
                foreach (PredefinedSpatialReference psr in SpatialReference.PredefinedSpatialReferences) {
                    if (ProjectionComparer.Instance.Equals(sr, psr)) {
                        return GetLocalizedDescription(psr, culture);
                    }
                }
                // 3. zurückgeben der Projektion im Wkt-Format
                return sr.WktString;
            } else if (destinationType == typeof(SpatialReference)) {
                return sr;
            } else {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        public static ProjectionConverter Instance {
            get {
                if (s_instance == null) {
                    s_instance = new ProjectionConverter();
                }
                return s_instance;
            }
        }

        private static string GetLocalizedDescription(PredefinedSpatialReference psr, CultureInfo culture) {
            // Any language other than German gets the English description.
            if (culture == null) return psr.Description;
            if (culture.TwoLetterISOLanguageName == "de") {
                return psr.DescriptionDE;
            } else {
                return psr.DescriptionEN;
            }
        }

        private static Regex s_rexUtm;

        /// <summary>gibt int.MaxValue zurück, im Falle dass die Utm-Zone aus der Bezeichnung nicht erkannt werden kann</summary>
        /// <returns>Utm-Zone oder int.MaxValue</returns>
        private static int GetUtmZone(string s) {
            if (string.IsNullOrEmpty(s)) return int.MaxValue;
            if (s_rexUtm == null) {
                s_rexUtm = new Regex("^utm\\s*\\d+$");
            }
            // Lower-casing and removing spaces lets "UTM 32", "utm32" and "Utm 32" all match;
            // Substring(3) then skips "utm".
            string ls = s.ToLower().Replace(" ", string.Empty);
            var match = s_rexUtm.Match(ls);
            if (match == null || match.Length == 0) return int.MaxValue;
            int result = 0;
            int.TryParse(match.Value.Substring(3), out result);
            return result;
        }

    }

}
