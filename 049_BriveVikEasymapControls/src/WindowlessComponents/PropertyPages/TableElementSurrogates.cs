/*
 * Exposes the settings of an EMTableElement to a property grid through a surrogate whose public
 * properties forward to the wrapped table, grouped by category attributes and ordered by their
 * Order values. Private bool properties named in Condition attributes decide which entries are
 * shown. Setters marked RefreshProperties.All make the grid re-read its entries, so those
 * conditions follow the new value. Some setters keep related settings consistent: transposing
 * resets the header angle, hiding the header drops header-based column sizing, and switching to
 * user-defined column sizes queues a hint dialog for idle time.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Table;
using TextAngleEditor = BriveVik.Common.Controls.TypeEditors.TextAngleEditor;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages {
	//! TableElementSurrogates
	[LTHelp("Tabellenelement")]
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	internal class TableElementSurrogates : IWindowlessComponentSurrogate {
		/// <summary>
		/// Runs once before the first instance or static member is used, registering this type with
		/// LtPropertySpecTypeDescriptionProvider.
		/// </summary>
		static TableElementSurrogates() {
			LtPropertySpecTypeDescriptionProvider.Register(typeof(TableElementSurrogates));
		}
		private EMTableElement m_tabElem;
		public TableElementSurrogates(EMTableElement tabElem) {
			this.m_tabElem = tabElem;
		}
		public EMTableElement Tabelle {
			get {
				return m_tabElem;
			}
		}

		private const int WarnungMaxRowsDefault = 200;
		/// <summary>
		/// Public and mutable, starting at 200. The MaxRows setter checks against the current value
		/// and also quotes it in its error message.
		/// </summary>
		public static int WarnungMaxRows = WarnungMaxRowsDefault;

		[CategoryZeilenUndSpalten]
		[LTPropertyRes("MaxZeilen", Order = 10)]
		public int MaxRows {
			get {
				return Tabelle.MaxRows;
			}
			set {
				// A value above the limit throws before it reaches the table, so the table keeps
				// its old value. With the default limit, 200 is accepted and 201 is rejected.
				// Lower bounds are not checked here.
				if (value > WarnungMaxRows) {
					throw new ArgumentOutOfRangeException(
						nameof(value), String.Format(
							PropertyPages_Resources.WarnungMaxRows, WarnungMaxRows));
				}
				Tabelle.MaxRows = value;
			}
		}

		[CategoryZeilenUndSpalten]
		[LTPropertyRes("MaxRowIndicator", Order = 11)]
		public string MaxRowIndicator {
			get {
				return Tabelle.MaxRowIndicator;
			}
			set {
				Tabelle.MaxRowIndicator = value;
			}
		}

		[CategoryZeilenUndSpalten]
		[LTPropertyRes("BerechnungSpaltenbreiten", Order = 12)]
		[TypeConverter(typeof(ColumnSizeModeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public ColumnSizeModes ColumnSizeMode {
			get {
				return Tabelle.ColumnSizeMode;
			}
			set {
				// The hint is queued only when the mode changes into UserDefined, not when
				// UserDefined is set again. It runs later at idle priority, and the new value is
				// applied right away either way.
				if (Tabelle.ColumnSizeMode != ColumnSizeModes.UserDefined && value == ColumnSizeModes.UserDefined) {
					BriveVik.Common.Deferrer.EnqueueDeferredAction(ShowBenutzerdefiniertHint, BriveVik.Common.Deferrer.Priority.Idle);
				}
				Tabelle.ColumnSizeMode = value;
			}
		}

		private void ShowBenutzerdefiniertHint() {
			// The setting defaults to true, so the hint keeps appearing until it is turned off.
			// Returning early skips both the dialog and the registry write.
			if (!BriveVik.Common.Registry.Registry.Default.ReadValue("Settings", "ShowColumnSizeModeUserDefinedHinweis", /*standard*/true)) {
				return;
			}
			CustomMessageBox mb = CustomMessageBox.CreateMessageBox(PropertyPages_Resources.BenutzerdefiniertHint_Text, PropertyPages_Resources.BenutzerdefiniertHint_Header, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1, null, System.Windows.Forms.HelpNavigator.Topic, null);
			mb.DisplayDontShowAgain = true;
			// If the table's Control is not an IWin32Window, the cast yields null and the dialog
			// opens without that owner.
			mb.ShowDialog(Tabelle.Control as System.Windows.Forms.IWin32Window);
			// The dialog's don't-show-again choice is written back after every display and
			// controls whether later calls show the hint.
			BriveVik.Common.Registry.Registry.Default.WriteValue("Settings", "ShowColumnSizeModeUserDefinedHinweis", mb.ShowAgainValue);
		}

		public WindowlessComponent GetWindowlessComponent() {
			return m_tabElem;
		}

		/// <summary>
		/// Condition for MaxCharsForColumnSizeCalculation. The entry is shown for every mode except
		/// UserDefined, and it appears or disappears at once because ColumnSizeMode refreshes the
		/// grid.
		/// </summary>
		private /*property*/ bool ShowMaxCharsForColumnSizeCalculation {
			get {
				return ColumnSizeMode != ColumnSizeModes.UserDefined;
			}
		}

		[CategoryZeilenUndSpalten]
		[LTPropertyRes("MaxCharsForColumnSizeCalculation", Order = 13, Condition = "ShowMaxCharsForColumnSizeCalculation")]
		public int MaxCharsForColumnSizeCalculation {
			get {
				return Tabelle.MaxCharsForColumnSizeCalculation;
			}
			set {
				Tabelle.MaxCharsForColumnSizeCalculation = value;
			}
		}

		[CategoryZeilenUndSpalten]
		[LTPropertyRes("Transponieren", Order = 14)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool Transponieren {
			get {
				return Tabelle.Transponieren;
			}
			set {
				Tabelle.Transponieren = value;

				// A transposed table hides HeaderAngle through ShowHeaderAngle, so the angle is
				// reset to 0 instead of staying at a value the user can no longer see or edit.
				if (Tabelle.Transponieren) {
					HeaderAngle = 0;
				}
			}
		}

		[CategoryTabellenkopf]
		[LTPropertyRes("Anzeige", Order = 11)]
		[TypeConverter(typeof(SumRowModesConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public TableElement.SumRowModes ShowHeader {
			get {
				return Tabelle.ShowHeader;
			}
			set {
				Tabelle.ShowHeader = value;

				// Once the header is hidden, header-based sizing modes are mapped to their plain
				// counterparts: MaximumAndHeaders and UserDefinedAndHeaders become MaximumOnly,
				// and Headers becomes ContentOnly. The change goes through the ColumnSizeMode
				// property, but its target is never UserDefined, so no hint is queued.
				if (Tabelle.ShowHeader == TableElement.SumRowModes.None) {
					switch (ColumnSizeMode) {
						case ColumnSizeModes.MaximumAndHeaders:
						case ColumnSizeModes.UserDefinedAndHeaders:
							ColumnSizeMode = ColumnSizeModes.MaximumOnly;
							break;
						case ColumnSizeModes.Headers:
							ColumnSizeMode = ColumnSizeModes.ContentOnly;
							break;
						case ColumnSizeModes.MaximumOnly:
						case ColumnSizeModes.ContentOnly:
						default:
							break;
					}
				}
			}
		}

		[CategoryTabellenkopf]
		[LTPropertyRes("Fuellung", Order = 12)]
		[TypeConverter(typeof(BrushRGBTypeConverter)), Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		public Brush ColumnHeaderBrush {
			get {
				return Tabelle.ColumnHeaderBrush;
			}
			set {
				Tabelle.ColumnHeaderBrush = value;
			}
		}

		private /*property*/ bool ShowHeaderAngle {
			get {
				return !Transponieren;
			}
		}

		[CategoryTabellenkopf]
		[LTPropertyRes("TextOrientierung", Order = 13, Condition = "ShowHeaderAngle")]
		[TypeConverter(typeof(TextAngleEnumConverter))]
		[Editor(typeof(TextAngleEditor), typeof(LTTypeEditor))]
		public float HeaderAngle {
			get {
				return Tabelle.HeaderAngle;
			}
			set {
				Tabelle.HeaderAngle = value;
			}
		}

		[CategoryDatenbereich]
		[LTPropertyRes("Fuellmodus", Order = 1)]
		[TypeConverter(typeof(CellColorSchemesConverter)), Editor(typeof(CellColorSchemesConverterEditor), typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public CellColorSchemes CellColorScheme {
			get {
				return Tabelle.CellColorScheme;
			}
			set {
				Tabelle.CellColorScheme = value;
			}
		}

		[CategoryDatenbereich]
		[LTPropertyRes("Fuellung", Order = 2)]
		[TypeConverter(typeof(BrushRGBTypeConverter)), Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		public Brush CellBrush {
			get {
				return Tabelle.CellBrush;
			}
			set {
				Tabelle.CellBrush = value;
			}
		}

		/// <summary>
		/// The second fill colour appears only for the Alternate scheme, and CellColorScheme
		/// refreshes the grid when the scheme changes.
		/// </summary>
		private /*property*/ bool ShowCellBrush2 {
			get {
				return CellColorScheme == CellColorSchemes.Alternate;
			}
		}

		[CategoryDatenbereich]
		[LTPropertyRes("Fuellung_Zweitfarbe", Order = 3, Condition = "ShowCellBrush2")]
		[TypeConverter(typeof(BrushRGBTypeConverter)), Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		public Brush CellBrush2 {
			get {
				return Tabelle.CellBrush2;
			}
			set {
				Tabelle.CellBrush2 = value;
			}
		}

		[CategorySummenzeile]
		[LTPropertyRes("Anzeige", Order = 80)]
		[TypeConverter(typeof(SumRowModesConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public TableElement.SumRowModes SumRowMode {
			get {
				return Tabelle.SumRowMode;
			}
			set {
				Tabelle.SumRowMode = value;
			}
		}
		/// <summary>
		/// Pairs the three enum values with resource labels by position, so both arrays must keep
		/// the same order. ShowHeader and SumRowMode both use this converter.
		/// </summary>
		public class SumRowModesConverter : KlartextTypeConverter {
			public SumRowModesConverter() :
				base(new object[] { TableElement.SumRowModes.None, TableElement.SumRowModes.First, TableElement.SumRowModes.Last }, new string[] { PropertyPages_Resources.SumRowMode_No, PropertyPages_Resources.SumRowMode_FirstRow, PropertyPages_Resources.SumRowMode_LastRow }) { }
		}

		/// <summary>
		/// Fill and caption of the sum row are shown only when a sum row is displayed, that is, for
		/// First or Last.
		/// </summary>
		private /*property*/ bool ShowSummenzeileProps {
			get {
				return SumRowMode != TableElement.SumRowModes.None;
			}
		}

		[CategorySummenzeile]
		[LTPropertyRes("Fuellung", Order = 81, Condition = "ShowSummenzeileProps")]
		[TypeConverter(typeof(BrushRGBTypeConverter)), Editor(typeof(BrushDropDownEditor), typeof(LTTypeEditor))]
		public Brush SumRowBrush {
			get {
				return Tabelle.SumRowBrush;
			}
			set {
				Tabelle.SumRowBrush = value;
			}
		}

		[CategorySummenzeile]
		[LTPropertyRes("Beschriftung", Order = 82, Condition = "ShowSummenzeileProps")]
		public string SumDescription {
			get {
				return Tabelle.SumDescription;
			}
			set {
				Tabelle.SumDescription = value;
			}
		}

		[CategoryZellraender]
		[LTPropertyRes("Farbe", Order = 11)]
		[TypeConverter(typeof(ColorRGBTypeConverter)), Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		public virtual BriveVik.Drawing.Color InnerLineColor {
			get {
				// If there is no table or no inner border pen, the getter reports Color.Empty and
				// the setter does nothing.
				if (Tabelle != null && Tabelle.InnerBorders != null) {
					return Tabelle.InnerBorders.Color;
				} else {
					return Color.Empty;
				}
			}
			set {
				if (Tabelle != null && Tabelle.InnerBorders != null) {
					// The pen is replaced rather than changed, taking the new colour and keeping
					// the current width.
					Tabelle.InnerBorders = new Pen(value, Tabelle.InnerBorders.Width);
				}
			}
		}

		[CategoryZellraender]
		[LTPropertyRes("Breite", Order = 12)]
		[TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie)), Editor(typeof(LineWidthEditorPt0AsHaarlinie), typeof(LTTypeEditor))]
		public virtual float InnerLineWidth {
			get {
				if (Tabelle != null && Tabelle.InnerBorders != null) {
					// The width is stored in layout coordinates and is converted to points for the
					// grid, with the table as reference. The setter converts back the same way.
					return LayoutMetricHelper.GetCoordsDistanceInPoints(Tabelle.InnerBorders.Width, Tabelle);
				} else {
					return 0;
				}
			}
			set {
				// Negative widths throw, and 0 is accepted.
				if (value < 0) {
					throw new ArgumentOutOfRangeException();
				}
				if (Tabelle != null && Tabelle.InnerBorders != null) {
					// The new pen keeps the current colour and gets centred alignment.
					Tabelle.InnerBorders = new Pen(Tabelle.InnerBorders.Color, LayoutMetricHelper.GetPointDistanceInCoords(value, Tabelle)) { Alignment = BriveVik.Drawing.Drawing2D.PenAlignment.Center };
				}
			}
		}

		[CategoryZellraender]
		[LTPropertyRes("AngezeigteRaender", Order = 13)]
		[TypeConverter(typeof(CellFrameStylesConverter)), Editor(typeof(CellFrameStylesEditor), typeof(LTTypeEditor))]
		public CellFrameStyles CellFrameStyle {
			get {
				return Tabelle.CellFrameStyle;
			}
			set {
				Tabelle.CellFrameStyle = value;
			}
		}
	}
}
