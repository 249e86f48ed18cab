/*
 * Property-grid surrogates for legend and table components, each exposing selected settings of one
 * wrapped component as flat, attributed properties whose getters and setters read and write that
 * component directly, so a surrogate holds no values of its own. Every surrogate's static
 * constructor registers its type with LtPropertySpecTypeDescriptionProvider, and attributes such
 * as LTPropertyRes then give each property a resource key, an order and, where set, a Condition
 * naming another member of the same surrogate. The legend's sample-value mode is one enum value
 * split into three edited properties, each getting or recombining its part through a converter.
 * MinMaxValueConverter shows double.MaxValue as empty text. The general table surrogate swaps the
 * data source while keeping an automatic header and the old filter where it can, and queues a
 * message when the filter must be dropped.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Table;

using BriveVik.Data.Common.Winforms.TypeEditors;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using BriveVik.Common.Graphics.TypeEditors;
using Orientation = BriveVik.Drawing.Orientation;
#pragma warning disable 436
#pragma warning disable 1591

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    using DataSourceEditor = BriveVik.Data.Common.Winforms.TypeEditors.DataSourceEditor;
    
    /// <summary>
    /// Anzeige der Eigenschaften von <see cref="BaseDiagramSizeLegendComponent"/>
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateDiagramSize : BaseLegendSurrogate
    {
        #region background infrastructure
        /// <summary>
        /// The static constructor runs once, before the first instance or static member is used, so
        /// the type is registered with the description provider before the grid asks for its
        /// properties.
        /// </summary>
        static LegendSurrogateDiagramSize()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof (LegendSurrogateDiagramSize));
        }

        /// <summary>
        /// The same object handed to the base constructor, kept here with its specific type so
        /// every property below can forward to it without casts.
        /// </summary>
        protected BaseDiagramSizeLegendComponent m_legende;

        /// <summary>
        /// Initialisiert eine neue Instanz von <see cref="LegendSurrogateDiagramSize"/> auf Basis der übergebenen Legende.
        /// </summary>
        /// <param name="legende">Zugrunde liegende Legende.</param>
        public LegendSurrogateDiagramSize(BaseDiagramSizeLegendComponent legende)
            : base(legende)
        {
            m_legende = legende;
        }
        #endregion

        #region control and legend settings
        [LegendInhalt.CategoryDarstellung]
        [LTPropertyRes("NullLinieBeschriften", Order = 11)]
        [TypeConverter(typeof (BoolDefaultTypeConverter))]
        public bool NullLabel
        {
            get { return m_legende.ShowBeschriftungNull; }
            set { m_legende.ShowBeschriftungNull = value; }
        }

        [LegendInhalt.CategoryDarstellung]
        [LTPropertyRes("EinheitAngeben", Order = 16)]
        public string LabelSuffix
        {
            get { return m_legende.LabelSuffix; }
            set { m_legende.LabelSuffix = value; }
        }

        /// <summary>
        /// Carries no grid attributes; the Condition members below read it to decide between the
        /// automatic and the manual sample-value rows.
        /// </summary>
        public LegendSampleValueModes LegendSampleValueMode
        {
            get { return m_legende.LegendSampleValueMode; }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid query every property again after a change, so the
        /// rows that depend on manual versus automatic mode can switch at once.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Auswahl", Order = 12)]
        [TypeConverter(typeof(LegendSampleValueModesAutoManualConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool LegendSampleValueMode_AutoManual
        {
            get { return LegendSampleValueModesAutoManualConverter.GetValue(m_legende.LegendSampleValueMode); }
            // The setter passes the current combined mode along with the new flag, so the
            // converter can change only the auto/manual part and keep the calculation and
            // smoothing parts.
            set { m_legende.LegendSampleValueMode = LegendSampleValueModesAutoManualConverter.CalcValue(m_legende.LegendSampleValueMode, value); }
        }

        /// <summary>
        /// Condition for the calculation and smoothing rows: true only while the mode is not
        /// manual, the exact opposite of ShowSymbolSampleValues.
        /// </summary>
        private bool ShowLegendSampleValueModeCalcModes
        {
            get { return !LegendSampleValueMode.IsManual(); }
        }

        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Berechnung", Order = 13, Condition = nameof(ShowLegendSampleValueModeCalcModes))]
        [TypeConverter(typeof(LegendSampleValueModesAuswahlConverter))]
        public LegendSampleValueModes LegendSampleValueMode_Berechnung
        {
            get { return LegendSampleValueModesAuswahlConverter.GetValue(m_legende.LegendSampleValueMode); }
            // Like the auto/manual setter, this rebuilds the full mode from the current value, so
            // choosing a calculation leaves the other parts of the mode as they were.
            set { m_legende.LegendSampleValueMode = LegendSampleValueModesAuswahlConverter.CalcValue(m_legende.LegendSampleValueMode, value); }
        }

        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Glaetten", Order = 14, Condition = nameof(ShowLegendSampleValueModeCalcModes))]
        [TypeConverter(typeof(LegendSampleValueModesGlaettenConverter))]
        public bool LegendSampleValueMode_Glaetten
        {
            get { return LegendSampleValueModesGlaettenConverter.GetValue(m_legende.LegendSampleValueMode); }
            // Only the smoothing part of the mode is replaced; the rest of the current value is
            // carried over by the converter.
            set { m_legende.LegendSampleValueMode = LegendSampleValueModesGlaettenConverter.CalcValue(m_legende.LegendSampleValueMode, value); }
        }

        /// <summary>
        /// Condition for the three manual sample values; because it negates
        /// ShowLegendSampleValueModeCalcModes, the rows ordered 13 and 14 here and above never meet
        /// the same condition together.
        /// </summary>
        private bool ShowSymbolSampleValues => LegendSampleValueMode.IsManual();

        /// <summary>
        /// MinMaxValueConverter shows a stored double.MaxValue as an empty cell, and clearing the
        /// cell stores double.MaxValue again.
        /// </summary>
        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Wert1", Condition = nameof(ShowSymbolSampleValues), Order = 13)]
        [TypeConverter(typeof(MinMaxValueConverter))]
        public double MinSymbolVal
        {
            get { return m_legende.MinVal; }
            set { m_legende.MinVal = value; }
        }

        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Wert2", Condition = nameof(ShowSymbolSampleValues), Order = 14)]
        [TypeConverter(typeof(MinMaxValueConverter))]
        public double AvgSymbolVal
        {
            get { return m_legende.MidVal; }
            set { m_legende.MidVal = value; }
        }

        [LegendInhalt.CategoryBeispielwerte]
        [LTPropertyRes("Wert3", Condition = nameof(ShowSymbolSampleValues), Order = 15)]
        [TypeConverter(typeof(MinMaxValueConverter))]

        public double MaxSymbolVal
        {
            get { return m_legende.MaxVal; }
            set { m_legende.MaxVal = value; }
        }

        /// <summary>
        /// Yields 0 while the legend has a DefaultBrush and 1 while DefaultBrush is null;
        /// NeutralBrush names it as its Condition.
        /// </summary>
        public int ShowNeutralBrush => (m_legende.DefaultBrush != null) ? 0 : 1;

        [LTPropertyRes("Fuellung", Condition = nameof(ShowNeutralBrush))]
        [LegendInhalt.CategorySymboldarstellung]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush NeutralBrush
        {
            get { return m_legende.NeutralBrush; }
            set { m_legende.NeutralBrush = value; }
        }
        #endregion

    }

	///<summary> Converter for sample values; an empty text stands for <see cref="double.MaxValue"/> </summary>
	internal class MinMaxValueConverter : DoubleConverter
	{
		/// <summary>
		/// Converts the given value object in the previously defined data type.
		/// </summary>
		/// <param name="context">A formatter context. </param>
		/// <param name="culture">The <see cref="CultureInfo"/> to convert. </param>
		/// <param name="value">The <c>Object</c> to convert. </param>
		/// <returns>The converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Null or empty text becomes double.MaxValue; any other input is parsed by
			// DoubleConverter with the given culture, for example "12.5" under an invariant
			// culture gives 12.5.
			return object.Equals(value, string.Empty) || value == null ? double.MaxValue : base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts the given value object in the given <see cref="Type"/>.
		/// </summary>
		/// <param name="context">A formatter context. </param>
		/// <param name="culture">The <see cref="CultureInfo"/> to convert. </param>
		/// <param name="value">The <c>Object</c> to convert. </param>
		/// <param name="destinationType">The <c>Type</c> to convert the <paramref name="value"/> parameter to</param>
		/// <returns>The converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Only the string conversion of double.MaxValue is special, giving an empty string, so
			// double.MaxValue → "" → double.MaxValue round-trips through ConvertFrom; all other
			// values and target types go to DoubleConverter.
			return destinationType == typeof(string) && (double)value == double.MaxValue ? string.Empty : base.ConvertTo(context, culture, value, destinationType);
		}
	}

    ///<summary> Common properties for <see cref="BaseHistogrammComponent"/> </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class LegendSurrogateHistogramm : BaseLegendSurrogate
    {
        #region background infrastructure
        static LegendSurrogateHistogramm()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof (LegendSurrogateHistogramm));
        }

        /// <summary>
        /// Typed reference to the wrapped histogram, also passed to the base constructor; all
        /// properties below forward to it.
        /// </summary>
        protected BaseHistogrammComponent m_legende;
        ///<summary>Initialisiert eine neue Instanz von <see cref="LegendSurrogateHistogramm"/> auf Basis der übergebenen Legende. </summary>
	    ///<param name="legende">Zugrunde liegende Legende.</param>
        public LegendSurrogateHistogramm(BaseHistogrammComponent legende)
            : base(legende)
        {
            m_legende = legende;
        }
        #endregion

        #region control and legend settings
        [LegendInhalt.CategoryHistogrammBalken]
        [LTPropertyRes("Orientierung", Order = 1)]
        [TypeConverter(typeof(OrientationTypeTypeConverter))]
        public Orientation Orientation
        {
            get {return m_legende.Orientation;}
            set
            {
                m_legende.Orientation = value;
            }
        }

        [LegendInhalt.CategoryHistogrammBalken]
        [LTPropertyRes("Balkenabstand", Order = 2)]
        [TypeConverter(typeof (BoolDefaultTypeConverter))]
        public bool BarPadding
        {
            get { return m_legende.BarPadding; }
            set { m_legende.BarPadding = value; }
        }
        
        /// <summary>
        /// The labelling interval is an unsigned value, so the grid can only hold zero or positive
        /// numbers for it.
        /// </summary>
        [LegendInhalt.CategoryBeschriftung]
        [LTPropertyRes("Beschriftungsintervall")]
        public uint Intervall
        {
            get { return m_legende.Intervall; }
            set { m_legende.Intervall = value; }
        }

        [LegendInhalt.CategoryFilterZeilen]
        [LTPropertyRes("AnzeigeNichtKlassifizierte")]
        [TypeConverter(typeof(ShowRestklasseModesConverter))]
        public ShowRestklasseModes ShowRestklasse
        {
            get { return m_legende.ShowRestklasse; }
            set { m_legende.ShowRestklasse = value; }
        }
        #endregion
    }

    ///<summary>Surrogat für <see cref="BostonGridLegend"/></summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateBostonGrid
    {
        #region background infrastructure
        /// <summary>
        /// Unlike the other legend surrogates this class has no base class, so only the members
        /// declared here are offered.
        /// </summary>
        static LegendSurrogateBostonGrid()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateBostonGrid));
        }

        /// <summary>
        /// Wrapped legend; each property below reads and writes it directly.
        /// </summary>
        protected BostonGridLegend m_legende;

        public LegendSurrogateBostonGrid(BostonGridLegend legende)
        {
            m_legende = legende;
        }
        #endregion

        #region appearance etc.
        /// <summary>
        /// Named as Condition together with ShowNonemptyOnly; Diskret is fixed to true.
        /// </summary>
        [LegendInhalt.CategoryBeschriftung]
        [LTPropertyRes("AnzahlDerGebiete", Condition = nameof(Diskret), Order = 10)]
        [TypeConverter(typeof(MultilineTextConverter))]
        [Editor(typeof(MultilineTextEditor), typeof(LTTypeEditor))]
        public string BelegungLabel
        {
            get { return m_legende.BelegungLabel; }
            set { m_legende.BelegungLabel = value; }
        }

        [LegendInhalt.CategoryBeschriftung]
        [LTPropertyRes("Klassenbezeichnung", Order = 11)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShowBezeichnung
        {
            get { return m_legende.ShowBezeichnung; }
            set { m_legende.ShowBezeichnung = value; }
        }

        [LegendInhalt.CategoryBeschriftung]
        [LTPropertyRes("Klassengrenzen", Order = 12)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShowKlassengrenzen
        {
            get { return m_legende.ShowKlassengrenzen; }
            set { m_legende.ShowKlassengrenzen = value; }
        }

        [LegendInhalt.CategoryBeschriftung]
        [LTPropertyRes("NurBesetzteKlassen", Condition = nameof(Diskret), Order = 13)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShowNonemptyOnly
        {
            get { return m_legende.ShowNonemptyOnly; }
            set { m_legende.ShowNonemptyOnly = value; }
        }

        /// <summary>
        /// Always true, so every row whose Condition names Diskret meets that condition.
        /// </summary>
        public bool Diskret => true;
        #endregion
    }

    /// <summary>
    /// Anzeige der <see cref="TableElement"/>
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class TableElementSurrogateAllgemein : GenericSurrogate
    {
        #region background infrastructure
        static TableElementSurrogateAllgemein()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof (TableElementSurrogateAllgemein));
        }

        public TableElementSurrogateAllgemein(WindowlessComponent tabelle) : base(tabelle) { }

        /// <summary>
        /// Null when the wrapped component is not an EMTableElement; SourceTableProp and
        /// SourceTable check for that before using it.
        /// </summary>
        public EMTableElement Tabelle => m_wc as EMTableElement;
        #endregion

        public override bool ShowLockChilds => false;

        /// <summary>
        /// Casts the wrapped component to TableElement directly and hands out its available data
        /// sources as the list named by LTComponentEnumerator on SourceTable.
        /// </summary>
        public IEnumerable SourceTableEnumerator => ((TableElement)m_wc).AvailableDataSourcesEnumerator;

        /// <summary>
        /// Condition for the Tabelle row: offered only when the wrapped component is an
        /// EMTableElement.
        /// </summary>
        private bool SourceTableProp => Tabelle != null;

		[Generic.CategoryBezug]
		[LTPropertyRes("Tabelle", Order = 23, Condition = nameof(SourceTableProp))]
		[LTComponentEnumerator(nameof(SourceTableEnumerator))]
		[TypeConverter(typeof(DataSourceConverter))]
		[Editor(typeof(DataSourceEditor), typeof(LTTypeEditor))]
        public object SourceTable
        {
            // Reads OriginalDataSource, or null when the component is not an EMTableElement.
            get { return Tabelle != null ? Tabelle.OriginalDataSource : null; }
            set
            {
                // Both sides are typed object, so this compares references; assigning the same
                // source again returns before header, caption and filter are touched.
                if (value == SourceTable)
                    return;

                if (Tabelle != null)
                {
                    // Old source, header match and filter are captured before the assignment,
                    // because afterwards SourceTable already returns the new source.
                    ILTComponent origDataSource = SourceTable as ILTComponent;
                    // True when the header still equals the old source's caption, for example
                    // header "Population" with old caption "Population"; a header typed in by the
                    // user differs and stays as it is.
                    bool wasEqualHeader = origDataSource != null && object.Equals(((global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid)Tabelle).Header, origDataSource.Caption);
                    string oldFilter = Tabelle.FilterExpression;

                    Tabelle.OriginalDataSource = value;

					// The header follows the new source only if it had matched the old caption and
					// the new value is an ILTComponent.
					if (value is ILTComponent && wasEqualHeader)
                        Tabelle.SetAutoHeader();

                    // Unlike the header, the caption is recalculated on every change of source.
                    Tabelle.SetAutoCaption();

                    // Puts the filter that applied to the old source back onto the new one, with a
                    // fallback when that assignment throws.
                    CheckFilter(oldFilter);

                }
            }
        }

        /// <summary>
        /// Runs later through Deferrer rather than inside the property setter.
        /// </summary>
        private void ShowFilterMessage()
        {
            MessageBox.Show(PropertyPages_Resources.HinweisKannFilterNichtVerwenden,
                            PropertyPages_Resources.HinweisKannFilterNichtVerwendenTitel,
                            MessageBoxButtons.OK);
        }

        /// <summary>
        /// Any exception from setting the filter counts as "filter does not fit the new source".
        /// </summary>
        private void CheckFilter(string oldFilter)
        {
            try
            {
                Tabelle.FilterExpression = oldFilter;
            }
            catch (Exception)
            {
                // A filter starting with "Visible", such as "Visible AND Pop > 100", is reduced to
                // the plain "Visible" filter; any other failing filter is removed by setting null.
                if ((oldFilter.StartsWith("Visible"))) // fall back to the plain Visible filter
                    Tabelle.FilterExpression = "Visible";
                else
                    Tabelle.FilterExpression = null;

                // The message is queued at normal priority instead of opening a message box while
                // the setter is still running.
                Deferrer.EnqueueDeferredAction(new Action(ShowFilterMessage), Deferrer.Priority.Normal);
            }
        }
    }

    ///<summary>Surrogat für die Einstellungen für Tabellen</summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    class TableElementSurrogateEinstellungen : LegendSurrogateEinstellungen
    {
        #region background infrastructure
        static TableElementSurrogateEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TableElementSurrogateEinstellungen));
        }

        /// <summary>
        /// Kept in addition to the base class's reference so Tabelle can test the grid's concrete
        /// type.
        /// </summary>
        private global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid m_hg;

        /// <summary>
        /// Null when the wrapped grid is not an EMTableElement.
        /// </summary>
        public EMTableElement Tabelle => m_hg as EMTableElement;
        #endregion

        public TableElementSurrogateEinstellungen(global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid legende) : base(legende) { m_hg = legende; }
     }


    /// <summary>
    /// Category attributes for the table pages; each passes a resource caption and a fixed number
    /// to SurrogateCategoryAttribute and adds nothing else.
    /// </summary>
    class CategoryZeilenUndSpalten : SurrogateCategoryAttribute
    {
        public CategoryZeilenUndSpalten()
            : base(PropertyPages_Resources.ZeilenUndSpalten, 8)
        {}
    }

    class CategoryTabellenkopf : SurrogateCategoryAttribute
    {
        public CategoryTabellenkopf()
            : base(PropertyPages_Resources.Tabellenkopf, 6)
        {}
    }

    class CategoryDatenbereich : SurrogateCategoryAttribute
    {
        public CategoryDatenbereich()
            : base(PropertyPages_Resources.Datenbereich, 5)
        {}
    }

    class CategorySummenzeile : SurrogateCategoryAttribute
    {
        public CategorySummenzeile()
            : base(PropertyPages_Resources.Summenzeile, 4)
        {}
    }

    class CategoryZellraender : SurrogateCategoryAttribute
    {
        public CategoryZellraender()
            : base(PropertyPages_Resources.Zellraender, 2)
        {}
    }
}
