/*
 * Edits a one-class classification like UniformKlassifizierungCtrl, but an embedded class list
 * does the editing on a separate copy, and the control's own grid holds only the AuchOhneDatenwert
 * row. Assigning Klassifizierung stores a clone reduced to one class, adapts its rest class and
 * then builds the list copy. When the option is on, the copy holds no classes, so its rest class
 * is the only row the list edits. The copy's Changed event is handled by writing the edit back
 * into class 0 and the rest class, reapplying the gradients and raising Changed on the stored
 * classification. Most other members forward straight to the list.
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
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
    [SuppressMessage("Microsoft.Security", "CA2117:AssembliesShouldHaveValidStrongNames", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2124:WrapVulnerableFinallyClausesInOuterTry", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2126:TypeLinkDemandsRequireInheritanceDemands", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2127:InstanceMethodLinkDemandsRequireOverrides", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2128:SecurityTransparentCodeShouldNotAssert", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2129:SecurityTransparentCodeShouldNotReferenceNonpublicSecurityCriticalCode", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2132:DefaultConstructorsMustBeAtLeastAsCriticalAsBaseClassDefaultConstructors", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Security", "CA2138:TypesMustBeAtLeastAsCriticalAsTheirBasesAndInterfaces", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Interoperability", "CA1409:ComVisibleTypesShouldBeCreatable", Justification = "GetsDeactivated")]
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic",
        Justification = "All other that do not have a changeable state or behavior are internal or private.")]
    [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters",
        Justification = "Is really not a base Type."), System.ComponentModel.ToolboxItem(false)]
    public partial class UniformKlassifizierungCtrlNewStyle : UserControl, IMinimumSizeEx, IEditKlassifizierungPage, INotifyActivated, IUniformKlassifizierungCtrl
    {
        #region ctor
        // The converter is attached after InitializeComponent, once the row exists.
        public UniformKlassifizierungCtrlNewStyle()
        {
            InitializeComponent();

            settingsGridItemAuchOhneDatenwert.Converter = new AuchOhneDatenwertConverter();
        }
        #endregion ctor

        #region IEditKlassifizierungPage Implementierung
        // DefaultValue names the designer default; DefaultShowBelegung holds the same value for
        // use in code.
        [DefaultValue(ShowBelegungModes.BarAndValueCombined)]
        [Description("Display cases ('ShowBelegung') column.")]
        public ShowBelegungModes ShowBelegung
        {
            get
            {
                return klassenliste.ShowBelegung;
            }
            set
            {
                klassenliste.ShowBelegung = value;
            }
        }

        public const ShowBelegungModes DefaultShowBelegung = ShowBelegungModes.BarAndValueCombined;
        #endregion

        #region fields

        Point m_ptEditLocation = Point.Empty;
        private Klassifizierung m_klassifizierung;
        // Copy handed to the class list; the control subscribes to its Changed event and
        // unsubscribes before replacing or dropping it.
        private Klassifizierung m_klassifizierungFuerKlassenliste;
        private int m_nIgnoreCbIncludeRestklasseCheckedChanged;
        private int m_nUpdatingTextBoxKlassenbezeichnung;

        #endregion fields

        // Detaching the list and the handler runs whether or not disposing is true, so the copy no
        // longer calls back into this control.
        protected override void Dispose(bool disposing)
        {
            if (m_klassifizierungFuerKlassenliste != null)
            {
                klassenliste.Klassifizierung = null;
                m_klassifizierungFuerKlassenliste.Changed -= this.m_klassifizierungFuerKlassenliste_Changed;
                m_klassifizierungFuerKlassenliste = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                return AutoSizeHelper.GetPreferredAutoSize(this);
            }
            else
            {
                // Without AutoSize, the preferred size comes from the fixed 440 by 275 passed
                // together with the proposed size.
                return BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcPreferredSizeFixed(this, 440, 275, proposedSize);
            }
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            // Grows the control by what the list lacks: with a scroll-free list minimum of 400 x
            // 300, a list size of 380 x 250 and a control size of 450 x 320, the result is 470 x
            // 370; a list larger than its minimum gives negative differences and a smaller result.
            var nice = (this.klassenliste as IMinimumSizeEx).GetScrollFreeMinimumSize();
            var size = this.Size;
            var sizeDiff = nice - this.klassenliste.Size;
            size = this.Size + sizeDiff;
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
        #region IEditKlassifizierungPage Implementierung
        #endregion

        #region IUniformKlassifizierungCtrl Implementierung
        // This and the following properties keep no state of their own; they read and write the
        // list's.
        public EditedFeature EditedFeature
        {
            get
            {
                return this.klassenliste.EditedFeature;
            }
            set
            {
                this.klassenliste.EditedFeature = value;
            }
        }

        public void SetFeatureColumnHeader(EditedFeature ef, string text)
        {
            klassenliste.SetFeatureColumnHeader(ef, text);
        }

        public BrushTypes AllowedBrushTypes
        {
            get
            {
                return klassenliste.AllowedBrushTypes;
            }
            set
            {
                klassenliste.AllowedBrushTypes = value;
            }
        }

        public Type CustomTagType
        {
            get
            {
                return klassenliste.CustomTagType;
            }
            set
            {
                klassenliste.CustomTagType = value;
            }
        }
        #endregion


        public void SetSizeTypeConverter(TypeConverter tc)
        {
            klassenliste.SetSizeTypeConverter(tc);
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
                // Throws on null; the stored value is a clone of the caller's instance.
                if (value == null) { throw new ArgumentNullException(); }
                m_klassifizierung = value.CloneTyped();

                // Forced bounds are cleared and the clone is regenerated to one class spanning 0
                // to 1, with SaveColors and RestoreColors called around the regeneration.
                m_klassifizierung.ForcedMax = null;
                m_klassifizierung.ForceMin = null;
                m_klassifizierung.SaveColors();
                m_klassifizierung.GenAequidistant(1, 0.0, 1.0);
                m_klassifizierung.RestoreColors();


                // A second clone, with the input's first tag cloned into its class 0, serves only
                // to pick the option's initial value.
                var kz = value.CloneTyped();
                Werteklasse wCompress = kz.GetKlasse(0);

                if (value.GetAnzahlKlassen() >= 1)
                {
                    wCompress.Tag = value.GetKlasse(0).Tag.CloneIfClonable();
                }


                CheckSettingAuchOhneDatenwert(kz);

                // The first pass sets up class 0 and the rest class before SetKlassenlisteCopy
                // clones them; the second pass runs once the list and the handler are attached.
                UpdateKlassifizierung();


                SetKlassenlisteCopy();
                UpdateKlassifizierung();
            }
        }

        // Must run after m_klassifizierung holds its single class, because the copy is cloned from
        // it and reads its Klassen[0].
        private void SetKlassenlisteCopy()
        {
            // Detaching the old copy first keeps a replaced copy from writing into
            // m_klassifizierung.
            if (m_klassifizierungFuerKlassenliste != null)
            {
                m_klassifizierungFuerKlassenliste.Changed -= this.m_klassifizierungFuerKlassenliste_Changed;
            }
            m_klassifizierungFuerKlassenliste = m_klassifizierung.CloneTyped();
            // With the option on, the copy is reduced to zero classes, so the list shows only the
            // rest class, and class 0's label is carried over; a class 0 labeled A yields an empty
            // copy whose rest class is labeled A.
            if (this.SyncRestklasse)
            {
                var oldBezeichnung = m_klassifizierung.Klassen[0].bezeichnung;
                m_klassifizierungFuerKlassenliste.GenAequidistant(0, 0.0, 1.0);
                m_klassifizierungFuerKlassenliste.Restklasse.bezeichnung = oldBezeichnung;
            }
            // The handler is attached after the list receives the copy, and the list then
            // refreshes its rows.
            klassenliste.Klassifizierung = m_klassifizierungFuerKlassenliste;
            m_klassifizierungFuerKlassenliste.Changed += m_klassifizierungFuerKlassenliste_Changed;
            klassenliste.UpdateKlassen();
        }

        // Writes list edits back between BeginInit and EndInit: with the option on, the copy's
        // rest class replaces the stored rest class and its color, size, tag and label also go
        // into class 0 with explicit flags set; otherwise the whole copy is copied into the stored
        // classification.
        private void m_klassifizierungFuerKlassenliste_Changed(Klassifizierung sender)
        {
            m_klassifizierung.BeginInit();
            if (this.SyncRestklasse)
            {
                // Checks the zero-class shape that SetKlassenlisteCopy created.
                TraceHelper.Assert(m_klassifizierungFuerKlassenliste.Klassen.Count == 0, false);
                m_klassifizierung.Restklasse = m_klassifizierungFuerKlassenliste.Restklasse.CloneTyped();
                var k = m_klassifizierung.Klassen[0];
                var r = m_klassifizierungFuerKlassenliste.Restklasse;
                k.farbe = r.farbe;
                k.FarbeExplizit = true;
                k.Symbolsize = r.Symbolsize;
                k.SymbolsizeExplizit = true;
                k.Tag = r.Tag.CloneIfClonable();
                k.bezeichnung = r.bezeichnung;
            }
            else
            {
                BriveVik.Classify.Klassifizierung.CopyInto(m_klassifizierungFuerKlassenliste, m_klassifizierung);
            }

            // Rederives the gradients and the rest class from class 0; RaiseChanged after EndInit
            // then notifies listeners of the stored classification.
            UpdateKlassifizierung();
            m_klassifizierung.EndInit();
            m_klassifizierung.RaiseChanged();

            // The label sync runs last, after listeners have been notified.
            Internal.EditHelper.SyncKlassenbezeichnung(m_klassifizierung.Klassen[0], m_klassifizierungFuerKlassenliste.Restklasse);
        }

        private void CheckSettingAuchOhneDatenwert(Klassifizierung k)
        {
            if (k == null) { return; }

            ++m_nIgnoreCbIncludeRestklasseCheckedChanged;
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
            // The option is the grid's only row, so the whole grid hides with it.
            settingsGrid1.Visible = settingsGridItemAuchOhneDatenwert.Visible;
            --m_nIgnoreCbIncludeRestklasseCheckedChanged;
        }

        public IEnumerable Daten
        {
            get
            {
                return this.klassenliste.Daten;
            }
            set
            {
                this.klassenliste.Daten = value;
            }
        }

        // Maps onto the list's ValueConverter.
        public TypeConverter DatenConverter
        {
            get
            {
                return this.klassenliste.ValueConverter;
            }
            set
            {
                this.klassenliste.ValueConverter = value;
            }
        }

        // Maps onto the list's ShowFormattedVonBis.
        public bool EditFormattedValues
        {
            get
            {
                return this.klassenliste.ShowFormattedVonBis;
            }
            set
            {
                this.klassenliste.ShowFormattedVonBis = value;
            }
        }
        // Unlike the grid-driven control, values come from class 0 itself, where list edits were
        // written, and AdaptRestklasse runs before the gradients are applied.
        private void UpdateKlassifizierung()
        {
            // Asserts the single-class shape the setter produced.
            TraceHelper.Assert(m_klassifizierung.Klassen.Count == 1, false); //single_class_mode

            AdaptRestklasse();
            Werteklasse wPlainList = m_klassifizierung.Klassen[0];

            if ((EditedFeature & EditedFeature.COLOR) != 0)
            {
                // A class without a brush falls back to a solid brush in the default start color.
                var brush = wPlainList.farbe ??
                    new BriveVik.Drawing.SolidBrush(KlassifizierungDefaults.Current.ColorFrom);
                var neueFarbverlauf = m_klassifizierung.Farbverlauf;

                var neueFarbe = brush.GetRepresentativeColor();
                neueFarbverlauf.AddStuetzpunkt(0.5f, neueFarbe);
                // Only a solid brush loses its explicit flag and is recolored from the gradient;
                // any other brush keeps its flag.
                if (wPlainList.farbe is BriveVik.Drawing.SolidBrush)
                {
                    wPlainList.FarbeExplizit = false; //in hgt not now, and not in itemtable, in which face is better, although not required
                }
                m_klassifizierung.ApplyColors(neueFarbverlauf);
            }

            if ((EditedFeature & EditedFeature.GRAD) != 0)
            {
                // The class's own size becomes the size gradient's midpoint at 0.5 and is
                // reapplied with the explicit flag cleared.
                var gradU = wPlainList.Symbolsize;
                var neueGroessenverlauf = m_klassifizierung.Groessenverlauf;
                var groesse = gradU;
                neueGroessenverlauf.AddStuetzpunkt(0.5f, groesse);
                wPlainList.SymbolsizeExplizit = false;
                m_klassifizierung.ApplySizes(neueGroessenverlauf);
            }
        }

        private void settingsGridItemAuchOhneDatenwert_PropertyValueChanged(object sender, EventArgs e)
        {
            // Returns while CheckSettingAuchOhneDatenwert writes the row.
            if (m_nIgnoreCbIncludeRestklasseCheckedChanged > 0) { return; }

            m_nIgnoreCbIncludeRestklasseCheckedChanged++;

            UpdateKlassifizierung();

            // The list copy is rebuilt so its class count matches the new setting.
            if (m_klassifizierungFuerKlassenliste != null)
                SetKlassenlisteCopy();
            
            m_nIgnoreCbIncludeRestklasseCheckedChanged--;
        }

        // True only when the row holds a boxed true; null or false both give false.
        private bool SyncRestklasse { get => Equals(settingsGridItemAuchOhneDatenwert.PropertyValue, true); }

        // With the option on, the rest class becomes a copy of class 0; otherwise it is reset for
        // the custom tag type and the edited features.
        private void AdaptRestklasse() 
        {
            if (SyncRestklasse)
            {
                KlassifizierungHelper.CopyFirstKlass0ToRestklasse(m_klassifizierung);
            }
            else
            {
                KlassifizierungHelper.ResetRestklasse(m_klassifizierung, this.CustomTagType, this.EditedFeature);
            }
        }

        private void settingsGridItemKlassenbezeichnung_PropertyValueChanged(object sender, EventArgs e)
        {
            if (m_nUpdatingTextBoxKlassenbezeichnung > 0) { return; }

            m_nUpdatingTextBoxKlassenbezeichnung++;

            UpdateKlassifizierung();

            m_nUpdatingTextBoxKlassenbezeichnung--;
        }

        // Re-checks the option against the stored classification, which also updates the grid's
        // visibility.
        void INotifyActivated.NotifyActivated()
        {
            CheckSettingAuchOhneDatenwert(m_klassifizierung);
        }
    }
}
