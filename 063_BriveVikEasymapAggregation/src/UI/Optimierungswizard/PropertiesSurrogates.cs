/*
 * Provides a property-grid surrogate for the optimization wizard's settings, plus a calculation
 * that spreads district values down a structure hierarchy. Each public property of
 * PropertiesSurrogates reads and writes a field of Optimierungswizard.Optionen, and the private
 * Show* members named in each property's Condition attribute decide whether the grid shows it.
 * Several setters trigger further changes: switching the distance provider rescales the distance
 * limit between meters and seconds, enabling multi-assignment seeds default limits, and choosing a
 * constraint column seeds a capacity. EstimatedDistrictValueCalculation asks event handlers for
 * the values of the top structure's districts and splits each one by weight into lower structures,
 * keeping locked values. The converters supply display texts, and ConstraintColumnTypeConverter
 * filters columns using OnlyAllowedColumn from the surrogate it edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Converter;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.App;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Aggregation.Metrics.Converter;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
/// <summary>
/// Dictionary key pairing a structure with a district key. Default value-type equality compares
/// both properties, so the Key object's own Equals decides whether two keys match.
/// </summary>
public struct StrukturKey
{
    /// <summary>
    /// The call to this() lets the auto-property setters run in the constructor under the struct
    /// definite-assignment rules.
    /// </summary>
    public StrukturKey(AggregationStructure struktur, object key)
        : this()
    {
        Struktur = struktur;
        Key = key;
    }
    public AggregationStructure Struktur { get; set; }
    public object Key { get; set; }
}

/// <summary>
/// Fills a table of estimated values per structure and district. Values come only from
/// ValueRequested handlers and are then split downward by element weight.
/// </summary>
internal class EstimatedDistrictValueCalculation
{
    /// <summary>
    /// Null only after Invalidate. It starts as an empty dictionary, so IsCalculated is already
    /// true, and lookups return null, before the first Calculate.
    /// </summary>
    private Dictionary<StrukturKey, double?> m_values = new Dictionary<StrukturKey, double?>();

    /// <summary>
    /// Filled in by the handler: it sets Value, or leaves it null when it has no value for the key.
    /// LockedPartOnly asks for the already locked part only.
    /// </summary>
    public class ValueRequestedEventArgs : EventArgs
    {
        public StrukturKey StrukturKey { get; set; }
        public bool LockedPartOnly { get; set; }
        public double? Value { get; set; }
    }

    /// <summary>
    /// Wertermittlung anfordern
    /// </summary>
    public event EventHandler<ValueRequestedEventArgs> ValueRequested;

    /// <summary>
    /// Reports only that the table exists, not that Calculate has run since the last change.
    /// </summary>
    public bool IsCalculated
    {
        get
        {
            return m_values != null;
        }
    }

    /// <summary>
    /// Returns null both for keys that were never reached and for keys whose requested or
    /// distributed value was null. Throws only between Invalidate and the next Calculate.
    /// </summary>
    public double? GetEstimatedValue(StrukturKey sk)
    {
        if (!IsCalculated)
        {
            throw new InvalidOperationException("8858205743: Zuerst Calculate() aufrufen!");
        }

        double? value;
        value = null;
        // On a miss, TryGetValue sets value to default, which is null for double?.
        m_values.TryGetValue(sk, out value);
        return value;
    }

    public void Invalidate()
    {
        m_values = null;
    }

    /// <summary>
    /// Returns null when nobody subscribes. With several handlers, all share one args object, so
    /// the last handler that sets Value wins.
    /// </summary>
    private double? RequestValue(StrukturKey sk)
    {
        if (ValueRequested == null)
        {
            return null;
        }

        ValueRequestedEventArgs e = new ValueRequestedEventArgs { StrukturKey = sk };
        ValueRequested(this, e);
        return e.Value;
    }

    /// <summary>
    /// Same as RequestValue, but flagged LockedPartOnly so handlers report only fixed values. Used
    /// while distributing, to keep locked parts out of the pool.
    /// </summary>
    private double? RequestFixedValue(StrukturKey sk)
    {
        if (ValueRequested == null)
        {
            return null;
        }

        ValueRequestedEventArgs e = new ValueRequestedEventArgs { StrukturKey = sk, LockedPartOnly = true };
        ValueRequested(this, e);
        return e.Value;
    }

    /// <summary>
    /// Starts a fresh table and treats the last entry of psh.Strukturen as the top level. Each top
    /// district's requested value is stored and then passed, via the district's KeysIn.Contains, to
    /// the next lower level (index - 1).
    /// </summary>
    public void Calculate(PredefinedStructureHierarchy psh)
    {
        m_values = new Dictionary<StrukturKey, double?>();
        int strukturIndex = psh.Strukturen.Count - 1;

        // Wert dieser Strukturen anfordern
        var struktur = psh.Strukturen[strukturIndex];
        // Unlike the recursive step, this loop does not skip districts in the Deleted state.
        foreach (var district in struktur.PredefinedDistricts)
        {
            StrukturKey sk = new StrukturKey(struktur.Struktur, district.Key);
            double? dValue = RequestValue(sk);
            m_values[sk] = dValue;
            // A null top value is still stored, so GetEstimatedValue returns null for it, but
            // nothing is distributed below it.
            if (dValue == null)
            {
                continue;
            }

            // Diesen Wert nach unten weiterverteilen
            Calculate(psh, strukturIndex - 1, district.KeysIn.Contains, dValue.Value);
        }
    }

    /// <summary>
    /// Keeps each chosen district together with its key, so the second pass can recurse into its
    /// KeysIn without a new lookup.
    /// </summary>
    private class _StrukturKeyAndPredefinedDistrict
    {
        public StrukturKey StrukturKey;
        public PredefinedDistrict PredefinedDistrict;
    }

    /// <summary>
    /// Splits dVerfügbar among the districts of level strukturIndex that lie inside the parent and
    /// are not Deleted, then recurses downward. Example: 1000 shared by weights 100, 100 and 200
    /// (sum 400), where the first is locked at 300. The pool drops to 700, the shares are 175, 175
    /// and 350, and the locked district keeps max(175, 300) = 300.
    /// </summary>
    private void Calculate(PredefinedStructureHierarchy psh, int strukturIndex, Predicate<object> isSubDistrikt, double dVerfügbar)
    {
        // Ends the recursion once the index goes below the lowest level (-1).
        if (strukturIndex < 0 || strukturIndex >= psh.Strukturen.Count)
        {
            return;
        }

        // Hier wird dVerfügbar auf mehrere Districte verteilt
        var struktur = psh.Strukturen[strukturIndex];
        // Summe der Gewichtungswerte
        List<_StrukturKeyAndPredefinedDistrict> list = new List<_StrukturKeyAndPredefinedDistrict>();
        // If every selected weight is 0, each ratio becomes 0/0 = NaN, and that NaN is stored and
        // passed down.
        float fWeightSum = 0.0f;
        foreach (var district in struktur.PredefinedDistricts)
        {
            // Nur Districte dieser Struktur, in denen sich der zugehörige Gesamtwert befindet.
            if (isSubDistrikt.Invoke(district.Key) &&
                district.DistrictStates != DistrictStates.Deleted)
            {
                StrukturKey sk = new StrukturKey(struktur.Struktur, district.Key);
                list.Add(new _StrukturKeyAndPredefinedDistrict { StrukturKey = sk, PredefinedDistrict = district });

                // Gewichtung
                AggregationStructureElement ase = struktur.Struktur.Elements[district.Key] as AggregationStructureElement;

                // Elements that are missing or not AggregationStructureElement count with the
                // default weight 100.
                float fWeight = ase == null ? 100.0f : ase.PropWeight;

                fWeightSum += fWeight;

                // Schon gelockt? Wenn ggf. schon Key ist bekannt?
                double? dLocked = RequestFixedValue(sk);
                // All locked values are subtracted in this first pass, before any share is
                // computed, so the shares split only the remainder. The locked district's own
                // weight still counts in the sum.
                if (dLocked != null)
                {
                    // Schon festere Zuordnung vorhanden
                    dVerfügbar -= dLocked.Value;
                    m_values[sk] = dLocked.Value;
                }
            }
        }

        // Second pass: the table now holds the locked values of this run, since the public
        // Calculate reset it.
        foreach (var kvp in list)
        {
            double? dThisWert;
            m_values.TryGetValue(kvp.StrukturKey, out dThisWert);

            AggregationStructureElement ase = kvp.StrukturKey.Struktur.Elements[kvp.StrukturKey.Key] as AggregationStructureElement;

            float fWeight = ase == null ? 100.0f : ase.PropWeight;
            // The division is done in float and then widened to double.
            double dVerhältnis = fWeight / fWeightSum;

            // Jetzt weitere Generierung, wo Wert nötiger gebraucht wird.
            double dNewVerfügbar = dVerfügbar * dVerhältnis;

            if (dThisWert != null)
            {
                // A locked district never gets less than its locked value, even when its share is
                // smaller.
                dNewVerfügbar = Math.Max(dNewVerfügbar, dThisWert.Value);
            }

            m_values[kvp.StrukturKey] = dNewVerfügbar;

            // Each district's final value, not the raw share, becomes the pool for its own
            // sub-districts.
            Calculate(
                psh,
                strukturIndex - 1,
                kvp.PredefinedDistrict.KeysIn.Contains,
                dNewVerfügbar);
        }
    }
}

/// <summary>
/// Property-Surrogate, um benutzerdefinierte UITypeEditoren zu erstellen
/// </summary>
[DefaultResourceClass(typeof(Optimierungswizard_Resources))]
public class PropertiesSurrogates : ISettingsRootLayerProvider
{
    /// <summary>
    /// Runs once per type, before the first use, so the grid gets its property descriptions through
    /// the registered provider.
    /// </summary>
    static PropertiesSurrogates() // Einmalig: Überschreibe den eigenen Type provider und setze stattdessen LtPropertySpecTypeDescriptionProvider
    {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(PropertiesSurrogates));
    }

    /// <summary>
    /// Must be set before any property is read: every getter and setter dereferences it without a
    /// null check.
    /// </summary>
    public Optimierungswizard Optimierungswizard
    {
        get;
        set;
    }

    /// <summary>
    /// Returns an error text when multi-assignment is shown and switched on but neither limit is
    /// set, since both still hold their MaxValue markers. Returns null when the settings are
    /// acceptable.
    /// </summary>
    public string GetSettingsError()
    {
        // Beim OK zu prüfen...
        if (ShowUseMehrfachzuordnung &&
            UseMehrfachzuordnung &&
            ConstraintMaxMeterDistance == float.MaxValue &&
            ConstraintMaxWert == double.MaxValue)
        {
            return Optimierungswizard_Resources.PropertiesSurrogates_Err1;
        }

        return null;
    }

    #region Kompaktheit

    /// <summary>
    /// Accepts 0 to 80 inclusive. Out-of-range input throws before anything is stored, so the
    /// previous value stays.
    /// </summary>
    [CategoryRes("Distriktgenerierung", 10)]
    [LTPropertyRes("Optimierungspraeferenz", Order = 10)]
    [TypeConverter(typeof(KompaktheitConverter))]
    public int Kompaktheit
    {
        get
        {
            return Optimierungswizard.Optionen.Kompaktheitsrelevanz;
        }
        set
        {
            if (value < 0 || value > 80)
            {
                throw new ArgumentOutOfRangeException(Optimierungswizard_Resources.PropertiesSurrogates_Err2);
            }

            Optimierungswizard.Optionen.Kompaktheitsrelevanz = value;
        }
    }
    #endregion

    #region DistanceCalculationMethod
    /// <summary>
    /// Integer condition code: 2 when neither barriers nor a distance matrix are possible,
    /// otherwise 1. ShowAutonaming marks 2 as "no".
    /// </summary>
    private int ShowBarrierenBeachten
    {
        get
        {
            if (!Optimierungswizard.BarrierenMoeglich &&
                !Optimierungswizard.DistanzmatrixMoeglich)
            {
                return 2;
            }

            return 1;
        }
    }

    /// <summary>
    /// Root layer of the first selected structure, or null when none is selected.
    /// </summary>
    IGeographicStructure ISettingsRootLayerProvider.GetRootLayer()
    {
        var selectedStructure = Optimierungswizard.SelectedStructures.FirstOrDefault();
        return selectedStructure?.RootLayer;
    }

    [CategoryRes("Distriktgenerierung", 10)]
    [LTPropertyRes("Entfernungsberechnung", Order = 11, Condition = nameof(ShowBarrierenBeachten))]
    [TypeConverter(typeof(MetricsTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public IDistanceCalculationProvider DistanceCalculationMethod
    {
        get
        {
            return Optimierungswizard.Optionen.DistanceCalculationProvider;
        }

        set
        {
            // The old unit must be read before the provider changes, so that
            // TransformMaxDistanceConstraint knows the direction of the conversion.
            var oldUnit = CurrentDistanceRecultUnit;
            Optimierungswizard.Optionen.DistanceCalculationProvider = value;
            TransformMaxDistanceConstraint(oldUnit, CurrentDistanceRecultUnit);
        }
    }
    #endregion

    /// <summary>
    /// The hint row is shown only when the current provider itself implements the license-hint
    /// interface.
    /// </summary>
    private bool ShowLicenseHint
    {
        get
        {
            return LicenseHint != null;
        }
    }

    [CategoryRes("Distriktgenerierung", 10)]
    [LTPropertyRes("Lizenzhinweis", Condition = nameof(ShowLicenseHint), Order = 12)]
    public BriveVik.Maps.Aggregation.Metrics.LicenseHints.IMetricsUILicenseHint LicenseHint
    {
        get
        {
            return DistanceCalculationMethod as BriveVik.Maps.Aggregation.Metrics.LicenseHints.IMetricsUILicenseHint;
        }
    }

    #region StandortgewichtungBeachten
    /// <summary>
    /// Returns 1 only for the NachStandorten method, and 0 for all others.
    /// </summary>
    private int ShowStandortgewichtungBeachten
    {
        get
        {
            if (Optimierungswizard.Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten)
            {
                return 0;
            }

            return 1;
        }
    }

    [CategoryRes("Distriktgenerierung", 10)]
    [LTPropertyRes("StandortgewichtungBeachten", Order = 13, Condition = nameof(ShowStandortgewichtungBeachten))]
    [TypeConverter(typeof(StandortgewichtungBeachtenConverter))]
    public bool StandortgewichtungBeachten
    {
        get
        {
            return Optimierungswizard.Optionen.StandortGewichtungBeachten;
        }
        set
        {
            Optimierungswizard.Optionen.StandortGewichtungBeachten = value;
        }
    }
    
    #endregion

    #region DistriktgewichtungBeachten
    /// <summary>
    /// Returns 1 only for the Ausgleichen and TopDown methods.
    /// </summary>
    private int ShowDistriktgewichtungBeachten
    {
        get
        {
            if (Optimierungswizard.Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen &&
                Optimierungswizard.Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.TopDown)
            {
                return 0;
            }

            return 1;
        }
    }

    [CategoryRes("Distriktgenerierung", 10)]
    [LTPropertyRes("DistriktgewichtungBeachten", Order = 14, Condition = nameof(ShowDistriktgewichtungBeachten))]
    [TypeConverter(typeof(DistriktgewichtungBeachtenConverter))]
    public bool DistriktgewichtungBeachten
    {
        get
        {
            return Optimierungswizard.Optionen.DistriktGewichtungBeachten;
        }
        set
        {
            Optimierungswizard.Optionen.DistriktGewichtungBeachten = value;
        }
    }
    #endregion

    #region UseMehrfachzuordnung
    /// <summary>
    /// Every condition must hold: distance limits possible, a first selected structure with
    /// UseMultiAssignment, and a data source present.
    /// </summary>
    private bool ShowUseMehrfachzuordnung
    {
        get
        {
            // UI Mehrfachzuordnungs-Konfiguration nur dann sichtbar nehmen, wenn DistanceBased-Optimierung zur Verfügung steht
            if (!ShowDistanceConstraintProps)
            {
                return false;
            }

            // UI Mehrfachzuordnungs-Konfiguration aber auch nur dann sichtbar nehmen, wenn Mehrfachzuordnung
            // in der Struktur konfiguriert ist. Also bei Kreissuche-Strukturen soll es tatsächlich nicht angeboten
            // werden (denn das wäre wirklich ein neuer Optimierungsaspekt)
            var ags = Optimierungswizard.SelectedStructures.FirstOrDefault();
            if (ags == null)
            {
                return false;
            }

            if (!ags.Reference.UseMultiAssignment)
            {
                return false;
            }

            // ... und wenn überhaupt Werte-Quelle verfügbar ist
            if (Optimierungswizard.Optionen.Data == null)
            {
                return false;
            }

            return true;
        }
    }

    [CategoryRes("Zusatzbedingungen", 8)]
    [LTPropertyRes("MehrfachzuordnungVerwenden", Order = 30, Condition = nameof(ShowUseMehrfachzuordnung))]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public bool UseMehrfachzuordnung
    {
        get
        {
            // A hidden option reads as false even if true is stored. GetSettingsError and
            // OnlyAllowedColumn rely on this getter.
            if (!ShowUseMehrfachzuordnung)
            {
                return false;
            }

            return Optimierungswizard.Optionen.UseMehrfachzuordnung;
        }
        set
        {
            // The stored flag changes even when the property is hidden. When the flag is enabled,
            // Optionen.Data is dereferenced without a check.
            Optimierungswizard.Optionen.UseMehrfachzuordnung = value;
            if (value)
            {
                // Automatische Vorgabewerte einspielen...
                bool isAlleNull = Optimierungswizard.Optionen.Data.ValueColumnName == "_ALLES_NULL_";
                if (isAlleNull)
                {
                    if (ConstraintMaxMeterDistance == float.MaxValue)
                    {
                        ConstraintMaxMeterDistance = 10000.0f;
                    }
                }
                else if (ConstraintValueColumn != null)
                {
                    ConstraintValueColumn = Optimierungswizard.Optionen.Data.ValueColumnName;
                }
            }
        }
    }
    #endregion

    #region Entfernungsbegrenzung
    private bool ShowDistanceConstraintProps
    {
        get
        {
            return Optimierungswizard.DistanceConstraintsMoeglich;
        }
    }

    /// <summary>
    /// Builds the caption from a fresh converter's DisplayUnit. Kilometers and miles add a unit
    /// suffix; any other unit gives the bare caption.
    /// </summary>
    private string ConstraintMaxMeterDistancePropertyCaption
    {
        get
        {
            string einheit = string.Empty;
            ConstraintKmDistanceTypeConverter converter = new ConstraintKmDistanceTypeConverter();
            if (converter.DisplayUnit == MetricUnit.Kilometer)
            {
                einheit = Optimierungswizard_Resources.InKilometer;
            }
            else if (converter.DisplayUnit == MetricUnit.Mile)
            {
                einheit = Optimierungswizard_Resources.InMiles;
            }

            if (string.IsNullOrEmpty(einheit))
            {
                return Optimierungswizard_Resources.MaxEntfernungZumStandort;
            }

            return Optimierungswizard_Resources.MaxEntfernungZumStandort + " " + einheit;
        }
    }

    /// <summary>
    /// Falls back to Meters when no provider is set.
    /// </summary>
    private DistanceResultUnits CurrentDistanceRecultUnit
    {
        get
        {
            return DistanceCalculationMethod?.ResultUnit ?? DistanceResultUnits.Meters;
        }
    }

    /// <summary>
    /// Converts only between Meters and Seconds and leaves the float.MaxValue "no limit" marker
    /// untouched. Example: 5000 m / 16.666666 ≈ 300 s (5 minutes), and 60 s × 16.666666 ≈ 1000 m.
    /// </summary>
    private void TransformMaxDistanceConstraint(
        DistanceResultUnits oldUnit,
        DistanceResultUnits newUnit)
    {
        if (oldUnit == newUnit)
        {
            return;
        }

        if (Optimierungswizard.Optionen.ConstraintMaxDistance == float.MaxValue)
        {
            return;
        }

        if (oldUnit == DistanceResultUnits.Meters && newUnit == DistanceResultUnits.Seconds)
        {
            Optimierungswizard.Optionen.ConstraintMaxDistance /= 16.666666f; // 1 Minute will mean 1000m
        }

        if (oldUnit == DistanceResultUnits.Seconds && newUnit == DistanceResultUnits.Meters)
        {
            Optimierungswizard.Optionen.ConstraintMaxDistance *= 16.666666f; // 1000m will mean 1 Minute
        }
    }

    /// <summary>
    /// Shown only for metric result units. ConstraintMaxSecondsDistance covers temporal units, so
    /// at most one of the two rows is visible.
    /// </summary>
    private bool ShowConstraintMaxMeterDistance
    {
        get
        {
            if (!ShowDistanceConstraintProps ||
                DistanceCalculationMethod == null)
            {
                return false;
            }

            return CurrentDistanceRecultUnit.IsMetric();
        }
    }

    [CategoryRes("Zusatzbedingungen", 8)]
    [LTProperty("MaxEntfernungZumStandort", Order = 31, Condition = nameof(ShowConstraintMaxMeterDistance), CallbackUserDisplayName = nameof(ConstraintMaxMeterDistancePropertyCaption))]
    [TypeConverter(typeof(ConstraintKmDistanceTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public float ConstraintMaxMeterDistance
    {
        // Shares Optionen.ConstraintMaxDistance with ConstraintMaxSecondsDistance. The same number
        // is read as meters or seconds, depending on the provider's unit.
        get
        {
            return Optimierungswizard.Optionen.ConstraintMaxDistance;
        }
        set
        {
            Optimierungswizard.Optionen.ConstraintMaxDistance = value;
        }
    }

    private bool ShowConstraintMaxSecondsDistance
    {
        get
        {
            if (!ShowDistanceConstraintProps ||
                DistanceCalculationMethod == null)
            {
                return false;
            }

            return CurrentDistanceRecultUnit.IsTemporal();
        }
    }

    [CategoryRes("Zusatzbedingungen", 8)]
    [LTPropertyRes("MaxFahrzeitVomStandort", Order = 31, Condition = nameof(ShowConstraintMaxSecondsDistance))]
    [TypeConverter(typeof(ConstraintMinutesDistanceTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public float ConstraintMaxSecondsDistance
    {
        get
        {
            return Optimierungswizard.Optionen.ConstraintMaxDistance;
        }
        set
        {
            Optimierungswizard.Optionen.ConstraintMaxDistance = value;
        }
    }
    #endregion

    #region ValueConstraint
    /// <summary>
    /// Integer condition code: 1 when data constraints are possible, otherwise 0.
    /// </summary>
    private int ShowDataConstraintProps
    {
        get
        {
            return Optimierungswizard.DataConstraintsMoeglich ? 1 : 0;
        }
    }

    [CategoryRes("Zusatzbedingungen", 8)]
    [LTPropertyRes("MaxKapazitaetDesStandortes", Order = 32, Condition = nameof(ShowDataConstraintProps))]
    [TypeConverter(typeof(ConstraintColumnTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public string ConstraintValueColumn
    {
        get
        {
            return Optimierungswizard.Optionen.Data.ConstraintColumnName;
        }
        set
        {
            // ConstraintMaxWert is read after the column is stored, so its getter sees the new
            // column. Only a stored value equal to float.MaxValue is replaced: 20000 for a
            // non-empty name, float.MaxValue for an empty one.
            Optimierungswizard.Optionen.Data.ConstraintColumnName = value;
            if (ConstraintMaxWert == float.MaxValue)
            {
                ConstraintMaxWert = string.IsNullOrEmpty(value) ? float.MaxValue : 20000.0f;
            }
        }
    }

    /// <summary>
    /// Read by ConstraintColumnTypeConverter. While multi-assignment is active, column choice is
    /// narrowed to the value column; otherwise null means no restriction.
    /// </summary>
    public string OnlyAllowedColumn
    {
        get
        {
            if (!UseMehrfachzuordnung)
            {
                return null;
            }

            return Optimierungswizard.Optionen.Data.ValueColumnName;
        }
    }

    /// <summary>
    /// Shown only when data constraints are possible and a column is chosen.
    /// </summary>
    private bool ShowConstraintMaxWertProps
    {
        get
        {
            return ShowDataConstraintProps != 0 &&
                !string.IsNullOrEmpty(ConstraintValueColumn);
        }
    }

    [CategoryRes("Zusatzbedingungen", 8)]
    [LTPropertyRes("MaxKapazitaetDesStandortesWert", Order = 33, Condition = nameof(ShowConstraintMaxWertProps))]
    [TypeConverter(typeof(ConstraintTypeConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public double ConstraintMaxWert
    {
        get
        {
            // Without a column, it reports double.MaxValue, which GetSettingsError treats as no
            // capacity limit.
            if (ConstraintValueColumn == null)
            {
                return double.MaxValue;
            }

            return Optimierungswizard.Optionen.ConstraintMaxWert;
        }
        set
        {
            Optimierungswizard.Optionen.ConstraintMaxWert = value;
        }
    }
    #endregion

    #region StandorteGenerieren
    /// <summary>
    /// Replacement for Enum Type
    /// </summary>
    [CategoryRes("Zusatzoptionen", 3)]
    [LTPropertyRes("OptimaleStandorteGenerieren", Order = 60, Condition = nameof(ShowStandorteGenerieren))]
    [TypeConverter(typeof(StandorteGenerierenOptionenConverter))]
    public StandorteGenerierenOptionen StandorteGenerieren
    {
        // Maps two stored flags to three options. DoStandortgenerierung false wins over
        // CreateNewStandortebenen.
        get
        {
            if (!Optimierungswizard.Optionen.DoStandortgenerierung)
            {
                return StandorteGenerierenOptionen.KeineGenerieren;
            }
            else if (Optimierungswizard.Optionen.CreateNewStandortebenen)
            {
                return StandorteGenerierenOptionen.NeueEbeneErzeugen;
            }
            else
            {
                return StandorteGenerierenOptionen.BestehendeErsetzen;
            }
        }
        set
        {
            // Replacing existing locations is refused when levels have several location layers. A
            // message is shown and both flags stay unchanged.
            if (value == StandorteGenerierenOptionen.BestehendeErsetzen &&
                Optimierungswizard.HasEbenenMitMehrerenStandortebenen)
            {
                MessageBox.Show(string.Format(Optimierungswizard_Resources.OptionBestehendeStandorteOptNichtMoeglich,
                    new StandorteGenerierenOptionenConverter().ConvertToString(StandorteGenerierenOptionen.BestehendeErsetzen)));
                return;
            }

            // KeineGenerieren gives (false, true), BestehendeErsetzen gives (true, false), and
            // NeueEbeneErzeugen gives (true, true).
            Optimierungswizard.Optionen.DoStandortgenerierung = value != StandorteGenerierenOptionen.KeineGenerieren;
            Optimierungswizard.Optionen.CreateNewStandortebenen = (value != StandorteGenerierenOptionen.BestehendeErsetzen);
        }
    }

    /// <summary>
    /// Hidden for the NachStandorten method, the same method for which
    /// ShowStandortgewichtungBeachten returns 1.
    /// </summary>
    private bool ShowStandorteGenerieren
    {
        get
        {
            return Optimierungswizard.Optionen.ExtendedMethod != EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten;
        }
    }
    #endregion

    [CategoryRes("Zusatzoptionen", 3)]
    [LTPropertyRes("UnterscheidbareDistriktfarbenVergeben", Order = 61)]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))] // das ist ja ein QuasiEnum
    public bool DoFarboptimierung
    {
        get
        {
            return Optimierungswizard.Optionen.DoFarboptimierung;
        }
        set
        {
            Optimierungswizard.Optionen.DoFarboptimierung = value;
        }
    }

    #region Autonaming

    /// <summary>
    /// Integer condition code: 2 when autonaming is not possible, otherwise 1.
    /// </summary>
    private int ShowAutonaming
    {
        get
        {
            if (!Optimierungswizard.AutonamingMoeglich)
            {
                return 2; // no
            }

            return 1;
        }
    }

    [CategoryRes("Zusatzoptionen", 3)]
    [LTPropertyRes("DistrikteMitStaedtenamenBezeichnen", Order = 62, Condition = nameof(ShowAutonaming))]
    [TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolDefaultTypeConverter))] // das ist ja ein QuasiEnum
    public bool Autonaming
    {
        get
        {
            return Optimierungswizard.Optionen.DoAutonaming;
        }
        set
        {
            Optimierungswizard.Optionen.DoAutonaming = value;
        }
    }

    #endregion

    /// <summary>
    /// Walks the level options in reverse key order. Any AggregationStructure level asking for
    /// fewer than Elements.Count - 1 areas returns null at once. Otherwise the last match met,
    /// meaning the earliest key with exactly Count - 1, is returned. Example: keys A, B, C walked
    /// as C (5 of 6 elements, match), B (9 of 10, match), A (7 of 8, match) yield A. If A instead
    /// asked for 3 of 8, the result is null. Non-AggregationStructure keys are skipped.
    /// </summary>
    internal AggregationStructure GetErhaltbareDistEbene()
    {
        AggregationStructure ags = null;
        foreach (var istruktur in Optimierungswizard.Optionen.EbenenOptionen.Keys.Reverse())
        {
            AggregationStructure laststruktur = istruktur as AggregationStructure;
            if (laststruktur != null)
            {
                // Alle in oberer Ebene müssen erhalten werden (ist wiederum Voraussetzung für jetzt AktuEbene)
                if (Optimierungswizard.Optionen.EbenenOptionen[istruktur].AnzahlGebiete < istruktur.Elements.Count - 1)
                {
                    return null;
                }

                if (Optimierungswizard.Optionen.EbenenOptionen[istruktur].AnzahlGebiete == istruktur.Elements.Count - 1)
                {
                    // Beginnt mit dieser Ebene
                    ags = laststruktur;
                }
            }
        }

        return ags;
    }
}

/// <summary>
/// Type converter for ConstraintColumn, accepting only string and numeric columns
/// </summary>
internal class ConstraintColumnTypeConverter : ColumnTypeConverter
{
    /// <summary>
    /// Also updates OnlyAllowedColumn from the surrogate on each call, so ShowColumn filters by the
    /// current multi-assignment state. A null context or a foreign instance yields no data source.
    /// </summary>
    protected override DataSourceBase GetDataSourceFromContext(ITypeDescriptorContext context)
    {
        if (context == null)
        {
            return null;
        }

        PropertiesSurrogates ps = context.Instance as PropertiesSurrogates;
        if (ps == null)
        {
            return null;
        }

        OnlyAllowedColumn = ps.OnlyAllowedColumn;

        return ps.Optimierungswizard.Optionen.Data.DataTable as DataSourceBase;
    }

    public string OnlyAllowedColumn
    {
        get;
        set;
    }

    /// <summary>
    /// A set OnlyAllowedColumn allows exactly that column name. Otherwise the base filter decides.
    /// </summary>
    protected override bool ShowColumn(Column c)
    {
        if (OnlyAllowedColumn != null)
        {
            return c != null && c.Name == OnlyAllowedColumn;
        }
        return base.ShowColumn(c);
    }

    /// <summary>
    /// Adds a "none" entry so that the constraint column can be cleared; choosing it leaves no
    /// capacity limit.
    /// </summary>
    protected override bool AddNoneColumn
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Puts the resource text in parentheses, marking it apart from real column names.
    /// </summary>
    protected override string GetNoneColumnCaption()
    {
        return string.Format("({0})", Optimierungswizard_Resources.MaxKapazitaetDesStandortesNone);
    }
}

/// <summary>
/// Values and display texts pair up by array position, so both arrays must stay in the same order.
/// </summary>
internal class StandorteGenerierenOptionenConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter
{
    public StandorteGenerierenOptionenConverter()
        :
        base(
                new object[] {
                    StandorteGenerierenOptionen.KeineGenerieren,
                    StandorteGenerierenOptionen.BestehendeErsetzen,
                    StandorteGenerierenOptionen.NeueEbeneErzeugen
                },
                new string[] {
                    Optimierungswizard_Resources.KeineErzeugen,
                    Optimierungswizard_Resources.VorhandeneOptimieren,
                    Optimierungswizard_Resources.NeueEbeneErstellen
                }
            )
    {
    }
}

/// <summary>
/// Uses its own text for true and a shared "no" text for false.
/// </summary>
internal class StandortgewichtungBeachtenConverter : BriveVik.Common.TypeConverter.BoolTypeConverter
{
    public StandortgewichtungBeachtenConverter()
        : base(Optimierungswizard_Resources.StandortgewichtungJa, Optimierungswizard_Resources.Nein)
    {
    }
}

/// <summary>
/// Same pattern as StandortgewichtungBeachtenConverter, with the district-weighting text for true.
/// </summary>
internal class DistriktgewichtungBeachtenConverter : BriveVik.Common.TypeConverter.BoolTypeConverter
{
    public DistriktgewichtungBeachtenConverter()
        : base(Optimierungswizard_Resources.DistriktgewichtungJa, Optimierungswizard_Resources.Nein)
    {
    }
}
}
