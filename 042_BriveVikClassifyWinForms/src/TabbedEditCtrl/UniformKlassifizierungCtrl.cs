/*
 * Edits a classification reduced to one uniform class through a settings grid whose rows hold the
 * size, the color, a custom tag value, the class label and whether records without a data value
 * are drawn like that class. Assigning Klassifizierung stores a private clone, fills the grid from
 * a one-class copy of the input and then rebuilds the clone. Each later grid change calls
 * UpdateKlassifizierung, which regenerates the single class from the current grid values and then
 * adapts the rest class. Two counters make change handlers return while the code itself writes
 * grid values. The setter reads EditedFeature, so a feature change made afterward takes effect
 * only at the next grid change or activation.
 */
using BriveVik.Classify.WinForms.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Common.Winforms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
    [SuppressMessage("Microsoft.Security", "CA2117:AssembliesShouldHaveValidStrongNames", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "GetsDeactivated")][SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "GetsDeactivated")][SuppressMessage("Microsoft.Security", "CA2124:WrapVulnerableFinallyClausesInOuterTry", Justification = "GetsDeactivated")][SuppressMessage("Microsoft.Security", "CA2126:TypeLinkDemandsRequireInheritanceDemands", Justification = "GetsDeactivated")] [SuppressMessage("Microsoft.Security", "CA2127:InstanceMethodLinkDemandsRequireOverrides", Justification = "GetsDeactivated")][SuppressMessage("Microsoft.Security", "CA2128:SecurityTransparentCodeShouldNotAssert", Justification = "GetsDeactivated")][SuppressMessage("Microsoft.Security", "CA2129:SecurityTransparentCodeShouldNotReferenceNonpublicSecurityCriticalCode", Justification = "GetsDeactivated")][SuppressMessage("Microsoft.Security", "CA2132:DefaultConstructorsMustBeAtLeastAsCriticalAsBaseClassDefaultConstructors", Justification = "GetsDeactivated")][SuppressMessage("Microsoft.Security", "CA2138:TypesMustBeAtLeastAsCriticalAsTheirBasesAndInterfaces", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
        Justification = "All other that do not have a changeable state or behavior are internal or private.")]
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters",
        Justification = "Is really not a base Type."), System.ComponentModel.ToolboxItem(false)]
    public partial class UniformKlassifizierungCtrl : UserControl, IMinimumSizeEx, IEditKlassifizierungPage, INotifyActivated, IUniformKlassifizierungCtrl
    {
        #region fields

        Point m_ptEditLocation = Point.Empty;

        private EditedFeature m_editedFeature;
        private System.Type m_customTagType;
        // Defaults to every known brush type; the setter also pushes each new value into the color
        // row's editor.
        private BrushTypes m_allowedBrushTypes = BrushTypes.All_KnownTypes;
        private Klassifizierung m_klassifizierung;
        private IEnumerable _dummyDaten = null;
        // Nonzero while code writes the AuchOhneDatenwert row, so that row's change handler does
        // nothing; a counter rather than a bool keeps nested guards correct.
        private int m_nIgnoreCbIncludeRestklasseCheckedChanged;
        // The same guard for the class label row.
        private int m_nUpdatingTextBoxKlassenbezeichnung;

        #endregion fields

        #region ctor

        // Converters and the editor are attached after InitializeComponent, because the grid items
        // exist only from then on; the size row shows floats in centimeters until
        // SetSizeTypeConverter replaces its converter.
        public UniformKlassifizierungCtrl()
        {
            InitializeComponent();

            settingsGridItemSize.Converter = new SizeFloatConverterCm();
            settingsGridItemAuchOhneDatenwert.Converter = new AuchOhneDatenwertConverter();
            settingsGridItemColor.Converter = new BrushRGBTypeConverter();
            settingsGridItemColor.Editor = new SpecialBrushDropDownEditor();

            settingsGridItemKlassenbezeichnung.Converter = new StringConverter();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                AutoSizeHelper.GetPreferredAutoSize(this);
            }
            var size = this.CalcPreferredSizeFromChilds(proposedSize);
            return size;
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            var size = this.CalcScrollFreeMinimumSizeFromChilds();
            return size;
        }

        // Assignments are discarded; each read computes the minimum from the child controls.
        public override Size MinimumSize
        {
            get
            {
                var size = this.CalcMinimumSizeFromChilds();
                return size;
            }
            set
            {

            }
        }
        #endregion ctor

        #region IMinimumSizeEx Implementierung
        #endregion

        #region IEditKlassifizierungPage Implementierung
        public BriveVik.Classify.WinForms.UI.ShowBelegungModes ShowBelegung { get; set; }

        public EditedFeature EditedFeature
        {
            get
            {
                return m_editedFeature;
            }
            set
            {
                m_editedFeature = value;

                // Each row is shown only when its flag is set; for COLOR | GRAD the size and color
                // rows show and the other row hides.
                settingsGridItemSize.Visible = (m_editedFeature & EditedFeature.GRAD) != 0;
                settingsGridItemOther.Visible = (m_editedFeature & EditedFeature.OTHER) != 0;
                settingsGridItemColor.Visible = (m_editedFeature & EditedFeature.COLOR) != 0;
            }
        }
        #endregion

        #region IUniformKlassifizierungCtrl Implementierung
        public void SetFeatureColumnHeader(EditedFeature ef, string text)
        {
            SettingsGridItem colHeader = null;
            // Only the single flags COLOR, GRAD and OTHER map to a row; a combined flag or any
            // other value leaves every header unchanged.
            switch (ef)
            {
                case EditedFeature.COLOR:
                    colHeader = settingsGridItemColor;
                    break;
                case EditedFeature.GRAD:
                    colHeader = settingsGridItemSize;
                    break;
                case EditedFeature.OTHER:
                    colHeader = settingsGridItemOther;
                    break;
            }
            if (colHeader == null) return;

            colHeader.PropertyName = text;
        }

        public BrushTypes AllowedBrushTypes
        {
            get
            {
                return m_allowedBrushTypes;
            }
            set
            {
                m_allowedBrushTypes = value;

                // The cast succeeds with the editor set in the constructor; if the color row's
                // editor has been replaced by another type, only the field is stored.
                var editor = settingsGridItemColor.Editor as SpecialBrushDropDownEditor;
                if (editor != null)
                {
                    editor.AllowedBrushTypes = m_allowedBrushTypes;
                }
            }
        }

        public Type CustomTagType
        {
            get
            {
                return m_customTagType;
            }
            set
            {
                m_customTagType = value;

                // A null type leaves the other row's previous editor and converter in place.
                if (m_customTagType != null)
                {
                    settingsGridItemOther.Editor =
                            TypeEditorHelper.GetTypeEditor(m_customTagType);
                    settingsGridItemOther.Converter =
                            TypeDescriptor.GetConverter(m_customTagType);
                }
            }
        }
        #endregion


        // Replaces the centimeter converter set in the constructor.
        public void SetSizeTypeConverter(TypeConverter tc)
        {
            settingsGridItemSize.Converter = tc;
        }

        /// <summary>
        /// EditierteKlassifizierung
        /// </summary>
        public Klassifizierung Klassifizierung
        {
            get
            {
                return m_klassifizierung;
            }
            set
            {
                // Throws on null; the stored value is a clone, so edits here never reach the
                // caller's instance.
                if (value == null) { throw new ArgumentNullException(); }
                m_klassifizierung = value.CloneTyped();

                // A second clone serves only to read display values; an input with 5 classes is
                // regenerated here to one class spanning 0 to 1, while an input with exactly one
                // class is used as it is.
                var kz = value.CloneTyped();
                if (value.GetAnzahlKlassen() != 1)
                {
                    kz.GenAequidistant(1, 0.0, 1.0);
                }
                Werteklasse wCompress = kz.GetKlasse(0);

                // Regeneration can replace class 0, so its tag is taken from the input's first
                // class and cloned when clonable; an input without classes keeps the generated
                // class's tag.
                if (value.GetAnzahlKlassen() >= 1)
                {
                    wCompress.Tag = value.GetKlasse(0).Tag.CloneIfClonable();
                }

                // The size row works with float values, hence the conversion of the stored size.
                settingsGridItemSize.PropertyValue = Convert.ToSingle(wCompress.Symbolsize);
                settingsGridItemColor.PropertyValue = wCompress.farbe;
                settingsGridItemOther.PropertyValue = wCompress.Tag;

                // While the counter is raised, the label row's change handler returns at once if
                // this assignment raises it.
                m_nUpdatingTextBoxKlassenbezeichnung++;
                settingsGridItemKlassenbezeichnung.PropertyValue = wCompress.bezeichnung;
                m_nUpdatingTextBoxKlassenbezeichnung--;

                // Checked against the one-class copy, since that copy holds the class 0 whose
                // equality with the rest class is tested.
                CheckSettingAuchOhneDatenwert(kz);

                UpdateKlassifizierung();
            }
        }

        public TypeConverter DatenConverter { get; set; }

        public bool EditFormattedValues { get; set; }

        private void CheckSettingAuchOhneDatenwert(Klassifizierung k)
        {
            if (k == null) { return; }

            ++m_nIgnoreCbIncludeRestklasseCheckedChanged;
            // A NotDataBound marker forces the option on and hides its row, so the user cannot
            // switch it off.
            if (k.ExtendedProperties.ContainsKey("NotDataBound"))
            {
                settingsGridItemAuchOhneDatenwert.PropertyValue = true;
                settingsGridItemAuchOhneDatenwert.Visible = false;
            }
            else
            {
                settingsGridItemAuchOhneDatenwert.PropertyValue = KlassifizierungHelper.IsRestklasseGleichKlasse0(k, this.EditedFeature);
                settingsGridItemAuchOhneDatenwert.Visible = true;
            }
            --m_nIgnoreCbIncludeRestklasseCheckedChanged;
        }

        public IEnumerable Daten
        {
            get
            {
                return _dummyDaten;
            }
            set
            {
                _dummyDaten = value;
            }
        }

        // Rebuilds the stored classification from the grid: forced bounds are cleared and exactly
        // one class spanning 0 to 1 is generated, so whatever the clone held beyond that is
        // replaced on every call.
        private void UpdateKlassifizierung()
        {
            m_klassifizierung.ForcedMax = null;
            m_klassifizierung.ForceMin = null;
            m_klassifizierung.GenAequidistant(1, 0, 1);
            Werteklasse wPlainList = m_klassifizierung.GetKlasse(0);

            wPlainList.bezeichnung = settingsGridItemKlassenbezeichnung.PropertyValue as string;
            
            if ((EditedFeature & EditedFeature.COLOR) != 0)
            {
                // An empty color row falls back to a solid brush in the default start color.
                var brush = settingsGridItemColor.PropertyValue as BriveVik.Drawing.Brush ??
                    new BriveVik.Drawing.SolidBrush(KlassifizierungDefaults.Current.ColorFrom);
                var neueFarbverlauf = m_klassifizierung.Farbverlauf;

                var neueFarbe = brush.GetRepresentativeColor();
                // The brush's representative color becomes the gradient's midpoint at 0.5, and
                // with the explicit flag cleared ApplyColors colors the class from that gradient;
                // the brush is assigned afterward, so class 0 ends up holding the selected brush
                // itself, also when it is not solid.
                neueFarbverlauf.AddStuetzpunkt(0.5f, neueFarbe);
                wPlainList.FarbeExplizit = false; //im hgt nicht, auch nicht im itemtable, dort ist Face lieber explizit, obwohl das nicht verlangt ist
                m_klassifizierung.ApplyColors(neueFarbverlauf);

                wPlainList.farbe = brush;
            }
            if ((EditedFeature & EditedFeature.GRAD) != 0)
            {
                // The same pattern for size: the grid value becomes the size gradient's midpoint,
                // ApplySizes applies the gradient, and the value is then set directly on the
                // class.
                var gradU = Convert.ToDouble(settingsGridItemSize.PropertyValue);
                var neueGroessenverlauf = m_klassifizierung.Groessenverlauf;
                var groesse = gradU;
                neueGroessenverlauf.AddStuetzpunkt(0.5f, groesse);
                wPlainList.SymbolsizeExplizit = false;
                m_klassifizierung.ApplySizes(neueGroessenverlauf);

                wPlainList.Symbolsize = gradU;
            }
            if ((EditedFeature & EditedFeature.OTHER) != 0)
            {
                wPlainList.Tag = settingsGridItemOther.PropertyValue;
            }

            // Runs last because it either copies the finished class 0 into the rest class or
            // resets the rest class.
            AdaptRestklasse();
        }

        private void settingsGridItemOther_PropertyValueChanged(object sender, EventArgs e)
        {
            UpdateKlassifizierung();
        }

        private void settingsGridItemSize_PropertyValueChanged(object sender, EventArgs e)
        {
            UpdateKlassifizierung();
        }

        private void settingsGridItemColor_PropertyValueChanged(object sender, EventArgs e)
        {
            UpdateKlassifizierung();
        }

        private void UpdateCustomTypeEditor()
        {
            if (this.EditedFeature != EditedFeature.OTHER ||
                m_customTagType == null) { return; }

            settingsGridItemOther.Editor =
                TypeEditorHelper.GetTypeEditor(m_customTagType);
        }

        private void settingsGridItemAuchOhneDatenwert_PropertyValueChanged(object sender, EventArgs e)
        {
            // Returns while CheckSettingAuchOhneDatenwert writes the row; on a user change the
            // rebuild reads the new value through AdaptRestklasse.
            if (m_nIgnoreCbIncludeRestklasseCheckedChanged > 0) { return; }

            m_nIgnoreCbIncludeRestklasseCheckedChanged++;

            UpdateKlassifizierung();

            m_nIgnoreCbIncludeRestklasseCheckedChanged--;
        }

         private void AdaptRestklasse()
        {
            // Comparing with a boxed true treats null and false alike, so anything but true resets
            // the rest class for the edited features and the custom tag type.
            if (Equals(settingsGridItemAuchOhneDatenwert.PropertyValue, true))
            {
                KlassifizierungHelper.CopyFirstKlass0ToRestklasse(m_klassifizierung);
            }
            else
            {
                KlassifizierungHelper.ResetRestklasse(m_klassifizierung, m_customTagType, this.EditedFeature);
            }
        }

        private void settingsGridItemKlassenbezeichnung_PropertyValueChanged(object sender, EventArgs e)
        {
            // Skips the write the Klassifizierung setter makes itself; a user edit rebuilds the
            // class with the new label.
            if (m_nUpdatingTextBoxKlassenbezeichnung > 0) { return; }

            m_nUpdatingTextBoxKlassenbezeichnung++;

            UpdateKlassifizierung();

            m_nUpdatingTextBoxKlassenbezeichnung--;
        }
        // Re-evaluates the option against the stored classification, now using the current
        // EditedFeature.
        void INotifyActivated.NotifyActivated()
        {
            CheckSettingAuchOhneDatenwert(m_klassifizierung);
        }
    }

    /// <summary>
    /// Color editor whose allowed brush types can be set per instance; the override returns this
    /// property.
    /// </summary>
    public class SpecialBrushDropDownEditor : BrushDropDownEditorWinforms
    {
        public BrushTypes AllowedBrushTypes { get; set; } = BrushTypes.All_KnownTypes;

        protected override BrushTypes GetAllowedBrushTypes() => this.AllowedBrushTypes;
    }
}
