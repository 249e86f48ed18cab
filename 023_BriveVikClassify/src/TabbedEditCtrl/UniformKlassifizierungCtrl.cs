/*
 * A WinForms control that edits one value shared by a whole classification: a brush, a symbol size
 * or a custom tag, depending on EditedFeature. The Klassifizierung setter works on a clone that
 * has been reduced to a single class. It reads that class's value into Wert, which fills the
 * visible editor. Each edit (size box, brush combo, or a UITypeEditor opened from the panel or the
 * button) stores the new value in m_wert and calls UpdateKlassifizierung. That call rebuilds the
 * single class and then lets AdaptRestklasse either copy the value to the rest class or reset the
 * rest class to defaults. Because the setters switch on EditedFeature, it should be set before
 * Klassifizierung. The control also serves as IServiceProvider, so type editors can open their UI
 * at m_ptEditLocation.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Design = System.Drawing.Design;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using TC = BriveVik.Common.TypeConverter;

namespace BriveVik.Classify.TabbedEditCtrl
{
    /// <summary>
    /// Erlaubt das Editieren von Eigenschaften, die über gewisse Aspekte
    /// (z.B. Farbe, Größe, Custom) uniform für eine gesamte Klasse sind.
    /// </summary>
    public partial class UniformKlassifizierungCtrl : UserControl, IServiceProvider
    {
        /// <summary>
        /// Decides which editor is visible and which class property (farbe, Symbolsize or Tag) is
        /// read and written.
        /// </summary>
        EditedFeature m_editedFeature;
        /// <summary>
        /// Replaced by a clone in the Klassifizierung setter; UpdateKlassifizierung then changes
        /// this object in place.
        /// </summary>
        Klassifizierung m_klassifizierung = new Klassifizierung();
        Type m_customTagType;
        /// <summary>
        /// Holds label1's designer text as a format string, which is then filled with the aspect
        /// name.
        /// </summary>
        string fmtHinweis;
        string m_aspectName;
        BrushTypes m_allowedBrushTypes = BrushTypes.All;
        /// <summary>
        /// The current value: a Brush for Color, a number for Size (float from the text box, double
        /// from a class), or any tag object for Custom.
        /// </summary>
        object m_wert;
        /// <summary>
        /// Where the editor service places its UI; set on every click before EditValue runs.
        /// </summary>
        System.Drawing.Point m_ptEditLocation = System.Drawing.Point.Empty;
        /// <summary>
        /// counteracts recursion when changing cbIncludesRestklass.Checked from UpdateKlassifizierung()
        /// </summary>
        int m_nIgnoreCbIncludeRestklasseCheckedChanged;
        /// <summary>
        /// counteracts recursion when changing Text from UpdateKlassifizierung()
        /// </summary>
        int m_nUpdatingTextBoxKlassenbezeichnung;

        /// <summary>
        /// Erzeugt eine neue Instanz dieser Klasse.
        /// </summary>
        public UniformKlassifizierungCtrl()
        {
            InitializeComponent();

            // Only one editor is visible at a time, so all of them start at the size box's left
            // edge.
            panelEditNonText.Left = textboxSize.Left;
            btnEdit.Left = panelEditNonText.Right + 10;
            colorChooser.Left = textboxSize.Left;

            // Size input is parsed and validated by this converter unless SetSizeTypeConverter
            // replaces it.
            textboxSize.TypeConverter = new BriveVik.Common.TypeConverter.SizeFloatConverterCm();
            // The format is kept first, because label1.Text is overwritten right after.
            fmtHinweis = label1.Text;
            label1.Text = String.Format(fmtHinweis, this.localizedTextDefaultProperty.Value);
        }

        /// <summary>
        /// Bezeichnet die gerade bearbeitete Eigenschaft.
        /// Steuert u.a., welcher Editor verwendet wird.
        /// </summary>
        public EditedFeature EditedFeature
        {
            get { return m_editedFeature; }
            set
            {
                m_editedFeature = value;

                // At most one editor is visible; for a value outside these three, none is.
                textboxSize.Visible = m_editedFeature == EditedFeature.Size;
                panelEditNonText.Visible = m_editedFeature == EditedFeature.Custom;
                colorChooser.Visible = m_editedFeature == EditedFeature.Color;
                if (m_editedFeature == EditedFeature.Custom)
                {
                    // Makes the panel square for painting the custom value.
                    panelEditNonText.Height = panelEditNonText.Width;
                }
                btnEdit.Visible = panelEditNonText.Visible;
                btnEdit.Text = (string)this.localizedTextStartAuswaehlen;
            }
        }

        /// <summary>
        /// Name des Eigenschaft, die bearbeitet wird (z.B. Farbe, Größe).
        /// Wenn nicht gesetzt, wird eine generische Bezeichnung verwendet.
        /// </summary>
        public string AspectName
        {
            get
            {
                // A null name falls back to the localized default wording.
                if (m_aspectName != null) return m_aspectName;
                return this.localizedTextDefaultProperty.Value;
            }
            // Goes through the getter, so setting null restores the default wording in the label.
            set { m_aspectName = value; label1.Text = String.Format(fmtHinweis, this.AspectName); }
        }
        /// <summary>
        /// Legt bzw. erfragt die unterstützten Typen von Pinseln
        /// </summary>
        public BriveVik.Common.Graphics.BrushTypes AllowedBrushTypes
        {
            get { return m_allowedBrushTypes; }
            set 
            { 
                m_allowedBrushTypes = value;
                colorChooser.AllowedBrushTypes = value;
            }
        }

        /// <summary>
        /// ersetzt den internen TypeConverter zum Bearbeiten und Validieren der Eingabe
        /// von Sizes
        /// </summary>
        public void SetSizeTypeConverter(TypeConverter tc)
        {
            textboxSize.TypeConverter = tc;
        }

        /// <summary>
        /// Legt den Typ für die User-Daten fest, für die eine Klassifizierung aufgebaut wird
        /// </summary>
        public Type CustomTagType
        {
            get { return m_customTagType; }
            set
            {
                m_customTagType = value;
                if (this.EditedFeature == EditedFeature.Size)
                {
                    this.textboxSize.Value = System.Convert.ToSingle(value);
                }
            }
        }

        /// <summary>
        /// Legt die zu editierende Klassifizierung fest bzw. erfragt sie.
        /// </summary>
        public Klassifizierung Klassifizierung
        {
            get { return m_klassifizierung; }
            set
            {
                // Null is rejected; an empty classification is allowed.
                if (value == null) throw new ArgumentNullException();

                // Works on a clone so later edits never reach the caller's object.
                Klassifizierung tmp = (Klassifizierung)value.Clone();
                // Any count other than one (for example 0 or 3 classes) is rebuilt as a single
                // class.
                if (value.GetAnzahlKlassen() != 1)
                {
                    tmp.GenAequidistant(1, 0, 1);
                }
                Werteklasse k = tmp.GetKlasse(0);
                // When the source has classes, the single class keeps the first class's Tag,
                // cloned where possible; with zero classes the regenerated Tag stays.
                if (value.GetAnzahlKlassen() >= 1)
                {
                    k.Tag = value.GetKlasse(0).Tag.CloneIfClonable();
                }
                // The Wert setter fills the editor and calls UpdateKlassifizierung, which works on
                // m_klassifizierung, still the previous object at this point.
                switch (this.EditedFeature)
                {
                    case EditedFeature.Color:
                        Wert = k.farbe;
                        break;
                    case EditedFeature.Size:
                        Wert = k.Symbolsize;
                        break;
                    case EditedFeature.Custom:
                        Wert = k.Tag;
                        break;
                }
                // The counters make the TextChanged and CheckedChanged handlers return early, so
                // these programmatic changes trigger no rebuild.
                m_nUpdatingTextBoxKlassenbezeichnung++;
                textBoxKlassenbezeichnung.Text = k.bezeichnung;
                m_nUpdatingTextBoxKlassenbezeichnung--;
                m_nIgnoreCbIncludeRestklasseCheckedChanged++;
                // The check box shows whether the rest class already equals class 0 for the edited
                // feature.
                cbIncludeRestklasse.Checked = RestklasseGleichKlasse0(tmp);
                m_nIgnoreCbIncludeRestklasseCheckedChanged--;
                m_klassifizierung = tmp;
            }
        }

        // prüft, ob die Restklasse und die Klasse 0 inhaltlich gleich sind
        bool RestklasseGleichKlasse0(Klassifizierung k)
        {
            Werteklasse k0 = k.GetKlasse(0);
            Werteklasse r = k.Restklasse;
            switch (this.EditedFeature)
            {
                case EditedFeature.Color:
                    // Brushes are compared by content through the comparer; 0 means equal.
                    return CommonBrushComparer.Instance.Compare(k0.farbe, r.farbe) == 0;
                case EditedFeature.Size:
                    return k0.Symbolsize == r.Symbolsize;
                case EditedFeature.Custom:
                    // Object.Equals also treats two null tags as equal.
                    return Object.Equals(k0.Tag, r.Tag);
            }
            return false;
        }

        private void UpdateKlassifizierung()
        {
            // Every update starts from a fresh single class, then copies the label from the text
            // box.
            m_klassifizierung.GenAequidistant(1, 0, 1);
            Werteklasse k0 = m_klassifizierung.GetKlasse(0);
            k0.bezeichnung = textBoxKlassenbezeichnung.Text;
            switch (this.EditedFeature)
            {
                case EditedFeature.Color:
                    // für die Farben muss der Verlauf vollständsändig aufgebaut werden, bevor 
                    // der Farbwert auf den Verlauf appliziert wird. direktes Applizieren auf die
                    // Werteklasse führt in ein auswegloses Spiel zwischen
                    // - Stuetzpunkt reinschreiben
                    // - Wert der Klasse lesen
                    // - Verlauf aktualisieren
                    // - Wert der Klasse auf die Farben applizieren 
                    // was auf Null führen kann/wird
                    Verlauf<Color> farbverlauf = m_klassifizierung.Farbverlauf;
                    // The brush is reduced to one representative color, which becomes the midpoint
                    // stop (0.5) of the gradient.
                    Color c = CommonBrush.GetRepresentativeColor((Brush)m_wert);
                    farbverlauf.AddStuetzpunkt(0.5f, c);
                    k0.FarbeExplizit = false;
                    m_klassifizierung.ApplyColors(farbverlauf);
                    k0.farbe = (Brush)m_wert;
                    break;
                case EditedFeature.Size:
                    // siehe color
                    Verlauf<double> groessenverlauf =
                        m_klassifizierung.Groessenverlauf;
                    groessenverlauf.AddStuetzpunkt(0.5f, Convert.ToDouble(m_wert));
                    k0.SymbolsizeExplizit = false;
                    m_klassifizierung.ApplySizes(groessenverlauf);
                    k0.Symbolsize = Convert.ToDouble(m_wert);
                    break;
                case EditedFeature.Custom:
                    // Custom values need no gradient; the tag is stored as is.
                    k0.Tag = m_wert;
                    break;
            }
            // The rest class is brought in line after every change to class 0.
            AdaptRestklasse();
        }

        void panelEditNonText_Click(object sender, EventArgs e)
        {
            UITypeEditor editor = this.TypeEditor;
            // Size has no type editor, so clicks do nothing in that mode.
            if (editor == null) return;

            // By default the editor opens below the panel; btnEdit_Click passes on its own sender,
            // so a button click opens it below the button instead.
            m_ptEditLocation = new Point(this.panelEditNonText.Left, this.panelEditNonText.Bottom);
            if (sender == btnEdit)
            {
                m_ptEditLocation = new Point(this.btnEdit.Left, this.btnEdit.Bottom);
            }

            // Passing this as provider lets the editor reach GetService; the result goes through
            // the Wert setter.
            this.Wert = editor.EditValue(this, m_wert);
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            panelEditNonText_Click(sender, e);
        }

        private void textSize_ValueChanged(object sender, EventArgs e)
        {
            // Writes m_wert directly, bypassing the Wert setter; Convert.ToSingle turns a null
            // Value into 0.
            m_wert = Convert.ToSingle(this.textboxSize.Value);
            UpdateKlassifizierung();
        }

        private void colorChooser_BrushChanged(object sender, EventArgs e)
        {
            // Same pattern as the size box: store the brush, then rebuild.
            m_wert = colorChooser.Brush;
            UpdateKlassifizierung();
        }

        /// <summary>
        /// ermittelt den UITypeEditor zum jeweils bearbeiteten Typ
        /// </summary>
        UITypeEditor TypeEditor
        {
            get
            {
                // A new BrushEditor is created on each access.
                if (this.EditedFeature == EditedFeature.Color)
                {
                    // hier existiert ein TypeEditor aus dem Common,
                    return new BrushEditor();
                }
                // Looked up by the custom tag type; the result may be null.
                if (this.EditedFeature == EditedFeature.Custom)
                {
                    // die anderen werden am Tag per TypeDescriptor abgerufen
                    return TypeEditorHelper.GetTypeEditor(m_customTagType);
                }
                // Size and any other value have no editor, so panel clicks and painting do
                // nothing.
                return null;
            }
        }

        /// <summary>
        /// Bearbeiteter Wert (z.B. Farbe, Symbolsize)
        /// </summary>
        public object Wert
        {
            get { return m_wert; }
            set
            {
            	// Equal values are ignored: no editor update and no rebuild.
            	if (Object.Equals(m_wert, value)) return;
            	m_wert = value;

                // Pushes the value into the visible editor; Custom only repaints the panel, since
                // that editor has no control of its own.
                if (m_editedFeature == EditedFeature.Size)
                {
                    this.textboxSize.Value = Convert.ToSingle(value);
                }
                else if (m_editedFeature == EditedFeature.Color)
                {
                    this.colorChooser.Brush = (Brush)value;
                }
                else
                {
                    panelEditNonText.Refresh();
                }
                UpdateKlassifizierung();
            }
        }

        // zeichnet den bearbeiteten Wert
        private void panelEditNonText_Paint(object sender, PaintEventArgs e)
        {
            UITypeEditor editor = this.TypeEditor;
            if (editor != null)
            {
                // The paint area is the panel size minus 4 pixels each way, for example 40x40
                // becomes 36x36.
                Rectangle r = new Rectangle(Point.Empty, panelEditNonText.Size);
                r.Width = r.Width - 4;
                r.Height = r.Height - 4;
                editor.PaintValue(m_wert, e.Graphics, r);
            }
        }

        #region Members IServiceProvider
        /// <summary>
        /// Der TypeEditor des PropertyGrid kann Dialoge anzeigen. Dafür liefern wir 
        /// das EditorService
        /// </summary>
        public object GetService(Type serviceType)
        {
            // Each request gets a new service anchored at the last edit location; other services
            // come from the base control.
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return new ControlBasedWindowsFormsEditorService(this, m_ptEditLocation);
            }
            return base.GetService(serviceType);
        }
        #endregion

        private void cbIncludeRestklasse_CheckedChanged(object sender, EventArgs e)
        {
            // Changes caused while an update is running are ignored; the counter is raised during
            // this update.
            if (m_nIgnoreCbIncludeRestklasseCheckedChanged > 0) return;
            m_nIgnoreCbIncludeRestklasseCheckedChanged++;
            UpdateKlassifizierung();
            m_nIgnoreCbIncludeRestklasseCheckedChanged--;
        }

        private void AdaptRestklasse()
        {
            Werteklasse k0 = m_klassifizierung.GetKlasse(0);
            Werteklasse r = m_klassifizierung.Restklasse;
            // Checked copies class 0's value to the rest class; unchecked resets the rest class to
            // the current defaults.
            if (cbIncludeRestklasse.Checked)
            {
                switch (this.EditedFeature)
                {
                    case EditedFeature.Color:
                        // Cloned so the rest class and class 0 do not share one brush instance.
                        r.farbe = k0.farbe.CloneTyped<Brush>();
                        break;
                    case EditedFeature.Size:
                        r.Symbolsize = k0.Symbolsize;
                        break;
                    case EditedFeature.Custom:
                        ICloneable c = k0.Tag as ICloneable;
                        // Non-clonable tags are shared by reference.
                        r.Tag = c != null ? c.Clone() : k0.Tag;
						break;
				}
            }
            else
            {
                switch (this.EditedFeature)
                {
                    case EditedFeature.Color:
                        r.farbe = new SolidBrush(KlassifizierungDefaults.Current.ColorRest);
                        break;
                    case EditedFeature.Size:
                        r.Symbolsize = KlassifizierungDefaults.Current.SizeCmRest;
                        break;
                    case EditedFeature.Custom:
                        // The per-type default object is assigned itself; a type without a default
                        // gets a null tag.
                        if (KlassifizierungDefaults.Current.CustomDefaults.ContainsKey
                            (m_customTagType))
                        {
                            r.Tag = KlassifizierungDefaults.Current.CustomDefaults[
                                m_customTagType];
                        }
                        else
                        {
                            r.Tag = null;
                        }
                        break;
                }
            }
        }

        private void textBoxKlassenbezeichnung_TextChanged(object sender, EventArgs e)
        {
            // Returns early while the Klassifizierung setter writes the text, so that assignment
            // causes no rebuild.
            if (m_nUpdatingTextBoxKlassenbezeichnung > 0) return;
            m_nUpdatingTextBoxKlassenbezeichnung++;
        	UpdateKlassifizierung();
            m_nUpdatingTextBoxKlassenbezeichnung--;
        }
    }
}
