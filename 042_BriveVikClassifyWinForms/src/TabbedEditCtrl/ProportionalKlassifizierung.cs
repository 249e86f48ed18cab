/*
 * Provides a size-editing page that turns a classification into a classless proportional one,
 * where symbol size grows linearly with the value or with its square root. Assigning
 * Klassifizierung stores a CloneTyped result, and assigning Daten computes min, max and mean of
 * the non-negative values. Both then rebuild the classification if needed and refresh the grid
 * through UpdateSizeFields. Editing a grid size or ratio calls SetSizeRelation, which regenerates
 * the classification and refreshes the grid again. m_bIgnoreValueChanged is set during
 * programmatic grid writes so the PropertyValueChanged handlers do not loop back into
 * SetSizeRelation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Classify.Helper;
using BriveVik.Common;
using BriveVik.Common.Conversion;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Design;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Containers;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl {
	/// <summary>
	/// Hidden from the toolbox. Klassifizierung must be assigned before Daten, because the Daten
	/// setter reads Klassifizierung.DataType.
	/// </summary>
	[ToolboxItem(false)]
	public class ProportionalKlassifizierung : UserControl, ISupportInitialize, IMinimumSizeEx, IEditKlassifizierungPage {

		private IContainer components;
		private ToolTip toolTip1;
		private LocalizedText localizedTextEntspricht;
		private SettingsGrid settingsGrid1;
		private SettingsGridCategoryItem settingsGridCategoryItemGroessenberechnung;
		private SettingsGridItem settingsGridItemProportionalitaet;
		private SettingsGridItem settingsGridItemMinimum;
		private SettingsGridItem settingsGridItemMittelwert;
		private SettingsGridItem settingsGridItemMaximum;
		private SettingsGridItem settingsGridItemVerhaeltnis;
		private SettingsGridCategoryItem settingsGridCategoryItemDynamischeGroessenanpassung;
		private SettingsGridItem settingsGridComboboxItemAnpassungNachDatenaenderungen;

		/// <summary>
		/// Seeds the three size items with 1 while handlers are suppressed, so these defaults are
		/// not treated as edits. The initial WidthPropertyName is the converter's own text for the
		/// Proportional mode.
		/// </summary>
		public ProportionalKlassifizierung() {
			InitializeComponent();

			SetSizeTypeConverter(new SizeFloatConverterCm());
			m_bIgnoreValueChanged = true;
			settingsGridItemMinimum.PropertyValue = 1f;
			settingsGridItemMittelwert.PropertyValue = 1f;
			settingsGridItemMaximum.PropertyValue = 1f;
			m_bIgnoreValueChanged = false;

			settingsGridItemProportionalitaet.Converter = new ProportinalKlassifizierungPropModesConverter();
			settingsGridItemProportionalitaet.ForceNullToStandardValue();
			_WidthPropertyName = settingsGridItemProportionalitaet.Converter.ConvertToString(ProportinalKlassifizierungPropModes.Proportional);


			settingsGridComboboxItemAnpassungNachDatenaenderungen.Converter = new KlassenlosProportionalDataChangeModesTypeConverter();
			settingsGridComboboxItemAnpassungNachDatenaenderungen.ForceNullToStandardValue();

			settingsGridItemVerhaeltnis.Converter = new StringConverter();
		}

		/// <summary>
		/// One converter instance is shared by all three size items, so they always display in the
		/// same unit.
		/// </summary>
		public void SetSizeTypeConverter(TypeConverter tc) {
			settingsGridItemMinimum.Converter = tc;
			settingsGridItemMittelwert.Converter = tc;
			settingsGridItemMaximum.Converter = tc;
		}

		public EditedFeature EditedFeature {
			get { return EditedFeature.Size; }
		}

		/// <summary>
		/// Only calls for the Size feature are used; the text becomes the display name of the
		/// Proportional mode.
		/// </summary>
		public void SetFeatureColumnHeader(EditedFeature ef, string text) {
			if (ef == EditedFeature) {
				WidthPropertyName = text;
			}
		}


		/// <summary>
		/// With AutoSize the helper decides; otherwise the size is derived from the child controls
		/// and the proposed size.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize) {
			if (AutoSize) {
				return AutoSizeHelper.GetPreferredAutoSize(this);
			}
			Size sz = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
			return sz;
		}

		Size IMinimumSizeEx.GetScrollFreeMinimumSize() {
			Size sz = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
			return sz;
		}

		/// <summary>
		/// Always computed from the children; assignments are ignored, so callers cannot pin a
		/// different minimum.
		/// </summary>
		public override Size MinimumSize {
			get {
				return PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
			}
			set {
				// nop
			}
		}

		# region Eigenschaftenwerte

		private Klassifizierung m_klassifizierung;

		/// <summary>
		/// The getter throws when the held classification is not classless. The setter rejects
		/// null, keeps the CloneTyped result, converts it to proportional if needed and refreshes
		/// the grid.
		/// </summary>
		public Klassifizierung Klassifizierung {
			get {
				if (m_klassifizierung != null && !m_klassifizierung.Klassenlos) {
					throw new System.Exception("Fehler beim Editieren:\nBriveVik.Classify.TabbedEditCtrl.ProportionalKlassifizierung liefert falschen Typ der Klassifizierung");
				}
				return m_klassifizierung;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException();
				}
				m_klassifizierung = value.CloneTyped();
				ChangeKlassifizierungToProportional();
				UpdateSizeFields();
			}
		}

		/// <summary>
		/// Only Proportional and ProportionalSqrt count as already proportional; any other
		/// classless mode is rebuilt.
		/// </summary>
		private static bool IsSupportedKlassenlosMode(KlassenlosModes mk) {
			if (mk == KlassenlosModes.Proportional || mk == KlassenlosModes.ProportionalSqrt) {
				return true;
			}
			return false;
		}

		private bool m_bKlassifizierungUsesDummyData = false;
		private bool m_bMaintainAvgBoxValue = false;
		private string _WidthPropertyName;
		private bool m_bIgnoreValueChanged;

		/// <summary>
		/// Rebuilds the classification when it is not classless, uses an unsupported mode, or was
		/// last built from placeholder statistics. Missing statistics fall back to min 0 and max
		/// 100, giving a placeholder mean of 50. The flag is then set, so a later Daten assignment
		/// with real data rebuilds again.
		/// </summary>
		private void ChangeKlassifizierungToProportional() {
			if (!m_klassifizierung.Klassenlos || !IsSupportedKlassenlosMode(m_klassifizierung.KlassenlosMode) || m_bKlassifizierungUsesDummyData) {
				double dMin = m_dMin;
				double dAvg = m_dAvg;
				double dMax = m_dMax;
				if (!MathEx.IsFinite(dMin)) {
					dMin = 0.0;
				}
				if (!MathEx.IsFinite(dMax)) {
					dMax = 100.0;
				}
				if (!MathEx.IsFinite(dAvg)) {
					dAvg = (dMax + dMin) / 2;
					m_bKlassifizierungUsesDummyData = true;
				}
				else {
					m_bKlassifizierungUsesDummyData = false;
				}
				// The mean is converted into the classification's data type so Analyse and
				// GenKlassenlos receive a comparable value of that type.
				IComparable cmpAvg = (IComparable)NumericSimulation.GetFromDouble(dAvg, m_klassifizierung.DataType);

				Werteklasse wkAvg = m_klassifizierung.Analyse(cmpAvg);
				//Wert im Symbolkatalog für den Durchschnitt hernehmen
				double dSymbolSize = 0.25;
				// The mean keeps the symbol size of the class it fell into; a mean in the
				// Restklasse falls back to 0.25.
				if (wkAvg != m_klassifizierung.Restklasse) {
					dSymbolSize = wkAvg.Symbolsize;
				}

				// ProportionalSqrt is kept; every other mode becomes Proportional.
				KlassenlosModes mk = KlassenlosModes.Proportional;
				if (m_klassifizierung.KlassenlosMode == KlassenlosModes.ProportionalSqrt) {
					mk = KlassenlosModes.ProportionalSqrt;
				}
				// Forced limits are cleared so they cannot override the new 0-to-mean range.
				m_klassifizierung.ForceMin = null;
				m_klassifizierung.ForcedMax = null;
				IComparable cmpMin = (IComparable)NumericSimulation.GetFromDouble(0.0, m_klassifizierung.DataType);
				// SaveColors and RestoreColors bracket the regeneration and size assignment, so
				// the colours in place before the rebuild are put back afterwards.
				m_klassifizierung.SaveColors();
				m_klassifizierung.GenKlassenlos(cmpMin, cmpAvg, mk);

				// Value 0 maps to size 0 and the mean maps to the old mean symbol size, which
				// defines the proportional line.
				m_klassifizierung.ApplySizes(0.0, dSymbolSize);
				m_klassifizierung.RestoreColors();
			}
		}

		public bool MaintainAvgBoxValue {
			get { return m_bMaintainAvgBoxValue; }
			set {
				m_bMaintainAvgBoxValue = value;
			}
		}

		/// <summary>
		/// NaN means no usable statistic; UpdateSizeFields hides the matching grid row in that
		/// case.
		/// </summary>
		private double m_dMin = Double.NaN;
		private double m_dMax = Double.NaN;
		private double m_dAvg = Double.NaN;


		private IEnumerable m_daten;
		/// <summary>
		/// Non-numeric data or null only resets the statistics to NaN; the grid and classification
		/// are left as they were.
		/// </summary>
		public IEnumerable Daten {
			get { return m_daten; }
			set {
				m_daten = value;
				bool bNumeric = this.Klassifizierung.DataType.IsNumeric();
				if (m_daten != null && bNumeric) {
					GetSpecificMinMaxAvg(m_daten, out m_dMin, out m_dMax, out m_dAvg);
					ChangeKlassifizierungToProportional();
					UpdateSizeFields();
				}
				else {
					m_dMin = Double.NaN;
					m_dMax = Double.NaN;
					m_dAvg = Double.NaN;
				}
			}
		}

		public TypeConverter DatenConverter { get; set; }
		public bool EditFormattedValues { get; set; }

		#endregion

		/// <summary>
		/// The cast assumes the page's mode enum and KlassenlosModes share underlying values. The
		/// line runs from 0 to dWert, so value dWert gets size dSize; for example, dWert 200 and
		/// dSize 2 make value 100 size 1 in Proportional mode.
		/// </summary>
		protected void SetSizeRelation(double dWert, double dSize) {
			if (this.Klassifizierung == null) {
				return;
			}
			KlassenlosModes kmNeu = (KlassenlosModes)CurrentProportinalKlassifizierungPropMode;

			this.Klassifizierung.GenKlassenlos(0.0, dWert, kmNeu);
			this.Klassifizierung.ApplySizes(0.0, dSize);

			UpdateSizeFields();
		}

		#region Ereignisse

		/// <summary>
		/// Also renames the Proportional entry in the mode converter, so the grid shows the new
		/// caption.
		/// </summary>
		public string WidthPropertyName {
			get { return _WidthPropertyName; }
			set {
				_WidthPropertyName = value;
				ProportinalKlassifizierungPropModesConverter c = settingsGridItemProportionalitaet.Converter as ProportinalKlassifizierungPropModesConverter;
				TraceHelper.Assert(c != null);
				if (c != null) {
					c.ChangeDescription(ProportinalKlassifizierungPropModes.Proportional, value);
				}
			}
		}

		/// <summary>
		/// Pins the data maximum to the size entered. m_dMax is NaN only when the row is hidden.
		/// </summary>
		private void settingsGridItemMaximum_PropertyValueChanged(object sender, EventArgs e) {
			if (m_bIgnoreValueChanged) {
				return;
			}
			float groesse = Convert.ToSingle(settingsGridItemMaximum.PropertyValue);
			SetSizeRelation(m_dMax, groesse);
		}

		private void settingsGridItemMinimum_PropertyValueChanged(object sender, EventArgs e) {
			if (m_bIgnoreValueChanged) {
				return;
			}
			float groesse = Convert.ToSingle(settingsGridItemMinimum.PropertyValue);
			SetSizeRelation(m_dMin, groesse);
		}

		private void settingsGridItemMittelwert_PropertyValueChanged(object sender, EventArgs e) {
			if (m_bIgnoreValueChanged) {
				return;
			}
			float groesse = Convert.ToSingle(settingsGridItemMittelwert.PropertyValue);
			SetSizeRelation(m_dAvg, groesse);
		}

		/// <summary>
		/// Interprets the text as the value that corresponds to one size unit. In Sqrt mode the
		/// size is 2·√(1/π) ≈ 1.128, the diameter of a circle with area 1, so the value corresponds
		/// to one square unit.
		/// </summary>
		private void settingsGridItemVerhaeltnis_PropertyValueChanged(object sender, EventArgs e) {
			if (m_bIgnoreValueChanged) {
				return;
			}
			float dWert;
			float groesse = 1f;
			if (settingsGridItemVerhaeltnis.PropertyValue == null) {
				return;
			}
			// Parsing uses the current culture; text that does not parse is ignored without
			// changing anything.
			if (!float.TryParse(settingsGridItemVerhaeltnis.PropertyValue.ToString(), out dWert)) {
				return;
			}

			if (CurrentProportinalKlassifizierungPropMode == ProportinalKlassifizierungPropModes.ProportionalSqrt) {
				groesse = 2f * (float)Math.Sqrt(1.0 / Math.PI);
			}
			SetSizeRelation(dWert, groesse);
		}

		/// <summary>
		/// Any value that is not a mode enum, including null, reads as Proportional.
		/// </summary>
		ProportinalKlassifizierungPropModes CurrentProportinalKlassifizierungPropMode {
			get {
				if (!(settingsGridItemProportionalitaet.PropertyValue is ProportinalKlassifizierungPropModes)) {
					return ProportinalKlassifizierungPropModes.Proportional;
				}
				return (ProportinalKlassifizierungPropModes)settingsGridItemProportionalitaet.PropertyValue;
			}
		}

		/// <summary>
		/// After a mode switch, re-applies the current mean size under the new mode; a mean of 0 is
		/// replaced by 1 so the relation does not collapse to zero.
		/// </summary>
		private void UpdateSizeFieldsPreserve() {
			float ix = Convert.ToSingle(settingsGridItemMittelwert.PropertyValue);
			if (ix == 0) {
				ix = 1;
				settingsGridItemMittelwert.PropertyValue = 1f;
			}
			settingsGridItemMittelwert_PropertyValueChanged(null, EventArgs.Empty);
		}

		/// <summary>
		/// Picks the decimal count from the magnitude: 2 by default, more for small values. For
		/// example, 0.0005 has log −3.3, which gives 4 digits and "0.0005". For 1e-12, 13 digits
		/// exceed 10, so the plain ToString is used. Zero uses log 1, which gives 2 digits.
		/// </summary>
		private string FormatSpec(double d) {
			double dLog = (d == 0) ? 1 : Math.Log10(d);
			int iPrec = 2;
			if (dLog < -2) {
				iPrec = (int)-(dLog - 1);
			}
			if (iPrec < 0 || iPrec > 10) {
				return d.ToString();
			}
			string sFormat = "F" + iPrec.ToString();
			string sRet = d.ToString(sFormat);
			return sRet;
		}

		/// <summary>
		/// Writes grid values with the handlers suppressed. Each statistic shows its class's symbol
		/// size and is hidden when NaN or exactly 0. The ratio row shows max divided by max size,
		/// or divided by the circle area in Sqrt mode. For example, max 100 at size 2 gives 50.000,
		/// or 100/π ≈ 31.831 in Sqrt mode.
		/// </summary>
		private void UpdateSizeFields() {
			m_bIgnoreValueChanged = true;
			try {
				Werteklasse wkMinimum = null;
				Werteklasse wkMittelwert = null;
				Werteklasse wkMaximum = null;
				if (!MathEx.IsFinite(m_dMin)) {
					settingsGridItemMinimum.PropertyValue = 0f;
					settingsGridItemMinimum.Visible = false;
				}
				else {
					wkMinimum = this.Klassifizierung.Analyse(m_dMin);
					settingsGridItemMinimum.PropertyValue = Convert.ToSingle(wkMinimum.Symbolsize);
					settingsGridItemMinimum.Visible = m_dMin != 0;
				}
				if (!MathEx.IsFinite(m_dAvg)) {
					settingsGridItemMittelwert.PropertyValue = 0f;
					settingsGridItemMittelwert.Visible = false;
				}
				else {
					// The mean and maximum are analysed with CmpModes.Min, while the minimum uses
					// the default comparison.
					wkMittelwert = this.Klassifizierung.Analyse(m_dAvg, CmpModes.Min);
					settingsGridItemMittelwert.PropertyValue = Convert.ToSingle(wkMittelwert.Symbolsize);
					settingsGridItemMittelwert.Visible = m_dAvg != 0;
				}
				if (!MathEx.IsFinite(m_dMax)) {
					settingsGridItemMaximum.PropertyValue = 0f;
					settingsGridItemMaximum.Visible = false;
				}
				else {
					wkMaximum = this.Klassifizierung.Analyse(m_dMax, CmpModes.Min);
					settingsGridItemMaximum.PropertyValue = Convert.ToSingle(wkMaximum.Symbolsize);
					settingsGridItemMaximum.Visible = m_dMax != 0;
				}

				double dProp = 0;
				if (this.Klassifizierung.KlassenlosMode == KlassenlosModes.ProportionalSqrt) {
					settingsGridItemProportionalitaet.PropertyValue = ProportinalKlassifizierungPropModes.ProportionalSqrt;
				}
				else {
					settingsGridItemProportionalitaet.PropertyValue = ProportinalKlassifizierungPropModes.Proportional;
				}

				if (wkMaximum != null && MathEx.IsFinite(m_dMax)) {
					// The caption uses the size converter's text for 1, with "²" added in Sqrt
					// mode, followed by the localized "corresponds to" text.
					string sMittel = settingsGridItemMittelwert.Converter.ConvertToString(1.0f);
					if (this.Klassifizierung.KlassenlosMode == KlassenlosModes.ProportionalSqrt) {
						settingsGridItemVerhaeltnis.PropertyName = string.Format("{0}² {1}", sMittel, localizedTextEntspricht.Value);
						dProp = m_dMax / (Math.PI * Math.Pow(wkMaximum.Symbolsize / 2, 2));
					}
					else {
						settingsGridItemVerhaeltnis.PropertyName = string.Format("{0} {1}", sMittel, localizedTextEntspricht.Value);
						dProp = m_dMax / wkMaximum.Symbolsize;
					}
					settingsGridItemVerhaeltnis.PropertyValue = dProp.ToString("F3");
				}
				else {
					settingsGridItemVerhaeltnis.PropertyValue = string.Empty;
				}

				// This item's handler is not gated by the flag, so writing it here also stores the
				// same mode back into the classification.
				settingsGridComboboxItemAnpassungNachDatenaenderungen.PropertyValue = this.Klassifizierung.KlassenlosProportionalDataChangeMode;
			}
			catch {
			}
			// Placed after the catch, so handlers are re-enabled even when an update step throws.
			m_bIgnoreValueChanged = false;
		}
		#endregion

		/// <summary>
		/// Averages every value that converts to a finite double; returns NaN when none converts.
		/// </summary>
		static double GetAvg(IEnumerable daten) {
			double dAvg = 0;
			int cnt = 0;
			foreach (object x in daten) {
				double dWert;
				if (LTConvert.TryToFiniteDouble(x, out dWert)) {
					dAvg += dWert;
					++cnt;
				}
			}
			if (cnt != 0) {
				return dAvg / cnt;
			}
			return Double.NaN;
		}

		/// <summary>
		/// Only analysable, convertible, finite and non-negative values count. For example, {3, −1,
		/// 5} gives min 3, max 5 and mean 4. The MaxValue and MinValue sentinels turn into NaN when
		/// nothing qualifies. cnt is non-zero whenever both limits are finite, so the division is
		/// safe.
		/// </summary>
		protected static void GetSpecificMinMaxAvg(IEnumerable e, out double dMin, out double dMax, out double dAvg) {
			dMin = Double.MaxValue;
			dMax = Double.MinValue;
			double dSumme = 0;
			int cnt = 0;
			foreach (object x in e) {
				double dWert;
				if (Classify.Klassifizierung.CanAnalyse(x) && x is IConvertible && LTConvert.TryToFiniteDouble(x, out dWert) && dWert >= 0) {
					dMin = Math.Min(dWert, dMin);
					dMax = Math.Max(dWert, dMax);
					dSumme += dWert;
					++cnt;
				}
			}
			if (dMin == Double.MaxValue) {
				dMin = Double.NaN;
			}
			if (dMax == Double.MinValue) {
				dMax = Double.NaN;
			}
			if (!MathEx.IsFinite(dMin) || !MathEx.IsFinite(dMax)) {
				dAvg = Double.NaN;
			}
			else {
				dAvg = dSumme / cnt;
			}
		}

		private object m_savedAvg = null;

		/// <summary>
		/// Remembers the grid value that the data-change mode anchors: the mean size in Avg mode,
		/// otherwise the max size.
		/// </summary>
		public void SaveAverage() {
			if (this.Klassifizierung.KlassenlosProportionalDataChangeMode == KlassenlosProportionalDataChangeModes.Avg) {
				m_savedAvg = settingsGridItemMittelwert.PropertyValue;
			}
			else {
				m_savedAvg = settingsGridItemMaximum.PropertyValue;
			}
		}

		/// <summary>
		/// Writing the saved value back fires that item's handler, which rebuilds the relation
		/// around the anchored statistic. Without a saved value, only a missing or zero mean is
		/// reset to 1.
		/// </summary>
		public void RestoreAverage() {
			if (m_savedAvg != null) {
				if (this.Klassifizierung.KlassenlosProportionalDataChangeMode == KlassenlosProportionalDataChangeModes.Avg) {
					settingsGridItemMittelwert.PropertyValue = m_savedAvg;
				}
				else {
					settingsGridItemMaximum.PropertyValue = m_savedAvg;
				}
			}
			else if (settingsGridItemMittelwert.PropertyValue == null || object.Equals(settingsGridItemMittelwert.PropertyValue, 0f)) {
				settingsGridItemMittelwert.PropertyValue = 1f;
			}
		}

		/// <summary>
		/// Nesting depth of BeginInit/EndInit calls.
		/// </summary>
		private int m_nInitializing;

		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "sender"), SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
		private void SizingModelChanged(object sender, EventArgs e) {

		}

		/// <summary>
		/// A mode switch keeps the mean size instead of the ratio, so the visible mean symbol size
		/// stays the same.
		/// </summary>
		private void settingsGridItemProportionalitaet_PropertyValueChanged(object sender, EventArgs e) {
			if (m_bIgnoreValueChanged) {
				return;
			}
			UpdateSizeFieldsPreserve();
		}

		/// <summary>
		/// The null check covers changes made before any classification is assigned.
		/// </summary>
		private void settingsGridComboboxItemAnpassungNachDatenaenderungen_PropertyValueChanged(object sender, EventArgs e) {
			if (this.Klassifizierung != null) {
				this.Klassifizierung.KlassenlosProportionalDataChangeMode = (KlassenlosProportionalDataChangeModes)settingsGridComboboxItemAnpassungNachDatenaenderungen.PropertyValue;
			}
		}

		public void BeginInit() {
			++m_nInitializing;
		}

		public void EndInit() {
			--m_nInitializing;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the grid with items in display order, applies localized texts and layout from
		/// resources, and wires each item's change handler.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProportionalKlassifizierung));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.localizedTextEntspricht = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
			this.settingsGridCategoryItemGroessenberechnung = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
			this.settingsGridItemProportionalitaet = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.settingsGridItemMinimum = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.settingsGridItemMittelwert = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.settingsGridItemMaximum = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.settingsGridItemVerhaeltnis = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.settingsGridCategoryItemDynamischeGroessenanpassung = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
			this.settingsGridComboboxItemAnpassungNachDatenaenderungen = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// localizedTextEntspricht
			// 
			resources.ApplyResources(this.localizedTextEntspricht, "localizedTextEntspricht");
			// 
			// settingsGrid1
			// 
			resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
			this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridCategoryItemGroessenberechnung,
            this.settingsGridItemProportionalitaet,
            this.settingsGridItemMinimum,
            this.settingsGridItemMittelwert,
            this.settingsGridItemMaximum,
            this.settingsGridItemVerhaeltnis,
            this.settingsGridCategoryItemDynamischeGroessenanpassung,
            this.settingsGridComboboxItemAnpassungNachDatenaenderungen});
			this.settingsGrid1.Name = "settingsGrid1";
			// 
			// settingsGridCategoryItemGroessenberechnung
			// 
			resources.ApplyResources(this.settingsGridCategoryItemGroessenberechnung, "settingsGridCategoryItemGroessenberechnung");
			this.settingsGridCategoryItemGroessenberechnung.ReadOnly = true;
			// 
			// settingsGridItemProportionalitaet
			// 
			resources.ApplyResources(this.settingsGridItemProportionalitaet, "settingsGridItemProportionalitaet");
			this.settingsGridItemProportionalitaet.PropertyValueChanged += new System.EventHandler(this.settingsGridItemProportionalitaet_PropertyValueChanged);
			// 
			// settingsGridItemMinimum
			// 
			resources.ApplyResources(this.settingsGridItemMinimum, "settingsGridItemMinimum");
			this.settingsGridItemMinimum.PropertyValueChanged += new System.EventHandler(this.settingsGridItemMinimum_PropertyValueChanged);
			// 
			// settingsGridItemMittelwert
			// 
			resources.ApplyResources(this.settingsGridItemMittelwert, "settingsGridItemMittelwert");
			this.settingsGridItemMittelwert.PropertyValueChanged += new System.EventHandler(this.settingsGridItemMittelwert_PropertyValueChanged);
			// 
			// settingsGridItemMaximum
			// 
			resources.ApplyResources(this.settingsGridItemMaximum, "settingsGridItemMaximum");
			this.settingsGridItemMaximum.PropertyValueChanged += new System.EventHandler(this.settingsGridItemMaximum_PropertyValueChanged);
			// 
			// settingsGridItemVerhaeltnis
			// 
			resources.ApplyResources(this.settingsGridItemVerhaeltnis, "settingsGridItemVerhaeltnis");
			this.settingsGridItemVerhaeltnis.PropertyValueChanged += new System.EventHandler(this.settingsGridItemVerhaeltnis_PropertyValueChanged);
			// 
			// settingsGridCategoryItemDynamischeGroessenanpassung
			// 
			resources.ApplyResources(this.settingsGridCategoryItemDynamischeGroessenanpassung, "settingsGridCategoryItemDynamischeGroessenanpassung");
			this.settingsGridCategoryItemDynamischeGroessenanpassung.ReadOnly = true;
			// 
			// settingsGridComboboxItemAnpassungNachDatenaenderungen
			// 
			resources.ApplyResources(this.settingsGridComboboxItemAnpassungNachDatenaenderungen, "settingsGridComboboxItemAnpassungNachDatenaenderungen");
			this.settingsGridComboboxItemAnpassungNachDatenaenderungen.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemAnpassungNachDatenaenderungen_PropertyValueChanged);
			// 
			// ProportionalKlassifizierung
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.settingsGrid1);
			this.Name = "ProportionalKlassifizierung";
			((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).EndInit();
			this.ResumeLayout(false);

		}
	}

	/// <summary>
	/// The two arrays pair by position: Sqrt with the area text, Proportional with the height/width
	/// text.
	/// </summary>
	class ProportinalKlassifizierungPropModesConverter : KlartextTypeConverter {
		public ProportinalKlassifizierungPropModesConverter()
			: base(new object[] { ProportinalKlassifizierungPropModes.ProportionalSqrt, ProportinalKlassifizierungPropModes.Proportional },
				new string[] { BriveVik.Classify.WinForms.Properties.Resources.txtFlächeninhalt, BriveVik.Classify.WinForms.Properties.Resources.txtHöheBreite }) {

		}

		/// <summary>
		/// Replaces the display text of one mode; modes not in the list stay unchanged.
		/// </summary>
		public void ChangeDescription(ProportinalKlassifizierungPropModes mode, string description) {
			// The bounds check guards the description write if the value and description arrays
			// ever differ in length.
			int index = Array.IndexOf(m_Values, mode);
			if (index >= 0 && index < m_Descriptions.Length)
				m_Descriptions[index] = description;
		}
	}

	/// <summary>
	/// Paint is reported as supported for every value. Values that are not modes go to the base
	/// painter, and mode values draw nothing.
	/// </summary>
	class ProportinalKlassifizierungPropModesEditor : BriveVik.Drawing.Design.LTTypeEditor {

		public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e) {
			if (!(e.Value is ProportinalKlassifizierungPropModes)) {
				base.PaintValue(e);
				return;
			}
		}
	}
}
