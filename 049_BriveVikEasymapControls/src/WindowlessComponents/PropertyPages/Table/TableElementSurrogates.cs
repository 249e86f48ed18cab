/*
 * Exposes a table element's settings to the property grid through a surrogate whose properties
 * forward to the wrapped EMTableElement, while attributes supply category, order, editors,
 * converters and visibility conditions. The constructor subscribes to the element's Changed event
 * and Dispose unsubscribes, so the surrogate must be disposed to drop that handler. When the sort
 * order switches between ascending and descending, header and sum-row positions are swapped and
 * PropertyChanged is raised. Under descending sort, those positions are also swapped on every read
 * and write. Several setters adjust related properties as well, such as column size mode and
 * header angle.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using System;
using System.ComponentModel;
using System.Linq;
using TextAngleEditor = BriveVik.Common.Controls.TypeEditors.TextAngleEditor;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Table
{
	[LTHelp("Tabellenelement")]
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class TableElementSurrogates: IWindowlessComponentSurrogate, System.ComponentModel.INotifyPropertyChanged, IDisposable
	{
        /// <summary>
        /// Set once in the constructor and used by every property, so all getters and setters act
        /// on this element directly.
        /// </summary>
        private EMTableElement m_tabElem;

		/// <summary>
		/// Runs once before the type is first used, so registration happens once however many
		/// surrogates are created.
		/// </summary>
		static TableElementSurrogates()
		{
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(TableElementSurrogates));
		}

        /// <summary>
        /// Null is rejected here, so the forwarding properties can use Tabelle unchecked; the
        /// Changed subscription keeps a reference from the element to this surrogate until Dispose
        /// removes it.
        /// </summary>
        public TableElementSurrogates(EMTableElement tabElem)
        {
            if (tabElem == null)
            {
                throw new ArgumentNullException();
            }
            this.m_tabElem = tabElem;
            m_tabElem.Changed += tabElem_Changed;
        }

        public void Dispose()
        {
            if (m_tabElem != null)
                m_tabElem.Changed -= tabElem_Changed;
        }

        public EMTableElement Tabelle
        {
            get { return m_tabElem; }
        }

        /// <summary>
        /// Upper limit enforced by the MaxRows setter: 200 is accepted, 201 throws. Because this is
        /// a public static field, changing it affects every surrogate.
        /// </summary>
        public static int WarnungMaxRows = 200;

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// Acts only on property-change notifications for SortOrder, and only while PropertyChanged
        /// has listeners; any exception is caught and reported so it does not propagate back into
        /// the element raising Changed.
        /// </summary>
        void tabElem_Changed(object sender, LTComponentChangedEventArgs e)
        {
            try
            {
                if (PropertyChanged != null && e.Category == ChangeCategory.PropertyChanged)
                {
                    var args = e as LTComponentPropertyChangedEventArgs;
                    if (args != null && args.PropertyName == "SortOrder")
                    {
                        OnSortOrderChanged((SortOrder)args.OldValue, (SortOrder)args.NewValue);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        /// <summary>
        /// Reached only after tabElem_Changed has checked PropertyChanged for null, which the
        /// direct invocations below rely on. Each position is read through its getter and the
        /// opposite end is written back through its setter. Because TransformSumRowMode is applied
        /// both ways, the stored value flips between FirstRow and LastRow whatever sort order the
        /// element reports, while No stays unchanged. Changes between any other sort orders leave
        /// both positions untouched.
        /// </summary>
        void OnSortOrderChanged(SortOrder oldSortOrder, SortOrder newSortOrder)
        {
            if ((oldSortOrder == SortOrder.Ascending && newSortOrder == SortOrder.Descending) ||
                (oldSortOrder == SortOrder.Descending && newSortOrder == SortOrder.Ascending))
            {
                // first and last row must be interchanged
                if (ShowHeader == TableElement.SumRowModes.FirstRow)
                {
                    ShowHeader = TableElement.SumRowModes.LastRow;
                }
                else if (ShowHeader == TableElement.SumRowModes.LastRow)
                {
                    ShowHeader = TableElement.SumRowModes.FirstRow;
                }
                // Raised even when the position was No and nothing changed.
                PropertyChanged(this, new PropertyChangedEventArgs("ShowHeader"));

                if (SumRowMode == TableElement.SumRowModes.FirstRow)
                {
                    SumRowMode = TableElement.SumRowModes.LastRow;
                }
                else if (SumRowMode == TableElement.SumRowModes.LastRow)
                {
                    SumRowMode = TableElement.SumRowModes.FirstRow;
                }
                PropertyChanged(this, new PropertyChangedEventArgs("SumRowMode"));
            }
        }


		#region Eigenschaft: Zeilen/Spalten

        [CategoryZeilenUndSpalten]
        [LTPropertyRes("MaxZeilen", Order = 10)]
        public int MaxRows
        {
            get { return Tabelle.MaxRows; }
            // Values above WarnungMaxRows throw with a message naming the limit and are not
            // stored; no lower bound is checked here.
            set
            {
                if (value > TableElementSurrogates.WarnungMaxRows)
                    throw new ArgumentOutOfRangeException(
                        nameof(value), string.Format(PropertyPages_Resources.WarnungMaxRows, WarnungMaxRows));

                Tabelle.MaxRows = value;
            }
        }

        [CategoryZeilenUndSpalten]
        [LTPropertyRes("MaxRowIndicator", Order = 11)]
        public string MaxRowIndicator
        {
            get { return Tabelle.MaxRowIndicator; }
            set { Tabelle.MaxRowIndicator = value; }
        }

        [CategoryZeilenUndSpalten]
        [LTPropertyRes("BerechnungSpaltenbreiten", Order = 12)]
        [TypeConverter(typeof(ColumnSizeModeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ColumnSizeModes ColumnSizeMode
        {
            get { return Tabelle.ColumnSizeMode; }
            // The hint is queued only on a change into Benutzerdefiniert from another mode, not
            // when the same mode is set again. Going through Deferrer keeps the dialog out of the
            // setter, and the value is stored regardless.
            set
            {
                if (Tabelle.ColumnSizeMode != ColumnSizeModes.Benutzerdefiniert &&
                    value == ColumnSizeModes.Benutzerdefiniert)
                {
                    Deferrer.EnqueueDeferredAction(new Action(ShowBenutzerdefiniertHint));
                }

                Tabelle.ColumnSizeMode = value;
            }
        }

        /// <summary>
        /// Reads the registry flag with true as the fallback and returns early when it is false;
        /// afterwards the box's ShowAgainValue is written back, so the don't-show-again choice
        /// decides later calls.
        /// </summary>
        void ShowBenutzerdefiniertHint()
        {
            bool bDoShow =
                Common.Registry.Registry.Default.ReadValue("Settings", "ShowColumnSizeModeUserDefinedHinweis", true);

            if (!bDoShow)
                return;

            var messageBox = CustomMessageBox.CreateMessageBox(PropertyPages_Resources.BenutzerdefiniertHint_Text,
                                                               PropertyPages_Resources.BenutzerdefiniertHint_Header);
            messageBox.DisplayDontShowAgain = true;
            System.Windows.Forms.DialogResult result = messageBox.ShowDialog((Tabelle.Control as System.Windows.Forms.IWin32Window));

            // Hinweis zukünftig nicht mehr anzeigen?
            Common.Registry.Registry.Default.WriteValue("Settings", "ShowColumnSizeModeUserDefinedHinweis",
                                                 messageBox.ShowAgainValue);
        }

        public WindowlessComponent GetWindowlessComponent()
        {
            return m_tabElem;
        }

        /// <summary>
        /// Named by string in the Condition of MaxCharsForColumnSizeCalculation, so the character
        /// limit is offered only when widths are not Benutzerdefiniert; the string and this
        /// property name must stay in step.
        /// </summary>
        bool ShowMaxCharsForColumnSizeCalculation
        {
            get { return ColumnSizeMode != ColumnSizeModes.Benutzerdefiniert; }
        }

        [CategoryZeilenUndSpalten]
        [LTPropertyRes("MaxCharsForColumnSizeCalculation", Order = 13,
            Condition = "ShowMaxCharsForColumnSizeCalculation")]
        public int MaxCharsForColumnSizeCalculation
        {
            get { return Tabelle.MaxCharsForColumnSizeCalculation; }
            set { Tabelle.MaxCharsForColumnSizeCalculation = value; }
        }


		[CategoryZeilenUndSpalten]
        [LTPropertyRes("Transponieren", Order = 14)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
		public bool Transponieren
		{
            get { return this.Tabelle.Transponieren; }
            // Turning transposition on resets HeaderAngle to 0, and ShowHeaderAngle then hides it;
            // RefreshProperties.All makes the grid re-read all properties after the change.
            // Turning it off leaves the angle as it is.
            set
            {
                this.Tabelle.Transponieren = value;
                if (Tabelle.Transponieren)
                {
                    HeaderAngle = 0;
                }
            }
        }
        #endregion

        #region Eigenschaften: Tabellenkopf

        [CategoryTabellenkopf]
        [LTPropertyRes("Anzeige", Order = 11)]
        [TypeConverter(typeof(SumRowModesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public TableElement.SumRowModes ShowHeader
        {
            get { return TransformSumRowMode(Tabelle.ShowHeader); }
            // The value is stored through TransformSumRowMode. When the stored mode ends up No,
            // Autofit and Autofit_Header become Autofit_NoHeader and Fixed becomes Fixed_NoHeader,
            // while other modes stay. These assignments go through the ColumnSizeMode setter, so
            // its hint check runs too.
            set
            {
                Tabelle.ShowHeader = TransformSumRowMode(value);
                if (Tabelle.ShowHeader == TableElement.SumRowModes.No)
                {
                    switch (ColumnSizeMode)
                    {
                        case ColumnSizeModes.Autofit:
                        case ColumnSizeModes.Autofit_Header:
                            ColumnSizeMode = ColumnSizeModes.Autofit_NoHeader;
                            break;

                        case ColumnSizeModes.Fixed:
                            ColumnSizeMode = ColumnSizeModes.Fixed_NoHeader;
                            break;
                    }
                }
            }
        }

        [CategoryTabellenkopf]
        [LTPropertyRes("Fuellung", Order = 12)]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public BriveVik.Drawing.Brush ColumnHeaderBrush
        {
            get { return Tabelle.ColumnHeaderBrush; }
            set { Tabelle.ColumnHeaderBrush = value; }
        }

        /// <summary>
        /// Condition for HeaderAngle, which is hidden while the table is transposed.
        /// </summary>
        bool ShowHeaderAngle => !Transponieren;

		[CategoryTabellenkopf]
        [LTPropertyRes("TextOrientierung", Order = 13, Condition = "ShowHeaderAngle")]
        [TypeConverter(typeof(TextAngleEnumConverter))]
        [Editor(typeof(TextAngleEditor), typeof(LTTypeEditor))]
		public float HeaderAngle
		{
            get { return Tabelle.HeaderAngle; }
            set { Tabelle.HeaderAngle = value; }
        }
        #endregion

        #region Eigenschaften: Zellenbereich

        [CategoryDatenbereich]
        [LTPropertyRes("Fuellmodus", Order = 1)]
        [Editor(typeof(CellColorSchemesConverterEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(CellColorSchemesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public CellColorSchemes CellColorScheme
        {
            get { return Tabelle.CellColorScheme; }
            set { Tabelle.CellColorScheme = value; }
        }
       
        [CategoryDatenbereich]
        [LTPropertyRes("Fuellung", Order = 2)]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public BriveVik.Drawing.Brush CellBrush
        {
            get { return Tabelle.CellBrush; }
            set { Tabelle.CellBrush = value; }
        }

        /// <summary>
        /// Condition for CellBrush2: the second fill is offered only for the Columnwise scheme, and
        /// CellColorScheme refreshes the grid so a change shows or hides it.
        /// </summary>
        bool ShowCellBrush2
        {
            get { return (CellColorScheme == CellColorSchemes.Columnwise); }
        }

        [CategoryDatenbereich]
        [LTPropertyRes("Fuellung_Zweitfarbe", Order = 3, Condition = "ShowCellBrush2")]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public BriveVik.Drawing.Brush CellBrush2
        {
            get { return Tabelle.CellBrush2; }
            set { Tabelle.CellBrush2 = value; }
        }

        #endregion

        #region Eigenschaften: Summenzeile

        [CategorySummenzeile]
        [LTPropertyRes("Anzeige", Order = 80)]
        [TypeConverter(typeof(SumRowModesConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public TableElement.SumRowModes SumRowMode
        {
            // Uses the same sort-dependent swap as ShowHeader on both get and set.
            get { return TransformSumRowMode(Tabelle.SumRowMode); }
            set { Tabelle.SumRowMode = TransformSumRowMode(value); }
        }

        /// <summary>
        /// Condition for SumRowBrush and SumDescription, which are hidden while no sum row is
        /// shown.
        /// </summary>
        bool ShowSummenzeileProps
        {
            get { return (SumRowMode != TableElement.SumRowModes.No);}
        }

        [CategorySummenzeile]
        [LTPropertyRes("Fuellung", Order = 81, Condition = "ShowSummenzeileProps")]
        [Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public BriveVik.Drawing.Brush SumRowBrush
        {
            get { return Tabelle.SumRowBrush; }
            set { Tabelle.SumRowBrush = value; }
        }

        [CategorySummenzeile]
        [LTPropertyRes("Beschriftung", Order = 82, Condition = "ShowSummenzeileProps")]
        public string SumDescription
        {
            get { return Tabelle.SumDescription; }
            set { Tabelle.SumDescription = value; }
        }

        /// <summary>
        /// Swaps FirstRow and LastRow only while the element sorts Descending, so FirstRow becomes
        /// LastRow; No passes unchanged, as does every value under any other sort order. The
        /// mapping is its own inverse, so getters and setters can both apply it, and a value
        /// written then read comes back as written.
        /// </summary>
        private TableElement.SumRowModes TransformSumRowMode(TableElement.SumRowModes sumRowMode)
        {
            if (this.m_tabElem.SortOrder != SortOrder.Descending)
            {
                return sumRowMode;
            }
            // sorted descending, first and last row must be interchanged
            if (sumRowMode == TableElement.SumRowModes.FirstRow)
            {
                return TableElement.SumRowModes.LastRow;
            }
            if (sumRowMode == TableElement.SumRowModes.LastRow)
            {
                return TableElement.SumRowModes.FirstRow;
            }
            return sumRowMode;
        }
        #endregion

        #region Eigenschaften: Zellraender

        [CategoryZellraender]
        [LTPropertyRes("Farbe", Order = 11)]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public virtual BriveVik.Drawing.Color InnerLineColor
        {
            // Without an inner border pen, the getter gives Color.Empty and the setter does
            // nothing.
            get
            {
                if (Tabelle != null && Tabelle.InnerBorders != null)
                    return Tabelle.InnerBorders.Color;
                return BriveVik.Drawing.Color.Empty;
            }
            set
            {
                // A new pen is built with the current width and assigned as a whole, instead of
                // changing the existing pen.
                if (Tabelle != null && Tabelle.InnerBorders != null)
                    Tabelle.InnerBorders = new BriveVik.Drawing.Pen(value, Tabelle.InnerBorders.Width);
            }
        }

        [CategoryZellraender]
        [LTPropertyRes("Breite", Order = 12)]
        [TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie))]
        [Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
        public virtual float InnerLineWidth
        {
            // The width is stored in layout coordinates and shown in points; LayoutMetricHelper
            // converts in each direction relative to this table.
            get
            {
                if (Tabelle != null && Tabelle.InnerBorders != null)
                    return BriveVik.WindowlessComponents.LayoutMetricHelper.GetCoordsDistanceInPoints(
                        Tabelle.InnerBorders.Width, Tabelle);
                return 0;
            }
            set
            {
                // Negative widths throw before anything else, and zero is accepted; without an
                // existing pen the value is dropped.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (Tabelle != null && Tabelle.InnerBorders != null)
                {
                    var pen = new BriveVik.Drawing.Pen(Tabelle.InnerBorders.Color,
                                                           BriveVik.WindowlessComponents.LayoutMetricHelper.
                                                               GetPointDistanceInCoords(value, Tabelle));
                    pen.Alignment = BriveVik.Drawing.Drawing2D.PenAlignment.Center;
                    Tabelle.InnerBorders = pen;
                }
            }
        }

        [CategoryZellraender]
        [LTPropertyRes("AngezeigteRaender", Order = 13)]
        [Editor(typeof(CellFrameStylesEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(CellFrameStylesConverter))]
        public CellFrameStyles CellFrameStyle
        {
            get { return Tabelle.CellFrameStyle; }
            set { Tabelle.CellFrameStyle = value; }
		}
		#endregion

		/// <summary>
		/// Display texts pair with values by position, so No, FirstRow and LastRow take the three
		/// SumRowMode resources in that order; ShowHeader and SumRowMode both use this converter.
		/// </summary>
		public class SumRowModesConverter : KlartextTypeConverter
		{
			public SumRowModesConverter()
				: base(
					new object[] { TableElement.SumRowModes.No, TableElement.SumRowModes.FirstRow, TableElement.SumRowModes.LastRow },
					new string[] { PropertyPages_Resources.SumRowMode_No, PropertyPages_Resources.SumRowMode_FirstRow, PropertyPages_Resources.SumRowMode_LastRow })
			{
			}
		}
	}
}
