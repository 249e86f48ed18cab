/*
 * Exposes the sizing, threshold and statistics settings of a one-dimensional chart to a property
 * grid, forwarding most properties to the wrapped chart and raising PropertyChanged after each
 * change. RecalcSums scans a data source once, stores statistics over the row sums and picks three
 * representative rows: the largest, the smallest and the median chart size. The MinSize, AvgSize,
 * MaxSize and UserDefinedSize properties read and write sizes through those rows. All four size
 * setters rescale the single shared Chart.ReferenceSize, so changing one of them moves all of
 * them. Until RecalcSums has run on non-empty data, the size properties read 0 and ignore writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common;
using BriveVik.Common.TypeConverter;
using System.Globalization;

using BriveVik.Common.Conversion;
using BriveVik.Common.ComponentModel;
using BriveVik.Data;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Charts.EditorHelper
{
    /// <summary>
    /// Ersatzklasse zum Anzeigen bestimmter Eigenschaften am Chart im PropertyGrid
    /// </summary>
    [DefaultResourceClass(typeof(Charts))]
    public class SizingPropertiesSurrogate : IPropertyFormatter,  IAutoUpdateChartSettingsArgs, IDisposable
    {
        /// <summary>
        /// Smallest, largest, mean and total of the per-row sums found by RecalcSums; all four are
        /// 0 until it runs on non-empty data.
        /// </summary>
        private double m_dMaxSum = 0;
        private double m_dAvgSum = 0;
        private double m_dMinSum = 0;
        private double m_dSumSum = 0;
        /// <summary>
        /// Value rows of the largest, smallest and median chart found by RecalcSums. Each stays
        /// null when no such row exists, and the matching size property then reads 0 and ignores
        /// writes.
        /// </summary>
        private Nullable<double>[] m_dMaxSizeValues = null;
        private Nullable<double>[] m_dMinSizeValues = null;
        private Nullable<double>[] m_dAvgSizeValues = null;
        /// <summary>
        /// True once UserDefinedValue has been set by hand to a different value; while it is true,
        /// RecalcSums no longer replaces the reference value with a power of ten.
        /// </summary>
        private bool m_bVorgabewertManuell = false;

        /// <summary>
        /// Starts empty. SpecChartSizingModelTypeConverter offers only the models in this list, so
        /// callers fill it through AllowedSizingModels before the grid first lists the choices.
        /// </summary>
        private List<ChartSizingModel> m_allowedModels = new List<ChartSizingModel>();
        private bool m_bAllowUserChangeSizingModel = true;
        /// <summary>
        /// Data value that the user-defined chart stands for; it starts at 100 and accepts only
        /// positive values.
        /// </summary>
        private double m_vorgabewert = 100.0;
        private bool m_bAllowUserSizeValueCalculation = true;
        /// <summary>
        /// When true, changing the sizing model, the scaling operation or the size input mode
        /// reapplies the previous size, and so does RecalcSums, so the charts keep their size.
        /// </summary>
        private bool m_bMaintainAvgVal = true;
        private UserDefinedValuePair m_userDefinedValuePair;

        /// <summary>
        /// Returns the stored array itself rather than a copy, so callers must not modify it.
        /// </summary>
        public Nullable<double>[] GetAvgSizeValues()
        {
            return m_dAvgSizeValues;
        }

        public Nullable<double>[] GetMaxSizeValues()
        {
            return m_dMaxSizeValues;
        }

        /// <summary>
        /// Runs once before the first instance is created or any static member is used, so the
        /// descriptor provider is registered before the grid reflects over the type.
        /// </summary>
        static SizingPropertiesSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(SizingPropertiesSurrogate));
        }

        /// <summary>
        /// The value pair keeps a reference back to this instance, so its sub-properties read and
        /// write this surrogate's own fields.
        /// </summary>
        public SizingPropertiesSurrogate(BaseOneDimChart chart)
        {
            Chart = chart;
            m_userDefinedValuePair = new UserDefinedValuePair(this);
        }

        /// <summary>
        /// After disposal Chart is null, so any property that forwards to the chart throws
        /// NullReferenceException; only FormatProperty checks for a null chart.
        /// </summary>
        public void Dispose()
        {
            PropertyChanged = null;
            Chart = null;
        }


        public BaseOneDimChart Chart { get; private set; }

        public bool SingleChartMode { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string s)
        {
            if (PropertyChanged != null)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(s);
                PropertyChanged(this, args);
            }
        }

        #region Statistik

        private bool ShowStatistik { get { return !SingleChartMode; } }

        /// <summary>
        /// Mittlere Summe
        /// </summary>
        [CategoryRes("Statistik", 3)]
        [LTPropertyRes("MittlSumme", Order = 20, Condition = "ShowStatistik")]
        [TypeConverter(typeof(FormattingConverter))]
        public double MittlereSumme { get { return m_dAvgSum; } }

        /// <summary>
        /// Gesamtsumme
        /// </summary>
        [CategoryRes("Statistik", 3)]
        [LTPropertyRes("Gesamtsumme", Order = 21, Condition = "ShowStatistik")]
        [TypeConverter(typeof(FormattingConverter))]
        public double GesamtSumme { get { return m_dSumSum; } }

        #endregion

        #region Proportionalität


        #region Wertskalierung

        /// <summary>
        /// Property-grid condition for ValueScalingOp; the chart itself decides it.
        /// </summary>
        public bool ShowValueScalingOp { get { return Chart.AllowUserChangeValueScalingOp(); } }
        /// <summary>
        /// Operation zur Datentransformation
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTPropertyRes("Proportionalitaet", Condition = "ShowValueScalingOp", Order = 1)]
        [TypeConverter(typeof(ValueScalingOpsTypeConverter))]
        [Editor(typeof(ValueScalingOpsEditor), typeof(LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public ValueScalingOps ValueScalingOp
        {
            get
            {
                return Chart.ValueScalingOp;
            }
            set
            {
                // Captures the median chart's size before the change, because the new scaling
                // operation alters what GetChartSize returns for the same values.
                float fAvgSize = AvgSize;

                Chart.ValueScalingOp = value;

                // Writing the captured size back rescales ReferenceSize so the median chart keeps
                // its size. A size of 0 means there is no median row, and nothing is restored.
                if (m_bMaintainAvgVal)
                {
                    if (fAvgSize != 0)
                        AvgSize = fAvgSize;
                }

                RaisePropertyChanged("ValueScalingOp");
            }
        }
        #endregion

        #region Modelle zur Proportionalität
        /// <summary>
        /// Returns the live list, so adding or removing models here changes what the sizing model
        /// drop-down offers.
        /// </summary>
        public List<ChartSizingModel> AllowedSizingModels { get { return m_allowedModels; } }

        public bool AllowUserChangeSizingModel
        {
            get 
            {
                return m_bAllowUserChangeSizingModel; 
            }
            set 
            {
                m_bAllowUserChangeSizingModel = value; 
            }
        }

        /// <summary>
        /// Die Einstellung zur Proportionalität
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTPropertyRes("Proportionalitaet", Condition = "AllowUserChangeSizingModel", Order = 1)]
        [TypeConverter(typeof(SpecChartSizingModelTypeConverter))]
        [Editor(typeof(ChartSizingModelEditor), typeof(LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public ChartSizingModel SizingModel
        {
            get
            {
                return Chart.SizingModel;
            }
            set
            {
                // Same pattern as ValueScalingOp: the median chart's size is taken before the
                // model changes and written back afterwards.
                float fAvgSize = AvgSize;

                Chart.SizingModel = value;

                if (m_bMaintainAvgVal)
                {
                    if (fAvgSize != 0)
                    {
                        AvgSize = fAvgSize;
                    }
                }

                RaisePropertyChanged("SizingModel");
            }
        }

        #region Größe Berechnung

        /// <summary>
        /// Hides the size calculation choice when all charts share one uniform size.
        /// </summary>
        private bool ShowSizeValueCalculation { get { return AllowUserSizeValueCalculation && SizingModel != ChartSizingModel.Unproportional; } }

        /// <summary>
        /// Eigenschaft für die die anzunehmende Datenvariablenspalte beim Sizing
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTPropertyRes("Groessenberechnung", Condition = "ShowSizeValueCalculation", Order = 2)]
        [TypeConverter(typeof(ChartSizeDataInputModesTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ChartSizeDataInputModes SizeValueCalculation
        {
            get
            {
                return Chart.ChartSizeDataInputMode;
            }
            set
            {
                // Same capture and restore of the median size as in SizingModel.
                float fAvgSize = AvgSize;

                Chart.ChartSizeDataInputMode = value;

                if (m_bMaintainAvgVal)
                {
                    if (fAvgSize != 0)
                        AvgSize = fAvgSize;
                }

                RaisePropertyChanged("SizeValueCalculation");
            }            
        }

        /// <summary>
        /// The column choice is shown only for several charts, only when a column provider is
        /// attached and only when the last value of each row is taken as the size value.
        /// </summary>
        private bool ShowSizeColumnName { get { return !SingleChartMode && SizeColumnNameProperty != null && SizeValueCalculation == ChartSizeDataInputModes.LastValueIsSizeValue; } }

        internal ISizeColumnNameProperty SizeColumnNameProperty { get; set; }

        /// <summary>
        /// Eigenschaft für die anzunehmende Datenvariablenspalte beim Sizing
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTPropertyRes("SpalteFuerGroessenberechnung", Condition = "ShowSizeColumnName", Order = 3)]
        [TypeConverter(typeof(SizeValueDataColumnConverter))]
        public string SizeValueDataColumn
        {
            get
            {
                // Null when no column provider is attached.
                return SizeColumnNameProperty?.SizeValueDataColumn;
            }
            set
            {
                if (SizeColumnNameProperty != null)
                {
                    // Setting the same name, or setting any name without a provider, raises no
                    // PropertyChanged.
                    if (SizeColumnNameProperty.SizeValueDataColumn != value)
                    {
                        SizeColumnNameProperty.SizeValueDataColumn = value;
                        RaisePropertyChanged("SizeValueDataColumn");
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Mittlere Größe

        /// <summary>
        /// Property-grid condition for AvgSize; the returned number selects how the field is
        /// offered.
        /// </summary>
        public int AllowEditAvgSize
        {
            get
            {
                // diagramm ist unproportional oder kein Diagramm -> keine Änderung möglich 
                if (Chart.SizingModel == ChartSizingModel.Unproportional || SingleChartMode)
                    return 0;

                // länge gesetzt -> änderung möglich (Ziehen und Eingabefeld sichtbar)
                if (m_dAvgSizeValues != null)
                    return 1;

                // diagramm fest (mit Chart.ReferenceSize)
                return 2;
            }
        }

        /// <summary>
        /// Scales the shared Chart.ReferenceSize by the requested size divided by the current size
        /// of the chart drawn for values. Example: the row currently draws at 2.0 and 3.0 is
        /// requested, so the factor is 1.5 and ReferenceSize grows by half. Null values, a
        /// non-positive size or a current size of 0 leave the chart unchanged.
        /// </summary>
        private void SetSizeForValues(double?[] values, double size)
        {
            if (values == null || size <= 0)
                return;

            // noch einmal sicherstellenm, das vorgabewert OK ist
            if (m_dMaxSum > 0)
                Chart.ReferenceValue = Chart.ScaleValue(m_dMaxSum);

            // aktuelle Größe des Chart holen
            float fChartSize = Chart.GetChartSize(values);
            // Guards the division below against a chart that currently has no size.
            if (fChartSize == 0)
                return;

            // Größenfactor
            double factor = (size) / (double)fChartSize;

            // factor auf Referenzgröße multiplizieren 
            Chart.ReferenceSize *= factor;

            // tatsächliche Größe des Charts holen (stimmt nur in groben Zügen, da Vorgabewert ist maximum und nicht der entsprechende breitenwert)
            // es Daten kämen, die größer sind, als der Vorgabewert, dann würde die Proprtionalität zusammenbrechen). In der Regel bekommt man aber 
            // einem Chart, dessen Größe ungefähr der Vorgabe entspricht

            // nur zur Übersicht: Das wäre die reale Größe
            float fSize = Chart.GetChartSize(values);
        }

        /// <summary>
        /// Rechnet mit ReferenceSize (der groesse die der VorgabeWert auf dem Chart hat).
        /// referenceSize hesteht aus Breite eines Chart UND die Proportionalitätsfaktoren (z.B. AreaProp.Factor)
        /// GetChartSize rechnet genau anders herum
        /// 
        /// Mittelgroßer Chart Größe * Faktor = Breite mittelgroßer Chart
        /// </summary>
        private float GetSizeForValues(double?[] values)
        {
            // Returns 0 when no representative row exists; the setters and RecalcSums treat 0 as
            // "no size known".
            if (values != null)
                return Chart.GetChartSize(values);
            return 0;
        }

        /// <summary>
        /// Kleinstes diagramm (in Unproportionalen darstellungen "Einheitliche Diagrammgröße")
        /// </summary>
        public int AllowEditMinSize
        {
            // Unlike the average and largest sizes, the smallest size stays offered in
            // single-chart mode and for unproportional charts, where MinSizePropertyCaption
            // renames it.
            get
            {
                // länge gesetzt -> änderung möglich
                if (m_dMinSizeValues != null)
                    return 1;

                // diagramm fest
                return 2;
            }
        }

        /// <summary>
        /// Picks the resource caption in a fixed order: single-chart mode takes precedence over the
        /// unproportional model, which takes precedence over the default caption.
        /// </summary>
        private string MinSizePropertyCaption
        {
            get
            {
                if (SingleChartMode)
                    return Charts.Groesse;
                if (Chart.SizingModel == ChartSizingModel.Unproportional)
                    return Charts.EinheitlicheGroesse;

                return Charts.KleinstesDiagramm;
            }
        }
        /// <summary>
        /// Einstellung der Größe des kleinsten Diagramms 
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTProperty("Callback***KleinstesDiagramm", Order = 10, Condition = "AllowEditMinSize", CallbackUserDisplayName = "MinSizePropertyCaption")]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public float MinSize
        {
            get
            {
                return GetSizeForValues(m_dMinSizeValues);
            }
            set
            {
                // Rescales through the smallest row. Because ReferenceSize is shared, this also
                // changes AvgSize and MaxSize, and the resulting largest size is then stored in
                // InvariantMaxSize.
                SetSizeForValues(m_dMinSizeValues, Convert.ToDouble(value));

                Chart.InvariantMaxSize = MaxSize;

                RaisePropertyChanged("MinSize");
            }
        }

        /// <summary>
        /// Einstellung der Größe des mittelgroßen Diagramms 
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTPropertyRes("MittleresDiagramm", Order = 11, Condition = "AllowEditAvgSize")]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public float AvgSize
        {
            get
            {
                return GetSizeForValues(m_dAvgSizeValues);
            }
            set
            {
                // Rescales through the median row. The other setters and RecalcSums write this
                // property to keep the median chart's size.
                SetSizeForValues(m_dAvgSizeValues, Convert.ToDouble(value));

                Chart.InvariantMaxSize = MaxSize;

                RaisePropertyChanged("AvgSize");
            }
        }

        #endregion


        #region Größtes Diagramm

        public int AllowEditMaxSize
        {
            get
            {
                // diagramm ist unproportional oder kein Diagramm -> keine Änderung möglich 
                if (Chart.SizingModel == ChartSizingModel.Unproportional || SingleChartMode)
                    return 0;

                // länge gesetzt -> änderung mögilich
                if (m_dMaxSizeValues != null)
                    return 1;

                // diagramm fest
                return 2;
            }
        }

        /// <summary>
        /// Einstellung der Größe des größten Diagramms 
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTPropertyRes("GroesstesDiagramm", Order = 12, Condition = "AllowEditMaxSize")]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public float MaxSize
        {
            get
            {
                return GetSizeForValues(m_dMaxSizeValues);
            }
            set
            {
                SetSizeForValues(m_dMaxSizeValues, Convert.ToDouble(value));

                // MaxSize is read back after rescaling, so InvariantMaxSize holds the size
                // actually reached rather than the requested number.
                Chart.InvariantMaxSize = MaxSize;

                RaisePropertyChanged("MaxSize");
            }
        }
        #endregion

        #region Benutzerdefinierter Wert 

        /// <summary>
        /// Hides the user-defined pair for unproportional charts and whenever a scaling operation
        /// other than Default is active.
        /// </summary>
        private int ShowPropFactor
        {
            get
            {
                // einheitliche Größe -> keine Änderung möglich
                if (Chart.SizingModel == ChartSizingModel.Unproportional)
                    return 0;

                // Skalierung ist aktiv -> keine Änderung möglich
                if (Chart.ValueScalingOp != ValueScalingOps.Default)
                    return 0;

                // länge gesetzt -> änderung möglich
                if (m_dMaxSizeValues != null)
                    return 1;

                // diagramm fest
                return 2;
            }
        }

        /// <summary>
        /// Benutzerdefinierte Caption der GroesseBenDef Property
        /// </summary> 
        

        private string PropFactorPropertyCaption
        {
            get
            {
                // The unit stays empty for the unproportional model, which gives a caption without
                // a unit.
                string s = string.Empty;
                switch (Chart.SizingModel)
                {
                    case ChartSizingModel.WidthProportional: s = Charts.Cm; break;
                    case ChartSizingModel.AreaProportional: s = Charts.CmQuad; break;
                    case ChartSizingModel.VolumeProportional: s = Charts.CmKubik; break;
                }
                return string.Format("1,00 {0} {1}", s, Charts.Entspricht);
            }
        }

        public bool IsUserDefinedValueEdited
        {
            get { return m_bVorgabewertManuell; }
        }

        public double UserDefinedValue
        {
            get { return m_vorgabewert; }
            set
            {
                // Non-positive values are ignored. The manual flag follows whether the value
                // changed, so re-entering the current value clears the flag again.
                if (value > 0)
                {
                    m_bVorgabewertManuell = m_vorgabewert != value;

                    m_vorgabewert = value;
                    RaisePropertyChanged("UserDefinedValue");
                }
            }
        }

        /// <summary>
        /// Builds a row as long as the largest row, with UserDefinedValue in the first slot and
        /// null elsewhere. With a three-entry largest row and the value 100, this gives {100, null,
        /// null}. Returns null when there is no largest row.
        /// </summary>
        private double?[] GetVorgabeValues()
        {
            if (m_dMaxSizeValues == null || m_dMaxSizeValues.Length == 0)
            {
                return null;
            }
            else
            {
                double?[] values = new double?[m_dMaxSizeValues.Length];
                values[0] = UserDefinedValue;
                return values;
            }
        }

        /// <summary>
        /// Size of a chart drawn for UserDefinedValue alone; setting it rescales ReferenceSize in
        /// the same way as the other size setters.
        /// </summary>
        public double UserDefinedSize
        {
            get
            {
                float fSize = GetSizeForValues(GetVorgabeValues());

                return fSize;
            }

            set
            {
                SetSizeForValues(GetVorgabeValues(), Convert.ToDouble(value));
                RaisePropertyChanged("UserDefinedSize");
                Chart.InvariantMaxSize = MaxSize;
            }
        }

        /// <summary>
        /// Shown as one expandable grid entry whose two sub-properties forward to UserDefinedValue
        /// and UserDefinedSize.
        /// </summary>
        [CategoryRes("Groessenproportion", 10)]
        [LTPropertyRes("VorgegebenesDiagramm", Order = 20, Condition = "ShowPropFactor")]
        [TypeConverter(typeof(UserDefinedValuePairExpandableConverter))]
        public UserDefinedValuePair _UserDefinedValuePair
        {
            get { return m_userDefinedValuePair; }
        }

        public bool AllowUserSizeValueCalculation
        {
            get { return m_bAllowUserSizeValueCalculation; }
            set { m_bAllowUserSizeValueCalculation = value; }
        }

        [DefaultResourceClass(typeof(Charts))]
        [TypeConverter(typeof(UserDefinedValuePairExpandableConverter))]
        public class UserDefinedValuePair
        {
            private SizingPropertiesSurrogate m_sps;

            static UserDefinedValuePair()
            {
                LtPropertySpecTypeDescriptionProvider.Register(typeof(UserDefinedValuePair));
            }

            public UserDefinedValuePair(SizingPropertiesSurrogate sps)
            {
                m_sps = sps;
            }
            [CategoryRes("Groessenvorgabe", 9)]
            [LTPropertyRes("Wert", Order = 1)]
            [RefreshProperties(RefreshProperties.All)]
            [NotifyParentProperty(true)]
            public double UserDefinedValue
            {
                get { return m_sps.UserDefinedValue; }
                set { m_sps.UserDefinedValue = value; }
            }

            [CategoryRes("Groessenvorgabe", 9)]
            [LTPropertyRes("Groesse", Order = 2)]
            [TypeConverter(typeof(SizeFloatConverterCm))]
            [NotifyParentProperty(true)]
            public double UserDefinedSize
            {
                get { return m_sps.UserDefinedSize; }
                set { m_sps.UserDefinedSize = value; }
            }
        }


        public class UserDefinedValuePairExpandableConverter : ExpandableObjectConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string);
            }

            /// <summary>
            /// Only string output is supported. Other targets throw NotImplementedException, and
            /// values that are not a pair fall back to the base conversion.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType != typeof(string))
                {
                    throw new NotImplementedException();
                }
                UserDefinedValuePair v = value as UserDefinedValuePair;
                if (v == null)
                    return base.ConvertTo(context, culture, value, destinationType);

                // The size text uses the same centimetre converter as the size properties, so both
                // read alike.
                SizeFloatConverterCm converter = new SizeFloatConverterCm();
                return string.Format(Charts.FuerDatenwert, v.UserDefinedValue, converter.ConvertToString(v.UserDefinedSize));
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Damit man den String nicht verändern kann:
                return false;
            }
        }
        #endregion

        #endregion

        #region Datenänderungsverhalten
        /// <summary>
        /// Das Datenveränderungsverhalten
        /// </summary>
        [CategoryRes("Datenaenderungen", 7)]
        [LTPropertyRes("DynamischeGroessenanpassung", Order = 10)]
        [TypeConverter(typeof(DataChangeSizingModeTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public DataChangeSizingModes DataChangeSizingMode
        {
            get
            {
                return Chart.DataChangeSizingMode;
            }
            set
            {
                Chart.DataChangeSizingMode = value;
                RaisePropertyChanged("DataChangeSizingMode");
            }            
        }
        #endregion

        #region Schwelle

        private bool ShowThresholdProperties {  get { return !SingleChartMode; } }
        /// <summary>
        /// Wird die Schwelle in Diagrammgröße benötigt
        /// </summary>
        public bool ShowThresholdSize { get { return ShowThresholdProperties && Chart.ThresholdMode == ThresholdMode.ThresholdSize; } }


        /// <summary>
        /// Nominelle Diagrammgrößenschwelle für die Unterdrückung kleiner Diagramme
        /// </summary>
        [CategoryRes("Schwelle", 6)]
        [LTPropertyRes("MinimaleDiagrammgroesse", Order = 11, Condition = "ShowThresholdSize")]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public double ThresholdSize
        {
            // ThresholdSize and ThresholdValue share Chart.Threshold, and ThresholdMode decides
            // which of the two the grid shows.
            get { return Chart.Threshold; }
            set
            {
                Chart.Threshold = value;
                RaisePropertyChanged("ThresholdSize");
            }
        }

        /// <summary>
        /// Wird der Schwelle in Wert benötigt
        /// </summary>
        public bool ShowThresholdValue { get { return ShowThresholdProperties && Chart.ThresholdMode == ThresholdMode.ThresholdValue; } }

        /// <summary>
        /// Kleiner oder gleich (Datenwert)
        /// </summary>
        [CategoryRes("Schwelle", 6)]
        [LTPropertyRes("MinimalerWert", Order = 11, Condition = "ShowThresholdValue")]
        public double ThresholdValue
        {
            get { return Chart.Threshold; }
            set
            {
                Chart.Threshold = value;
                RaisePropertyChanged("ThresholdValue");
            }
        }


        /// <summary>
        /// Das Schwellverhalten
        /// </summary>
        [CategoryRes("Schwelle", 6)]
        [LTPropertyRes("Art", Order = 10, Condition = "ShowThresholdProperties")]
        [TypeConverter(typeof(ThresholdModeTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ThresholdMode ThresholdMode
        {
            get
            {
                return Chart.ThresholdMode;
            }
            set
            {
                Chart.ThresholdMode = value;
                RaisePropertyChanged("ThresholdMode");
            }
        }

        #endregion

        public bool MaintainAvgVal
        {
            get { return m_bMaintainAvgVal; }
            set { m_bMaintainAvgVal = value; }
        }


        /// <summary>
        /// Orders (chart size, row) pairs by ascending chart size for the median pick in
        /// RecalcSums.
        /// </summary>
        private int _cmp(Tuple<double, Nullable<double>[]> a, Tuple<double, Nullable<double>[]> b)
        {
            return a.Item1.CompareTo(b.Item1);
        }

        /// <summary>
        /// Recomputes the statistics and representative rows from table, reading the named columns
        /// of each row. A null table, no columns or an empty table clears everything and returns
        /// without touching the chart.
        /// </summary>
        public void RecalcSums(IDataSource table, string[] dataColumnNames)
        {
            // Stammdatentabelle ist null -> reset
            if (table == null || dataColumnNames == null || dataColumnNames.Length == 0 || table.Count == 0)
            {
                m_dMinSum = m_dMaxSum = m_dAvgSum = m_dSumSum = 0;
                m_dMinSizeValues = m_dMinSizeValues = m_dMaxSizeValues = m_dAvgSizeValues = null;
                return;
            }

            // Taken before the old rows are dropped: this is the size of the chart that the
            // data-change mode keeps, so it can be restored for the new data. A value of 0 means
            // no size is known yet, and the default is used instead.
            float avgSize = DataChangeSizingMode == DataChangeSizingModes.KeepAverageSize ? AvgSize : MaxSize;
            if (avgSize == 0)
                avgSize = AssemblyGlobalProperties.DefaultAverageSize;

            // Start values that the first row's sum replaces; the table is not empty, so the loop
            // runs at least once.
            m_dMinSum = double.MaxValue;
            m_dMaxSum = double.MinValue;
            m_dSumSum = 0;
            m_dMaxSizeValues = null;
            m_dMinSizeValues = null;
            float minchartSize = float.MaxValue;
            float maxchartSize = float.MinValue;

            // Column names that are null or missing from the table map to -1 and are skipped in
            // every row. Value arrays therefore hold one entry per found column and can be shorter
            // than dataColumnNames.
            int[] colIndices = new int[dataColumnNames.Length];
            for (int i = 0; i < dataColumnNames.Length; i++)
            {
                if (dataColumnNames[i] != null && table.Columns.Contains(dataColumnNames[i]))
                    colIndices[i] = table.Columns[dataColumnNames[i]].Ordinal();
                else
                    colIndices[i] = -1;
            }

            // Liste der zugeordneten chartSizes
            List<Nullable<double>> values = new List<double?>();
            List<Tuple<double, Nullable<double>[]>> lstChartSizes = new List<Tuple<double, Nullable<double>[]>>();

            // temporäre Variable
            double maxValue = double.MinValue;
            for (int row = 0; row < table.Count; row++)
            {
                object curRow = table[row];
                values.Clear();

                for (int i = 0; i < colIndices.Length; i++)
                {
                    double value = 0;
                    if (colIndices[i] != -1)
                    {
                        object v = table.Columns[colIndices[i]].PropertyDescriptor.GetValue(curRow);
                        // A value that cannot be read as a finite double is kept as null, so later
                        // entries keep their positions. Only convertible values count towards
                        // maxValue.
                        if (!LTConvert.TryToFiniteDouble(v, out value))
                        {
                            values.Add(null);
                        }
                        else
                        {
                            values.Add(value);
                            maxValue = Math.Max(maxValue, value);
                        }
                    }
                }

                Nullable<double>[] vl = values.ToArray();

                float chartSize = Chart.GetChartSize(vl);
                // The strict comparison keeps the first row on ties. Because maxchartSize starts
                // at float.MinValue, the first row is always taken, even when its size is 0.
                if (chartSize > maxchartSize)
                {
                    maxchartSize = chartSize;
                    m_dMaxSizeValues = vl;
                }
                // Rows drawing at size 0 never become the smallest chart, so m_dMinSizeValues
                // stays null when every row has size 0.
                if (chartSize > 0 && chartSize < minchartSize)
                {
                    minchartSize = chartSize;
                    m_dMinSizeValues = vl;
                }

                // Only rows with a positive size take part in the median.
                if (chartSize > 0)
                    lstChartSizes.Add(new Tuple<double, Nullable<double>[]>(chartSize, vl));

                double sum = BaseOneDimChart.GetSumme(values.ToArray());
                m_dMinSum = Math.Min(sum, m_dMinSum);
                m_dMaxSum = Math.Max(sum, m_dMaxSum);
                m_dSumSum += sum;

                // sample werte
                if (row == (int)table.Count / 2)
                {
                    // The middle row by position (row 3 of 7, row 2 of 4) supplies the chart's
                    // sample values, converted with the ConvertNullValuesTo0 mode.
                    Chart.SampleValues = BriveVik.Charts.Internal.DoubleArrayConverter.ToDoubleArray(values.ToArray(), BriveVik.Charts.Internal.DoubleArrayConverter.ConversionModes.ConvertNullValuesTo0);
                }
            }

            // Mean over all rows, including rows with no readable value.
            m_dAvgSum = m_dSumSum / (int)table.Count;

            lstChartSizes.Sort(_cmp);

            // Count / 2 takes the middle entry: of 5 sizes it takes index 2, and of 4 sizes it
            // takes the upper of the two middle ones, also index 2.
            int index = lstChartSizes.Count / 2;
            if (lstChartSizes.Count == 0)
            {
                m_dAvgSizeValues = null;
            }
            else
            {
                m_dAvgSizeValues = lstChartSizes[index].Item2;
            }


            // Restores the size captured before the scan, on the new median row or the new largest
            // row depending on the data-change mode.
            if (m_bMaintainAvgVal)
            {
                if (DataChangeSizingMode == DataChangeSizingModes.KeepAverageSize)
                    AvgSize = avgSize;
                else
                    MaxSize = avgSize;
            }

            // When no value was readable, maxValue stays at double.MinValue; 0 has no logarithm.
            // Both cases skip the automatic reference value.
            if (maxValue != double.MinValue && maxValue != 0)
            {
                if (!m_bVorgabewertManuell)
                {
                    // Rounds down to a power of ten: 3456 gives log10 3.54, floor 3, value 1000;
                    // 0.07 gives floor -2, value 0.01. A negative maximum yields NaN, which the
                    // setter rejects.
                    UserDefinedValue = Math.Pow(10, Math.Floor(Math.Log10(maxValue)));

                    // The setter marks the value as manual when it changed; this resets the flag
                    // so an automatic value can still be replaced on the next scan.
                    m_bVorgabewertManuell = false;
                }
            }
        }

        /// <summary>
        /// Formats the current value of the named property of this object, not the value passed in,
        /// when that value is a double and the chart has a format setting. Any failure, such as an
        /// unknown property name, falls back to value.ToString(), so value must not be null.
        /// </summary>
        public string FormatProperty(string property, object value)
        {
            if (Chart != null)
            {
                if (Chart.FormatSetting != null)
                {
                    try
                    {
                        object valueCurProperty = GetType().GetProperty(property).GetValue(this, null);

                        if (valueCurProperty.GetType() == typeof(Double))
                        {
                            double dValueCurProperty = (double)valueCurProperty;
                            return dValueCurProperty.ToString(Chart.FormatSetting.FormatString);
                        }
                    }
                    catch
                    {

                    }
                }
            }
            return value.ToString();
        }
    }

    /// <summary>
    /// Pairs each sizing model with the display text at the same position.
    /// </summary>
    public class ChartSizingModelTypeConverter : KlartextTypeConverter
    {
        public ChartSizingModelTypeConverter()
            : base(new object[] { ChartSizingModel.Unproportional, ChartSizingModel.WidthProportional, ChartSizingModel.AreaProportional, ChartSizingModel.VolumeProportional },
                new string[] { Charts.ChartSizingModel_Fixed, Charts.ChartSizingModel_Linear, Charts.ChartSizingModel_Quadratisch, Charts.Kubisch })
        { }
    }
    /// <summary>
    /// Narrows the inherited choices to the surrogate's allowed models.
    /// </summary>
    class SpecChartSizingModelTypeConverter : ChartSizingModelTypeConverter
    {
        bool m_bReduced = false;
        protected void CheckValues(SizingPropertiesSurrogate sps)
        {
            // Filters only once per converter instance; later calls keep the reduced arrays, even
            // for another surrogate.
            if (m_bReduced)
                return;

            List<string> displayNames = new List<string>();
            ArrayList values = new ArrayList();
            for (int i = 0; i < m_Values.Length; i++)
            {
                ChartSizingModel model = (ChartSizingModel) (m_Values[i]);
                // A null list keeps every model, and an empty list removes them all. Kept entries
                // stay paired with their descriptions by index.
                if (sps.AllowedSizingModels == null || sps.AllowedSizingModels.Contains(model))
                {
                    displayNames.Add(m_Descriptions[i]);
                    values.Add(m_Values[i]);
                }
            }
            m_Descriptions = displayNames.ToArray();
            m_Values = values.ToArray();
            m_bReduced = true;
        }

        protected void CheckFill(ITypeDescriptorContext context)
        {
            // With no context, or with an instance of another type, the full list is returned.
            if (context == null)
                return;

            SizingPropertiesSurrogate sps = context.Instance as SizingPropertiesSurrogate;
            if (sps != null)
            {
                CheckValues(sps);
            }
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            CheckFill(context);

            return base.GetStandardValues(context);
        }
    }

    /// <summary>
    /// Cancelable event data carrying the current value and the new value of a flag.
    /// </summary>
    public class UseShadingPropertyChangeArgs : CancelEventArgs
    {

        public UseShadingPropertyChangeArgs(bool currentValue, bool newValue)
        {
            CurrentValue = currentValue;
            NewValue = newValue;
        }

        public bool CurrentValue { get; private set; }
        public bool NewValue { get; private set; }
    }
}
