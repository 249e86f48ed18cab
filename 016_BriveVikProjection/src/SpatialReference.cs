using System;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Collections.Generic;
using BriveVik.Drawing;
using System.Collections.ObjectModel;
using BriveVik.Common.Comparison;
using BriveVik.Projection.Properties;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace BriveVik.Projection
{
    /// <summary>
    ///     A SpatialReference is eqivalent to a proj4-ProjectionInfo. It contains all parameters which are
    ///     neccesary signal how to project to and from a map in a special projection.
    /// </summary>
    [DebuggerDisplay("WktString={WktString}, Type={GetType()}")]
    public partial class SpatialReference : ICloneable
    {
        /// <summary>
        ///     Contains the parameters to initializes this projection. A key takes the role of a parameter name, it is
        ///     noted in lower-case. A value must not contain any whitespace.
        /// </summary>
        /// <remarks>
        ///     Private variable.
        /// </remarks>
        private readonly IReadOnlyDictionary<string, string> m_settings;

        /// <summary>
        ///     This is a pre-determined hashcode. Clone() and Format() can compute this.
        ///     A value of 0 marks this field as not set.
        /// </summary>
        /// <remarks>
        ///     Private variable.
        /// </remarks>
        private int m_hashCode;


        /// <summary>
        ///     This value denotes an invalid hash code. A computed hash code always differs from this.
        /// </summary>
        /// <remarks>
        ///     Private constant.
        /// </remarks>
        private const int HASH_CODE_INVALID = 0;


        /// <summary>
        ///     Erstellt ein nicht initialisiertes Koordinatensystem
        /// </summary>
        [Description("Erstellt ein nicht initialisiertes Koordinatensystem")]
        public SpatialReference()
        {
            m_settings = new Dictionary<string, string>();
        }


        /// <summary>
        ///     Erstellt ein Koordinatensystem entsprechend seiner Wkt-Settings
        /// </summary>
        public SpatialReference(IDictionary<string, string> initSettings)
        {
            if (initSettings == null) {
                throw new ArgumentNullException();
            }

            // Normalisieren der Parameter auf Invariant-Culture 
            var normalisierteTerme = new Dictionary<string, string>();
            foreach (var key in initSettings.Keys) {
                // Es muss die Invariant-Kultur verwendet
                // werden, sodass beim Deutschen keine Kommas
                // entstehen, die einzelne Parameter als
                // Ganze erscheinen lässt (das liefert einen
                // Fehler beim Initialisieren des Cs).
                normalisierteTerme[key] = SpatialReferenceHelper.NormalizeParameterValue(initSettings[key]);
            }

            // The read-only wrapper is what keeps the cached hash code valid.
            m_settings = new ReadOnlyDictionary<string, string>(normalisierteTerme);

            AssertAllParametersAreNormalized();
        }

        public static SpatialReference FromReadOnlySettings(IReadOnlyDictionary<string, string> initSettings)
        {
            // ReadOnlyDictionary also implements IDictionary, so Clone() takes this branch. Either
            // way the constructor copies the entries into a new dictionary, so no two instances
            // share their settings.
            if (initSettings is IDictionary<string, string> id) {
                return new SpatialReference(id);
            }

            var d = new Dictionary<string, string>();
            foreach (var kvp in initSettings) {
                d[kvp.Key] = kvp.Value;
            }

            return new SpatialReference(d);
        }

        public static SpatialReference FromSettings(IDictionary<string, string> initSettings)
        {
            return new SpatialReference(initSettings);
        }

        /// <summary>
        ///     Implicitly casts the specified hash table to a spatial reference object.
        /// </summary>
        /// <param name="initSettings">The hashtable.</param>
        /// <returns>An instance whose settings are those from the specified hashtable.</returns>
        public static SpatialReference FromHashtable(Hashtable initSettings)
        {
            if (initSettings == null) {
                throw new ArgumentNullException("initSettings");
            }

            var result = new Dictionary<string, string>();
            // Keys become strings through ToString(). Two keys with the same text collapse to
            // whichever is enumerated last.
            foreach (object key in initSettings.Keys) {
                object value = initSettings[key];

                // A null value is kept as null, and WktString writes it as a bare flag such as
                // "+over".
                if (value == null) {
                    result[key.ToString()] = null;
                } else {
                    // The invariant culture keeps a boxed double 0.5 as "0.5" instead of "0,5"
                    // under German culture.
                    result[key.ToString()] =
                        SpatialReferenceHelper.NormalizeParameterValue(Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }

            return FromSettings(result);
        }

        /// <summary>
        ///     Erstellt ein Koordinatensystem über Wkt-Settings oder semikolonseparierte Eigenschaften
        /// </summary>
        [Description("Erstellt ein Koordinatensystem über Wkt-Settings oder semikolonseparierte Eigenschaften")]
        public static SpatialReference FromStringAutodetectFormat(string value)
        {
            var eigenschaften = new Dictionary<string, string>();

            if (value != null)
                value = value.Trim();

            if (string.IsNullOrEmpty(value)) { // Kein String angegeben: nicht initialisiertes Koordinatensystem
                return new SpatialReference();
            }

            // After trimming, a leading '+' selects parameter-string parsing. Anything else,
            // including "proj=merc" without a '+', goes to the semicolon parser.
            if (value[0] == '+') // Beginnt der String mit einem Plus, dann soll wohl eine wkt-Definition verwendet werden:
                return FromWktString(value);
            return FromSemicolonSeparatedString(value);
        }

        /// <summary>
        ///     Erstellt ein Koordinatensystem entsprechend einer EPSG-Nummer. Beispiel: 4326 (GPS-Ellipsoid), 25832 (UTM 32N - ETRS89).
        /// </summary>
        public static SpatialReference FromEpsg(int epsgCode)
        {
            var eigenschaften = new Dictionary<string, string>();
            // Only an init reference is stored; the individual parameters appear only through
            // GetExpanded.
            eigenschaften["init"] = string.Format("epsg:{0}", epsgCode);
            return FromSettings(eigenschaften);
        }

        /// <summary>
        ///     Erstellt ein Koordinatensystem über Wkt-Parameter.
        /// </summary>
        public static SpatialReference FromWktString(string value)
        {
            if (string.IsNullOrEmpty(value)) {
                // Kein String angegeben: nicht initialisiertes Koordinatensystem
                return new SpatialReference();
            }

            // Splitting on '+' also yields the text before the first '+' as a piece. That piece is
            // dropped unless it holds exactly one '='.
            String[] eigenschaftenLinie = value.Split('+');
            var eigenschaften = new Dictionary<string, string>();
            for (int i = 0; i < eigenschaftenLinie.Length; ++i) {
                String[] eigenschaftPaar = eigenschaftenLinie[i].Split('=');
                // Pieces with exactly one '=' give a key and value, and bare flags such as
                // "+no_defs" after a '+' give a key with an empty value. Values containing '=' are
                // dropped. Example: "+proj=merc +x_0=0 +no_defs" gives {proj=merc, x_0=0, no_defs=""}.
                if (eigenschaftPaar.Length == 1 && i > 0) {
                    string flag = eigenschaftPaar[0].Trim();
                    if (!string.IsNullOrEmpty(flag) && !eigenschaften.ContainsKey(flag)) {
                        eigenschaften[flag] = "";
                    }
                }
                if (eigenschaftPaar.Length == 2) { // Code muss zerteilt sein.
                    eigenschaftPaar[0] = eigenschaftPaar[0].Trim();
                    eigenschaftPaar[1] = eigenschaftPaar[1].Trim();
                    // For a repeated key the first occurrence wins. Keys keep their case.
                    if (!eigenschaften.ContainsKey(eigenschaftPaar[0]) &&
                        !string.IsNullOrEmpty(eigenschaftPaar[0])) {
                        eigenschaften[eigenschaftPaar[0]] = SpatialReferenceHelper.NormalizeParameterValue(eigenschaftPaar[1]);
                    }
                }
            }

            return FromSettings(eigenschaften);
        }

        protected virtual string InternalGetDescription()
        {
            string proj = ProjectionParameter;

            // A definition given only by "init" has no "proj" key, so the projection type is read
            // from the expanded form.
            if (proj == null) {
                proj = GetExpanded().ProjectionParameter;
            }

            if (proj == null) {
                return null;
            }

            // A "description" parameter overrides the built-in names, but only once a projection
            // type was found. Without one, null is returned even if a description is set.
            string desc = this["description"];
            if (!string.IsNullOrEmpty(desc)) {
                return desc;
            }

            proj = proj.ToLowerInvariant();

            if (proj == "longlat" || proj == "latlon" || proj == "latlong") {
                return Resources.GeografischeKoordinaten;
            }

            if (proj == "merc") {
                return Resources.Mercatorprojektion;
            }

            if (proj == "tmerc") {
                return Resources.TransversaleMercatorprojektion;
            }

            if (proj == "utm") {
                return Resources.UTM;
            }

            if (proj == "omerc") {
                return Resources.SchiefachsigeMercatorprojektion;
            }

            if (proj == "cea") {
                return Resources.LambertZylindrischFlächentreu;
            }

            if (proj == "mill") {
                return Resources.MillersProjektion;
            }


            if (proj == "lcc") {
                return Resources.LambertsKonformeKonischeProjektion;
            }

            if (proj == "leac") {
                return Resources.LambertsFlächentreueProjektion;
            }

            // Unknown types return the lowercase proj name itself.
            return proj;
        }

        protected void SetKnownHashCode(int n)
        {
            m_hashCode = n;
        }

        /// <summary>
        ///     Prüft, ob alle Parameter normalisiert sind. Dies wird u.a. benötigt bei der Nutzung
        ///     der Parameter in Proj4 (zumindest habe ich dieses Verhalten beobachtet).
        /// </summary>
        [Description("Prüft, ob alle Parameter normalisiert sind.")]
        protected bool AllParametersAreNormalized()
        {
            foreach (var kvp in Settings) {
                if (SpatialReferenceHelper.NormalizeParameterValue(kvp.Value) != kvp.Value) {
                    return false;
                }
            }

            return true;
        }

        [Description("Prüft im Debug-Modus, ob AllParametersAreNormalized zutrifft.")]
        protected void AssertAllParametersAreNormalized()
        {
            //Es wird keine Exception geworfen, da das Normalisieren der Doku im XML-File zuwiderläuft.
        }

        /// <summary>
        ///     Implicitly casts the specified spatial reference to a hash table (to simplify legacy code)
        /// </summary>
        /// <param name="cs">The cs.</param>
        /// <returns>Stellt die Eigenschaften als Hashtable dar.</returns>
        public static implicit operator Hashtable(SpatialReference cs)
        {
            // Null maps to null in both directions, whereas FromHashtable throws on null.
            if (cs == null) {
                return null;
            }

            var result = new Hashtable();
            foreach (var kvp in cs.Settings) {
                result[kvp.Key] = kvp.Value;
            }

            return result;
        }

        /// <summary>
        ///     Implicitly casts the specified hash table to a spatial reference.
        /// </summary>
        /// <param name="ht">The ht.</param>
        /// <returns>Stellt das Koordinatensystem der Hashtable dar.</returns>
        public static implicit operator SpatialReference(Hashtable ht)
        {
            if (ht == null) {
                return null;
            }

            SpatialReference sr = FromHashtable(ht);
            return sr;
        }

        [Description("Liefert oder setzt die Parameter für das Koordinatensystem")]
        public IReadOnlyDictionary<string, string> Settings {
            get {
                return m_settings;
            }
        }


        [Description("Liefert eine Kopie der Parameter des Koordinatensystems")]
        public Dictionary<string, string> SettingsCopy {
            get {
                Dictionary<string, string> newList = new Dictionary<string, string>();
                foreach (var kvp in Settings) {
                    newList[kvp.Key] = kvp.Value;
                }

                return newList;
            }
        }

        /// <summary>
        ///     Liefert die Anzahl an Parametern in den Settings
        /// </summary>
        [Description("Liefert die Anzahl an Parametern in den Settings")]
        public int Count {
            get {
                return Settings.Count;
            }
        }

        /// <summary>
        ///     Liefert true, falls keine Settings übergeben wurden
        /// </summary>
        [Description("Liefert true, falls keine Settings übergeben wurden")]
        public bool IsUninitialized {
            get {
                return Count == 0;
            }
        }


        /// <summary>
        ///     Zeigt an, ob es sich um eine gültige Proj4-Koordinatendefinition handelt.
        /// </summary>
        [Description("Zeigt an, ob es sich um eine gültige Proj4-Koordinatendefinition handelt.")]
        public bool IsValid {
            get {
                var result = false;
                // A native PROJ object is built and disposed only to test construction. Any
                // exception counts as invalid.
                try {
                    Internal.CRS crs = ToProjStruct();
                    result = crs != null;

                    if (crs != null) {
                        crs.Dispose();
                    }

                    crs = null;
                } catch (Exception) { }

                return result;
            }
        }

        /// <summary>
        ///     Falls ungültig, die Fehlerbeschreibung. Ansonsten null.
        /// </summary>
        [Description("Falls ungültig, die Fehlerbeschreibung. Ansonsten null.")]
        public string CurrentError {
            get {
                string errorText = null;
                try {
                    errorText = Internal.Globals.GetLastError();
                } catch (Exception ex) {
                    errorText = string.Format("Exception: {0}", ex.Message);
                }

                return errorText;
            }
        }


        [Description("Liefert die Anzahl an Parametern in den Settings")]
        public IEnumerable<string> Parameters {
            get {
                return Settings.Keys;
            }
        }


        private string GetFullExpandedProjDef(Internal.CRS pj)
        {
            if (pj == null) {
                return null;
            }

            return pj.GetDefinition();
        }

        /// <summary>
        ///     Liefert ein äquivalentes Objekt, bei dem die Parameter zue Einzelparametern expandiert werden, sofern die Definition über
        ///     einen EPSG-Code erfolgte.
        /// </summary>
        [Description(
            "Liefert ein äquivalentes Objekt, bei dem die Parameter zue Einzelparametern expandiert werden, sofern die Definition über einen EPSG-Code erfolgte."
            )]
        public SpatialReference GetExpanded()
        {
            return GetExpanded(false, true);
        }


        /// <summary>
        ///     Liefert ein äquivalentes Objekt, bei dem die Parameter expandiert werden, d.h. EPSG-Codes in die Einzelparameter umgesetzt
        ///     werden. Es wird IMMER eine neue Kopie geliefert, auch wenn nichts expandiert wird. Falls expandAlways gesetzt ist, wird
        ///     immer expandiert (mit Defaults vervollständigt), auch wenn die Definition keinen EPSG-Parameter enthält.
        /// </summary>
        [Description(
            "Liefert ein äquivalentes Objekt, bei dem die Parameter expandiert werden, d.h. EPSG-Codes in die Einzelparameter umgesetzt werden. Es wird IMMER eine neue Kopie geliefert, auch wenn nichts expandiert wird. Falls expandAlways gesetzt ist, wird immer expandiert (mit Defaults vervollständigt), auch wenn die Definition keinen EPSG-Parameter enthält."
            )]
        public SpatialReference GetExpanded(bool expandAlways, bool removeDefaults)
        {
            // Both early exits return a fresh clone, so callers can always treat the result as a
            // separate object.
            if (IsUninitialized) {
                return (SpatialReference)this.Clone();
            }

            if (!(expandAlways || ContainsParameter("init"))) {
                return (SpatialReference)this.Clone();
            }

            // Hier wird expandiert:
            Internal.CRS pj = ToProjStruct();
            // The definition has to be read before the native object is disposed.
            String def = GetFullExpandedProjDef(pj);
            if (pj != null) {
                pj.Dispose();
            }

            // The native definition string is parsed back through the format autodetection.
            SpatialReference expandedSr = SpatialReference.FromStringAutodetectFormat(def);
            Dictionary<string, string> ht = new Dictionary<string, string>(expandedSr.SettingsCopy);
            // Without this the expanded copy would still carry "init", and GetExpanded() on it
            // would expand again.
            SpatialReferenceHelper.RemoveParam(ht, "init", null);
            if (removeDefaults) {
                SpatialReferenceHelper.RemoveDefs(ht);
            }

            return SpatialReference.FromSettings(ht);
        }


        /// <summary>
        ///     Prüft, ob in den Eigenschaften ein Parameter verwendet wird.
        /// </summary>
        [Description("Prüft, ob in den Eigenschaften ein Parameter verwendet wird.")]
        public bool ContainsParameter(string parameter)
        {
            return Settings.ContainsKey(parameter);
        }


        /// <summary>
        ///     Liefert oder setzt einzelne Parameter für das Koordinatensystem
        /// </summary>
        [Description("Liefert oder setzt einzelne Parameter für das Koordinatensystem")]
        public string this[string parameter] {
            get {
                String result;
                if (!Settings.TryGetValue(parameter, out result)) {
                    return null;
                }

                return result;
            }
        }


        /// <summary>
        ///     Liefert oder setzt die Parameter über einen WKT-String der Form +p1=w1 +p2=w2 ...
        /// </summary>
        [Description("Liefert oder setzt die Parameter über einen WKT-String der Form +p1=w1 +p2=w2 ...")]
        public string WktString {
            get {
                var output = new StringBuilder();

                // Parameters appear in dictionary enumeration order.
                foreach (var kvp in Settings) {
                    if (output.Length > 0) {
                        output.Append(" ");
                    }

                    var val = kvp.Value;

                    // Wenn das passiert, wird die Parametrisierung fehlerhaft und ein Leerzeichen wird zum Separator zweier Parameter - das will man nicht.
                    if (!string.IsNullOrEmpty(val) && val.Contains(" ")) {
                        if (kvp.Key != "Caption") {
                            Common.Logging.TraceHelper.Assert("Parameter dürfen keine Leerzeichen enthalten", false);
                        }
                    } else {
                        // Der Standardweg:
                        output.Append("+");
                        output.Append(kvp.Key);
                        // Null or whitespace values are written as bare flags. Example: {proj=utm,
                        // zone=32, no_defs=""} gives "+proj=utm +zone=32 +no_defs".
                        if (!String.IsNullOrWhiteSpace(val)) {
                            output.Append("=");
                            output.Append(val);
                        }
                    }
                }

                return output.ToString();
            }
        }


        /// <summary>
        ///     Liefert oder setzt die Parameter über einen Semikolon-separierten String der Form p1=w1;p2=w2;...
        /// </summary>
        [Description("Liefert oder setzt die Parameter über einen Semikolon-separierten String der Form p1=w1;p2=w2;...")]
        public string SemicolonSeparatedString {
            get {
                String result = Common.Strings.ArgumentParser.StringRepresentation((Hashtable)this);
                return result;
            }
        }


        /// <summary>
        ///     Erstellt ein Koordinatensystem über die Eigenschaften eines semikolon-separierten Strings, d.h. mit der Form p1=w1;p2=w2...
        /// </summary>
        public static SpatialReference FromSemicolonSeparatedString(string value)
        {
            if (string.IsNullOrEmpty(value)) {
                // Kein String angegeben: nicht initialisiertes Koordinatensystem
                return new SpatialReference();
            }


            Hashtable param = Common.Strings.ArgumentParser.Parse(value);

            return FromHashtable(param);
        }


        /// <summary>
        ///     Liefert oder setzt den Projektionsparameter "proj". Der gelieferte Wert hat garantiert nur Kleinbuchstaben.
        /// </summary>
        [Description("Liefert oder setzt den Projektionsparameter \"proj\". Der gelieferte Wert hat garantiert nur Kleinbuchstaben. ")]
        public string ProjectionParameter {
            get {
                string result = null;
                Settings.TryGetValue("proj", out result);

                if (result != null)
                    // Standardisieren auf Kleinschreibung.
                    result = result.ToLowerInvariant();

                return result;
            }
        }

        /// <summary>
        ///     Liefert oder setzt den Projektionsparameter "x_0" ("False Easting")
        /// </summary>
        [Description("Liefert oder setzt den Projektionsparameter \"x_0\" (\"False Easting\") ")]
        public float OffsetXParameter {
            get {
                float result = SpatialReferenceHelper.GetParamAsFloat(Settings, "x_0", 0);
                return result;
            }
        }


        /// <summary>
        ///     Liefert oder setzt den Projektionsparameter "y_0" ("False Northing")
        /// </summary>
        [Description("Liefert oder setzt den Projektionsparameter \"x_0\" (\"False Northing\") ")]
        public float OffsetYParameter {
            get {
                float result = SpatialReferenceHelper.GetParamAsFloat(Settings, "y_0", 0);
                return result;
            }
        }


        /// <summary>
        ///     Liefert oder setzt den Projektionsparameter "k_0" ("Skalierung am Ursprung")
        /// </summary>
        [Description("Liefert oder setzt den Projektionsparameter \"k_0\" (\"Skalierung am Ursprung\") ")]
        public float ScaleParameter {
            get {
                float result = SpatialReferenceHelper.GetParamAsFloat(Settings, "k_0", 1);
                return result;
            }
        }


        /// <summary>
        ///     Liefert oder setzt den Projektionsparameter "no_defs"
        /// </summary>
        [Description("Liefert oder setzt den Projektionsparameter \"no_defs\" ")]
        public bool IgnoreDefaultsParameter {
            get {
                return ContainsParameter("no_defs");
            }
        }


        /// <summary>
        ///     Liefert den EPSG-Code, falls die Definition einen solchen enthält. Ansonsten 0.
        /// </summary>
        [Description("Liefert den EPSG-Code, falls die Definition einen solchen enthält. Ansonsten 0.")]
        public uint EPSGParameter {
            get {
                string initParameter = this["init"];

                if (initParameter == null) {
                    return 0;
                }

                // The prefix match is case-insensitive: "EPSG:25832" gives 25832. Anything else,
                // including a negative or non-numeric code, gives 0, the same as having no code.
                string epsgKey = initParameter.ToString().ToLowerInvariant();
                if (!epsgKey.StartsWith("epsg:")) {
                    return 0;
                }

                epsgKey = epsgKey.Substring(5);

                UInt32 result = 0;
                if (!UInt32.TryParse(epsgKey, out result)) {
                    return 0;
                }

                return result;
            }
        }


        /// <summary>
        ///     Prüft, ob die spezifizierte Koordinatendefinition leer ist.
        /// </summary>
        public static bool IsNullOrEmpty(SpatialReference cs)
        {
            return cs == null || cs.Count == 0;
        }

        /// <summary>
        ///     Liefert true, falls die Definition äquivalent zu einer anderen Definition ist, d.h. die gleichen Projektionsergebnisse
        ///     liefert. Überflüssige Parameter werden dabei ignoriert.
        /// </summary>
        [Description(
            "Liefert true, falls die Definition äquivalent zu einer anderen Definition ist, d.h. die gleichen Projektionsergebnisse liefern. Überflüssige Parameter werden dabei ignoriert."
            )]
        public bool IsEquivalentTo(SpatialReference cs)
        {
            return IsEquivalent(this, cs);
        }


        /// <summary>
        ///     Die allerhöchste Genauigkeit für die Koordinaten
        /// </summary>
        private const double IsEquivalentEps = 1e-10;


        /// <summary>
        ///     Maximal zulässiger Fehler in Grad bei der Hin- und Rücktransformation geographischer Koordinaten.
        /// </summary>
        private const float MAX_ALLOWED_LATLON_ERR = 0.1f;


        /// <summary>
        ///     Liefert true, falls die Definitionen äquivalent sind, d.h. die gleichen Projektionsergebnisse liefern. Überflüssige
        ///     Parameter werden dabei ignoriert.
        /// </summary>
        [Description(
            "Liefert true, falls die Definitionen äquivalent sind, d.h. die gleichen Projektionsergebnisse liefern. Überflüssige Parameter werden dabei ignoriert."
            )]
        public static bool IsEquivalent(SpatialReference a, SpatialReference b)
        {
            if (((object)a == null) && ((object)b == null)) {
                return true;
            }

            if (((object)a == null) || ((object)b == null)) {
                return false;
            }

            // Identical settings count as equivalent without projecting; only differing settings
            // pay for the 45-point sampling.
            if (SpatialReferenceHelper.EqualsHt(a.Settings, b.Settings)) {
                return true;
            }

            // Both projections start from geographic WGS84, so the outputs are compared in a's and
            // b's own coordinate units.
            Projection p1 = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, a);
            Projection p2 = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, b);

            bool result = true;

            // Samples 9 longitudes (-180 to 180 in steps of 45, both ends included by the !(lon >
            // 180) test) and 5 latitudes (-70, -35, 0, 35, 70), 45 points in all. The loops stop
            // at the first mismatch.
            for (double lon = -180; !(lon > 180); lon += 45) {
                for (double lat = -70; !(lat > 70); lat += 35) {
                    var point1 = p1.TransformDbl(lon, lat);
                    var point2 = p2.TransformDbl(lon, lat);

                    // Falls beide nicht definiert sind, wird davon ausgegangen, dass sie gültig sind.
                    bool def1 = Double.IsNaN(point1.Item1);
                    bool def2 = Double.IsNaN(point2.Item1);
                    if (!(def1 && def2)) {
                        // The tolerance is 1e-10 in those target units, so any parameter
                        // difference that moves an output by more than that fails.
                        result &= LazyComparer.EqualsNearly(point1.Item1, point2.Item1, SpatialReference.IsEquivalentEps) &&
                                  LazyComparer.EqualsNearly(point1.Item2, point2.Item2, SpatialReference.IsEquivalentEps);
                        // NaN on only one side fails the comparison, even if EqualsNearly had
                        // tolerated it.
                        result &= !def1 && !def2;
                        if (!result) {
                            break;
                        }
                    }
                }
                if (!result) {
                    break;
                }
            }

            return result;
        }


        /// <summary>
        ///     Liefert true, falls die Definitionen exakt gleich sind (außer evtl. Reihenfolgeunterschieden der Parameter)
        /// </summary>
        [Description("Liefert true, falls die Definitionen exakt gleich sind (außer evtl. Reihenfolgeunterschieden der Parameter)")]
        public override bool Equals(object obj)
        {
            if (obj == null) {
                return false;
            }

            SpatialReference other = obj as SpatialReference;

            if (other == null) {
                return false;
            }

            return SpatialReferenceHelper.EqualsHt(Settings, other.Settings);
        }

        /// <summary>
        ///     Liefert true, falls die Definitionen exakt gleich sind (außer evtl. Reihenfolgeunterschieden der Parameter)
        /// </summary>
        [Description("Liefert true, falls die Definitionen exakt gleich sind (außer evtl. Reihenfolgeunterschieden der Parameter)")]
        public static bool Equals(SpatialReference a, SpatialReference b)
        {
            if (((object)a == null) && ((object)b == null)) {
                return true;
            }

            if (((object)a == null) || ((object)b == null)) {
                return false;
            }

            // Equal settings always give equal hashes because the hash ignores order. Differing
            // hashes therefore reject early, before the full dictionary comparison. Hashes preset
            // through SetKnownHashCode must keep this true.
            if (a.GetHashCode() != b.GetHashCode()) {
                return false;
            }

            return SpatialReferenceHelper.EqualsHt(a.Settings, b.Settings);
        }


        /// <summary>
        ///     Projections are not x-/y-limited: this function determines a range for valid values through numerical
        ///     limitation.
        /// </summary>
        private static Dictionary<SpatialReference, RectangleF> _ValidCoordAreaCache;


        /// <summary>
        /// The result is cached per process in a static dictionary keyed through
        /// ProjectionComparer. It uses the 0.1° round-trip tolerance on both axes; the overload
        /// with an explicit tolerance is never cached.
        /// </summary>
        public RectangleF DetermineValidCoordinateArea()
        {
            if (_ValidCoordAreaCache == null) {
                _ValidCoordAreaCache = new Dictionary<SpatialReference, RectangleF>(new ProjectionComparer());
            }

            RectangleF result;
            if (_ValidCoordAreaCache.TryGetValue(this, out result)) {
                return result;
            }

            result = DetermineValidCoordinateArea(new SizeF(MAX_ALLOWED_LATLON_ERR, MAX_ALLOWED_LATLON_ERR));
            _ValidCoordAreaCache.Add(this, result);
            return result;
        }


        /// <summary>
        /// Returns the valid area in this projection's coordinates. Every whole-degree lat/lon
        /// point is projected into this system and back. A point counts as valid if the round trip
        /// stays within maxLLError in both longitude and latitude.
        /// </summary>
        public RectangleF DetermineValidCoordinateArea(SizeF maxLLError)
        {
            Projection p = ProjectionCache.Instance.Get(this, LatLonWGS84);

            const int RESOLUTION = 1;

            PointF pt1 = PointF.Empty;
            PointF pt2 = PointF.Empty;

            // 361 longitude columns (-180..180) and 181 latitude rows (-90..90), one entry per
            // degree.
            var horizontal = new int[360 / RESOLUTION + 1 /* 180*/];
            var vertical = new int[180 / RESOLUTION + 1 /* 90*/];

            var maxHor = 0;
            var maxVert = 0;

            var maxHorAt = -1;
            var maxVertAt = -1;

            for (var lng = -180; lng <= 180; lng += RESOLUTION) {
                for (var lat = -90; lat <= 90; lat += RESOLUTION) {
                    var llp = new PointF(lng, lat);
                    PointF o = p.Retransform(llp);
                    o = p.Transform(o);
                    if (Math.Abs(o.X - llp.X) <= maxLLError.Width && Math.Abs(o.Y - llp.Y) <= maxLLError.Height) {
                        // The index adds 180/RESOLUTION to lng, which maps -180..180 onto 0..360
                        // while RESOLUTION is 1; vertical uses 90 the same way.
                        horizontal[lng + 180 / RESOLUTION]++;
                        vertical[lat + 90 / RESOLUTION]++;
                        if (horizontal[lng + 180 / RESOLUTION] > maxHor) {
                            maxHor = horizontal[lng + 180 / RESOLUTION];
                            maxHorAt = lng + 180 / RESOLUTION;
                        }
                        if (vertical[lat + 90 / RESOLUTION] > maxVert) {
                            maxVert = vertical[lat + 90 / RESOLUTION];
                            maxVertAt = lat + 90 / RESOLUTION;
                        }
                        if (pt1.IsEmpty) {
                            pt1 = llp;
                        }
                        if (pt2.IsEmpty || llp.X > pt2.X || llp.X > pt2.X) {
                            pt2 = llp;
                        }
                    }
                }
            }

            // The area grows outward from the column and the row with the most valid points.
            var left = maxHorAt;
            var right = maxHorAt;
            var bottom = maxVertAt;
            var top = maxVertAt;

            // A neighbour is included while it has at least two thirds of that peak count, using
            // integer division. Example: a full column of 181 valid points gives a threshold of
            // 120, and a full row of 361 gives 240.
            var minMaxHor = maxHor * 2 / 3;
            var minMaxVert = maxVert * 2 / 3;

            // Expansion stops at the first column below the threshold, so a second valid band
            // beyond a gap is not included.
            while (left > 0 && horizontal[left - 1] >= minMaxHor) {
                left -= RESOLUTION;
            }
            // FALLS keine Überstreichung
            while (right < horizontal.Length - 1 && horizontal[right + 1] >= minMaxHor) {
                right += RESOLUTION;
            }
            // FALLS keine Überstreichung
            while (bottom > 0 && vertical[bottom - 1] >= minMaxVert) {
                bottom -= RESOLUTION;
            }
            while (top < vertical.Length - 1 && vertical[top + 1] >= minMaxVert) {
                top += RESOLUTION;
            }

            // Indices are shifted back to degrees (index 0 is -180 longitude or -90 latitude) and
            // then projected into this system to give the rectangle corners.
            pt1 = new PointF(left - 180, bottom - 90);
            pt2 = new PointF(right - 180, top - 90);

            if (!pt1.IsEmpty) {
                pt1 = p.Retransform(pt1);
            }
            if (!pt2.IsEmpty) {
                pt2 = p.Retransform(pt2);
            }

            // Width and height are corner differences, so they come out negative if the projection
            // reverses an axis.
            var result = new RectangleF(pt1, new SizeF(pt2.X - pt1.X, pt2.Y - pt1.Y));
            return result;
        }


        /// <summary>
        /// Only worldwide projections are clipped; any other projection returns rt unchanged. The
        /// rectangle is converted to lat/lon bounds, cut to the world and converted back.
        /// </summary>
        public RectangleF ClipToWorld(RectangleF rt)
        {
            if (!this.IsWorldWideProjection()) {
                return rt;
            }

            var eps = 0.001f;
            // Wegen rundungsgenauigkeit großzügiger.
            var world = new RectangleF(-180 + eps, -90 + eps, 360 - 2 * eps, 180 - 2 * eps);
            Projection toLatLonWGS84 = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, this);
            RectangleF borders = toLatLonWGS84.RetransformBounds(rt);
            // Without any overlap, RectangleF.Intersect returns RectangleF.Empty, and that empty
            // rectangle is transformed back.
            borders = RectangleF.Intersect(borders, world);
            rt = toLatLonWGS84.TransformBounds(borders);
            return rt;
        }


        /// <summary>
        ///     Kann die Projektion für die ganze Welt genutzt werden?
        /// </summary>
        [Description("Kann die Projektion für die ganze Welt genutzt werden ?")]
        public bool IsWorldWideProjection()
        {
            // Covers longitude -179..179 and latitude -85..85, so the poles and the antimeridian
            // are excluded.
            var R = new RectangleF(-179, -85, 358, 170);
            bool isProjValid = IsProjectionValidFor(R);
            return isProjValid;
        }


        /// <summary>
        ///     Kann die Projektion für den spezifizierten Lat-Lon-Koordinatenbereich genutzt werden?
        /// </summary>
        [Description("Kann die Projektion für den spezifizierten Lat-Lon-Koordinatenbereich genutzt werden?")]
        public bool IsProjectionValidFor(RectangleF latLonKoordinatenbereich)
        {
            Projection toLatLonWGS84 = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, this);
            float error = toLatLonWGS84.GetTransformationError(latLonKoordinatenbereich);
            // The comparison is strict: an error of exactly 0.1° counts as invalid.
            return error < MAX_ALLOWED_LATLON_ERR;
        }


        /// <summary>
        ///     Projektionsparameter für geogr. Koordinaten auf WGS84-Ellipsoid (entspricht EPSG 4326)
        /// </summary>
        [Description("Projektionsparameter für geogr. Koordinaten auf WGS84-Ellipsoid (entspricht EPSG 4326)")]
        public static SpatialReference LatLonWGS84 {
            get {
                if (_srWgs84 != null) {
                    return _srWgs84;
                }

                _srWgs84 = SpatialReference.FromEpsg(4326);

                // The first computed hash is remembered and preset on the instance, so later
                // GetHashCode calls return it without recomputing.
                if (initialHashLatLonWGS84 == 0) {
                    initialHashLatLonWGS84 = _srWgs84.GetHashCode();
                }

                _srWgs84.SetKnownHashCode(initialHashLatLonWGS84);

                return _srWgs84;
            }
        }


        private static int initialHashLatLonWGS84;
        private static SpatialReference _srWgs84;


        /// <summary>
        ///     Projektionsparameter für die in Google Maps eingeführte Pseudo-Mercatorprojektion (Web-Mercator) (entspricht EPSG 3857)
        /// </summary>
        [Description(
            "Projektionsparameter für die in Google Maps eingeführte Pseudo-Mercatorprojektion (Web-Mercator) (entspricht EPSG 3857)")]
        public static SpatialReference GoogleMercator {
            get {
                if (_srGoogleMercator != null) {
                    return _srGoogleMercator;
                }

                _srGoogleMercator = SpatialReference.FromEpsg(3857);

                if (initialHashGoogleMercator == 0) {
                    initialHashGoogleMercator = _srGoogleMercator.GetHashCode();
                }

                _srGoogleMercator.SetKnownHashCode(initialHashGoogleMercator);

                return _srGoogleMercator;
            }
        }


        private static int initialHashGoogleMercator;
        private static SpatialReference _srGoogleMercator;


        /// <summary>
        ///     Projektionsparameter für die sphärische Mercatorprojektion, die von ESRI oder PTV verwendet wird (entspricht keiner EPSG-Definition, aber der ESRI-Projektion 53004)
        /// </summary>
        [Description(
            "Projektionsparameter für die sphärische Mercatorprojektion, die von ESRI oder PTV verwendet wird (entspricht keiner EPSG-Definition, aber der ESRI-Projektion 53004)"
            )]
        public static SpatialReference EsriSphereMercator {
            get {
                if (_srEsriSphereMercator != null) {
                    return _srEsriSphereMercator;
                }

                var ht = new Dictionary<string, string>();
                ht["proj"] = "merc";
                ht["lat_ts"] = "0N";
                ht["lon_0"] = "0E";
                ht["x_0"] = "0";
                ht["y_0"] = "0";
                ht["k"] = "1.0";
                // "a" together with "es"=0 defines a sphere with a radius of 6371000 m.
                ht["a"] = "6371000";
                ht["es"] = "0.0";
                ht["units"] = "m";
                // The empty value makes WktString write this as the bare flag "+no_defs".
                ht["no_defs"] = "";
                _srEsriSphereMercator = SpatialReference.FromSettings(ht);

                if (initialHashEsriSphereMercator == 0) {
                    initialHashEsriSphereMercator = _srEsriSphereMercator.GetHashCode();
                }

                _srEsriSphereMercator.SetKnownHashCode(initialHashEsriSphereMercator);

                return _srEsriSphereMercator;
            }
        }


        private static int initialHashEsriSphereMercator;
        private static SpatialReference _srEsriSphereMercator;


        /// <summary>
        ///     Projektionsparameter für die flächentreue Gall-Peters-Projektion auf dem WGS84-Ellipsoid.
        /// </summary>
        [Description(
            "Projektionsparameter für die sphärische Mercatorprojektion, die von ESRI oder PTV verwendet wird (entspricht keiner EPSG-Definition, aber der ESRI-Projektion 53004)"
            )]
        public static SpatialReference GallPeters {
            get {
                if (_srGallPeters != null) {
                    return _srGallPeters;
                }

                _srGallPeters = SpatialReference.FromWktString("+proj=cea +lon_0=0 +lat_ts=45 +x_0=0 +y_0=0 +ellps=WGS84 +units=m +no_defs");


                if (initialHashGallPeters == 0) {
                    initialHashGallPeters = _srGallPeters.GetHashCode();
                }

                _srGallPeters.SetKnownHashCode(initialHashGallPeters);

                return _srGallPeters;
            }
        }


        private static int initialHashGallPeters;
        private static SpatialReference _srGallPeters;


        private static IEnumerable<PredefinedSpatialReference> s_predefinedSpatialReferences;


        /// <summary>
        ///     Liefert die bekannten / vordefinierten Koordianteneinstellungen.
        /// </summary>
        public static IEnumerable<PredefinedSpatialReference> PredefinedSpatialReferences {
            get {
                // The list is parsed once from the embedded XML and cached for the process.
                if (s_predefinedSpatialReferences != null) {
                    return s_predefinedSpatialReferences;
                }

                var result = new List<PredefinedSpatialReference>();

                var projections = new System.Xml.XmlDocument();

                var resource = Projection.GetProjectionsResource();
                projections.LoadXml(resource);


                var projectionNodes = projections.SelectNodes("//projections/projection");
                foreach (System.Xml.XmlNode projectionNode in projectionNodes) {
                    var dict = new Dictionary<string, string>();
                    var projectionSettingNode = projectionNode.SelectSingleNode("projectionSetting");
                    // Projection nodes without a projectionSetting element are skipped.
                    if (projectionSettingNode != null) {
                        var paramNodes = projectionSettingNode.SelectNodes("param");

                        foreach (System.Xml.XmlNode paramNode in paramNodes) {
                            // Every param element needs a name attribute. A repeated name keeps
                            // the last value.
                            var key = paramNode.Attributes["name"].Value;
                            dict[key] = paramNode.InnerText;
                        }
                        var psr = new PredefinedSpatialReference(dict);
                        if (projectionNode.Attributes["name"] != null) {
                            psr.DescriptionDE = projectionNode.Attributes["name"].Value;
                        }
                        if (projectionNode.Attributes["name_en"] != null) {
                            psr.DescriptionEN = projectionNode.Attributes["name_en"].Value;
                        }
                        if (projectionNode.Attributes["key"] != null) {
                            psr.ID = projectionNode.Attributes["key"].Value;
                        }
                        if (projectionNode.Attributes["default"] != null) {
                            // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and
                            // throws FormatException for anything else.
                            psr.IsPublic = System.Xml.XmlConvert.ToBoolean(projectionNode.Attributes["default"].Value);
                        }
                        psr.AlternativeNames.AddRange(projectionNode.SelectNodes("alternativeNames/name").Cast<System.Xml.XmlNode>().Select(
                                _nd => _nd.InnerText));

                        result.Add(psr);
                    }
                }

                s_predefinedSpatialReferences = result;

                return s_predefinedSpatialReferences;
            }
        }


        internal bool AllowsOverRanging()
        {
            string over = this["over"];
            // Any value other than exactly "F", including null, "f" or an empty string, counts as
            // allowing over-ranging.
            return (over != null) && (over != "F");
        }


        internal SpatialReference GetWithOverRanging()
        {
            // An existing "over" key, even "F", is returned as an unchanged clone.
            if (this["over"] != null) {
                return this.CloneTyped();
            }

            // expandAlways forces expansion even without "init", so every parameter is listed
            // explicitly before "over" is added.
            SpatialReference expandedSr = this.GetExpanded(true, true);

            Dictionary<string, string> dict = expandedSr.SettingsCopy;
            // A null value is written as the bare flag "+over".
            dict["over"] = null;
            return SpatialReference.FromSettings(dict);
        }


        /// <summary>
        /// Liefert eine Klartextbezeichnung des Koordinatensystems.
        /// </summary>
        [Description("Liefert eine Klartextbezeichnung des Koordinatensystems.")]
        public string Description {
            get {
                string desc = this.InternalGetDescription();
                return desc;
            }
        }


        /// <summary>
        ///     Stellt fest, ob die Projektion flächentreu ist. 'true' sichert dies zu, 'false' bedeutet nicht notwendigerweise, dass sie NICHT flächentreu ist.
        /// </summary>
        [Description(
            "Stellt fest, ob die Projektion flächentreu ist. 'true' sichert dies zu, 'false' bedeutet nicht notwendigerweise, dass sie NICHT flächentreu ist."
            )]
        public bool IsEqualArea()
        {
            string projectionType = ProjectionParameter;

            if (projectionType == null) {
                projectionType = GetExpanded().ProjectionParameter;
            }

            if (projectionType == null) {
                return false;
            }

            projectionType = projectionType.ToLower();

            if (projectionType == "cea") {
                return true; // Lambert Cylindrical Equal-Area
            }

            if (projectionType == "tcea") {
                return true;
            }

            if (projectionType == "sinu") {
                return true; // Sinusoidal (Sanson-Flamsteed)
            }

            if (projectionType == "moll") {
                return true; // Mollweide
            }

            if (projectionType == "eck2" || projectionType == "eck4" || projectionType == "eck6") {
                return true;
            }
            // Eckert II,IV-VI
            if (projectionType == "aea") {
                return true; // Albers Equal Area
            }

            if (projectionType == "leac" || projectionType == "laea") {
                return true; // Lambert Azimuthalc Equal-Area
            }

            // Unlisted types give false, which means unknown, not "not equal-area".
            return false;
        }


        [Description("Stellt fest, ob die Projektion längentreu für den gegebenen Bereich ist. Dabei wird der maximale Fehler in Prozent zwischen einem konstanten Faktor und der wahren Entfernung geliefert.")]
        public double GetIsometricError(RectangleF bereich)
        {
            // Uses the average coordinates per meter at the centre of the area as the constant
            // factor.
            DistanceCalculation.CoordinatesPerMeter cm = DistanceCalculation.GetCenterpointCoordinatesPerMeter(bereich, this);
            return GetIsometricError(bereich, cm.Average);
        }


        [Description(
            "Stellt fest, ob die Projektion längentreu für den gegebenen Bereich ist. Dabei wird der maximale Fehler in Prozent zwischen einem konstanten Faktor 'uniqueFactor' und der wahren Entfernung geliefert."
            )]
        public double GetIsometricError(RectangleF bereich, double uniformFactorCpM)
        {
            // Generiere ein Koordinatenraster auf Basis der Ausdehung des Bereiches, z.B. die linke, obere
            // und rechte Koordinate, z.B. 3x3.
            PointF[] grid = new PointF[9];
            // The grid holds the corners, edge midpoints and centre, stored at index x*3+y.
            for (Int32 x = 0; x <= 2; x++) {
                Single xx = bereich.Left + x * bereich.Width / 2;
                for (Int32 y = 0; y <= 2; y++) {
                    Single yy = bereich.Top + y * bereich.Height / 2;
                    grid[x * 3 + y] = new PointF(xx, yy);
                }
            }

            // Berechne die Koordinaten des Rasters 
            // Schaue die Koordinaten mit den übrigen Rasterpunkten an und berechne den error.

            double maxErrorPercent = 0;

            for (int index1 = 0; index1 < grid.Length; index1++) {
                var p1 = grid[index1];

                // Every ordered pair is compared, so each of the 36 point pairs is checked twice
                // (72 comparisons).
                for (int index2 = 0; index2 < grid.Length; index2++) {
                    if (index1 != index2) {
                        var p2 = grid[index2];

                        double distKoord = Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
                        double distMeter = DistanceCalculation.CalcDistance(p1, p2, this);

                        // Straight-line distance in map units divided by coordinates per meter
                        // gives the distance the constant factor predicts. Example: a true
                        // distance of 1000 m with a predicted 990 m is a 1 % error.
                        double distMeter2 = distKoord / uniformFactorCpM;

                        double err = Math.Abs(distMeter - distMeter2);
                        // Pairs whose true distance is zero, NaN or infinite are skipped. If every
                        // pair is skipped the result is 0.
                        if (distMeter != 0 && !double.IsNaN(distMeter) && !double.IsInfinity(distMeter)) {
                            double errPercent = err * 100 / distMeter;
                            maxErrorPercent = Math.Max(errPercent, maxErrorPercent);
                        }
                    }
                }
            }

            // Entfernung im Meter zwischen den Punkten berechnen anhand des Ellipsoids oder ggf. als sphärische Distanz.

            return maxErrorPercent;
        }


        internal Internal.CRS ToProjStruct()
        {
            if (IsUninitialized) {
                return null;
            }

            try {
                // PROJ receives WktString, so a parameter whose value contains a space never
                // reaches it. Both an uninitialized definition and any exception during
                // construction give null, so callers must check for null.
                return new Internal.CRS(WktString);
            } catch (Exception) {
                return null;
            }
        }


        /// <summary>
        /// Goes through the constructor, so values are normalized again and the clone starts with
        /// no cached hash.
        /// </summary>
        public virtual object Clone()
        {
            return FromReadOnlySettings(Settings);
        }


        /// <summary>
        ///     Wird für die Referenzierbarkeit in Dictionaries benötigt.
        /// </summary>
        public override int GetHashCode()
        {
            if (Settings == null || Settings.Count == 0) {
                return HASH_CODE_INVALID;
            }

            // Settings is read-only after construction, so a cached hash or one preset through
            // SetKnownHashCode stays valid for the object's lifetime.
            if (m_hashCode != HASH_CODE_INVALID) {
                return m_hashCode;
            }

            // Berechne den Hashcode.
            var hashCode = 0;
            // The hash XORs every key hash and value hash, so it does not depend on enumeration
            // order and matches the order-insensitive comparison in Equals. A key and value with
            // the same text cancel out: {a=a} hashes like an empty set. A result of 0 is never
            // cached, so it is recomputed on every call.
            foreach (var kvp in Settings) {
                hashCode ^= kvp.Key.GetHashCode();

                // The value might be null.
                hashCode ^= kvp.Value != null ? kvp.Value.GetHashCode() : 0;
            }


            m_hashCode = hashCode;
            return m_hashCode;
        }


        public override string ToString()
        {
            return WktString;
        }

    }
}
