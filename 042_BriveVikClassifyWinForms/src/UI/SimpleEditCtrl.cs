/*
 * Edits a classification's class count and distribution mode: user-defined, equally populated
 * ('Gleichverteilt') or equidistant. Radio buttons and the count box all route to
 * RestoreVerteilung. It regenerates the classes from the data in the checked mode, keeps the color
 * table across the rebuild, writes the resulting count back, refreshes the class list and raises
 * KlassifizierungChanged. Both a classification and data must be set before any regeneration
 * happens. Assigning a classification switches the mode to user, and assigning data regenerates
 * once in the current mode before switching to user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Classify;
using BriveVik.Classify.WinForms;

namespace BriveVik.Classify.WinForms.UI
{
    public class SimpleEditCtrl : UserControl
    {
        private Klassifizierung m_klassifizierung;
        public Klassifizierung Klassifizierung
        {
            get { return m_klassifizierung; }
            set
            {
                m_klassifizierung = null;
                // Checking this button raises CheckedChanged; with no instance assigned yet,
                // RestoreVerteilung returns early and leaves the new instance untouched.
                btnUser.Checked = true;
                m_klassifizierung = value;
                if (m_klassifizierung == null)
                {
                    m_savedKlassifizierung = null;
                }
                else
                {
                    m_savedKlassifizierung = (Klassifizierung)m_klassifizierung.Clone();
                }
                // The count box is synced only after the list is rebound, and only for a non-null
                // classification.
                klassenliste.Klassifizierung = m_klassifizierung;
                klassenliste.UpdateKlassen();
                if (value != null)
                {
                    // Setting Value raises ValueChanged only if it differs, and it throws if the
                    // count lies outside Minimum..Maximum. The resulting RestoreVerteilung runs in
                    // user mode, where the count already matches, so no classes are added or
                    // removed.
                    udCount.Value = (decimal)m_klassifizierung.Count;
                }
            }
        }

        Klassifizierung m_savedKlassifizierung;
        System.Collections.IEnumerable m_daten;
        public System.Collections.IEnumerable Daten
        {
            get { return m_daten; }
            set
            {
                // The data is handed to the list before regenerating. Switching to user mode
                // afterwards keeps the generated classes, because any rerun only matches the class
                // count to the box, which RestoreVerteilung has just set.
                m_daten = value;
                klassenliste.Daten = value;
                RestoreVerteilung();
                klassenliste.UpdateKlassen();
                btnUser.Checked = true;
            }
        }

        [Description("Minimum selectable class count.")]
        [DefaultValue(1)]
        public decimal MinKlassen
        {
            set
            {
                // Accepts 0 up to the current Maximum; for example, with Maximum 100, a value of
                // 101 throws.
                if(value>=0 && value <= udCount.Maximum)
                {
                    udCount.Minimum = value;
                }
                else
                {
                    throw new Exception("Ungültiger Wert für MinKlassen");
                }
            }
            get
            {
                return udCount.Minimum;
            }
        }

        [Description("Maximum selectable class count.")]
        [DefaultValue(100)]
        public decimal MaxKlassen
        {
            set
            {
                // Any value not below the current Minimum is accepted, so the range can never
                // invert.
                if (value >= udCount.Minimum)
                {
                    udCount.Maximum = value;
                }
                else
                {
                    throw new Exception("Ungültiger Wert für MaxKlassen");
                }
            }
            get
            {
                return udCount.Maximum;
            }
        }

        [Description("Display description column.")]
        [DefaultValue(true)]
        public bool ShowBezeichnung
        {
            set
            {
                klassenliste.ShowBezeichnung = value;
            }
            get
            {
                return klassenliste.ShowBezeichnung;
            }
        }

        [Description("Display remaining ('RestKlasse') row.")]
        [DefaultValue(false)]
        public bool ShowRestKlasse
        {
            set
            {
                klassenliste.ShowRestKlasse = value;
            }
            get
            {
                return klassenliste.ShowRestKlasse;
            }
        }

        [Description("Display cases ('Belegung') column.")]
        [DefaultValue(ShowBelegungModes.BarAndValueSeparated)]
        public ShowBelegungModes ShowBelegung
        {
            set
            {
                klassenliste.ShowBelegung=value;
            }
            get
            {
                return klassenliste.ShowBelegung;
            }
        }

        [Description("Klassifizierung has changed.")]
        public event KlassifizierungChangedEventHandler KlassifizierungChanged;
        public delegate void KlassifizierungChangedEventHandler(object sender, EventArgs e);

        [Description("Update from changed Klassifizierung and redraw.")]
        public void UpdateKlassen()
        {
            // Syncing the box can raise ValueChanged and rerun RestoreVerteilung under the current
            // mode, so in a generated mode an external count change triggers regeneration.
            klassenliste.UpdateKlassen();
            if (m_klassifizierung != null)
            {
                udCount.Value = (decimal)m_klassifizierung.Count;
            }
        }

        public void SetVerteilungByDetection(SetVerteilungByDetectionOptions options)
        {
            // The detected mode is shown by checking its button. Checking a different button
            // regenerates through modesChanged, while a button that is already checked raises no
            // event and leaves the classes as they are.
            GenModes result = KlassifizierungHelper.DetectVerteilung(m_klassifizierung, m_daten, options.CheckOnlyLastUsed);
            if (result == GenModes.Gleichverteilt)
            {
                btnEqual.Checked = true;
            }
            else if (result == GenModes.Aequidistant)
            {
                btnDistant.Checked = true;
            }
            else
            {
                btnUser.Checked = true;
            }
        }


        private void UpdAnzahlKlassen(int nKlassen)
        {
            // Classes are appended at the end with null, or removed from the end. For example,
            // going from 3 to 5 inserts at 3 and 4, and going from 3 to 1 deletes 2, then 1.
            while (nKlassen > m_klassifizierung.Count)
            {
                m_klassifizierung.InsertKlasse(m_klassifizierung.Count, null);
            }
            while (nKlassen < m_klassifizierung.Count)
            {
                m_klassifizierung.DeleteKlasse(m_klassifizierung.Count - 1);
            }

        }

        // Neuverteilung aufgrund aller Bedienelemente:
        private void RestoreVerteilung()
        {
            if (m_klassifizierung == null || m_daten == null)
            {
                return;
            }
            using (new WaitCursor())
            {
                // The generators return the count they actually produced, which may differ from
                // the requested count and is written back to the box.
                int Count = (int)udCount.Value;
                m_klassifizierung.SaveColors();
                // Permanenten Farbentabelle erhalten:
                if (btnEqual.Checked)
                {
                    Count = m_klassifizierung.GenGleichverteilt(Count, m_daten);
                }
                else if (btnDistant.Checked)
                {
                    Count = m_klassifizierung.GenAequidistant(Count, m_daten);
                }
                else // btnUser.Checked
                {
                    UpdAnzahlKlassen(Count);
                }
                m_klassifizierung.RestoreColors();
                // If the produced count differs from the box, this reruns RestoreVerteilung with
                // the new count before the outer call continues, so KlassifizierungChanged fires
                // once per nesting level. For example, requesting 6 and getting 4 regenerates
                // again with 4.
                udCount.Value = Count; // Eventhandler wird aktiviert!
                klassenliste.UpdateKlassen();
            }
            // Raised after the wait cursor is released, and on every call that passed the null
            // checks.
            if (KlassifizierungChanged != null)
                KlassifizierungChanged(this, new EventArgs());
        }

        private void udCount_ValueChanged(object sender, EventArgs e)
        {
            RestoreVerteilung();
        }

        /// <summary>
        /// A mode switch raises CheckedChanged on both the old and the new button, so this handler
        /// can run twice per switch.
        /// </summary>
        private void modesChanged(object sender, EventArgs e)
        {
            RestoreVerteilung();
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The three mode buttons share panel1, so checking one unchecks the others, and all three
        /// send CheckedChanged to modesChanged.
        /// </summary>
        private System.Windows.Forms.RadioButton btnUser;
        private System.Windows.Forms.RadioButton btnEqual;
        private System.Windows.Forms.RadioButton btnDistant;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.NumericUpDown udCount;
        private System.Windows.Forms.Panel panel1;
        private EditKlassenList klassenliste;

        /// <summary> 
        /// Bereinigung aller verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            if (disposing)
            {
                // Dropping the subscribers means handlers no longer hold references through this
                // control after it is disposed.
                KlassifizierungChanged = null;
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnUser = new System.Windows.Forms.RadioButton();
            this.btnEqual = new System.Windows.Forms.RadioButton();
            this.btnDistant = new System.Windows.Forms.RadioButton();
            this.lblCount = new System.Windows.Forms.Label();
            this.udCount = new System.Windows.Forms.NumericUpDown();
            this.panel1 = new System.Windows.Forms.Panel();
            this.klassenliste = new EditKlassenList();
            ((System.ComponentModel.ISupportInitialize)(this.udCount)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnUser
            // 
            this.btnUser.AutoSize = true;
            this.btnUser.Location = new System.Drawing.Point(168, 7);
            this.btnUser.Name = "btnUser";
            this.btnUser.Size = new System.Drawing.Size(67, 17);
            this.btnUser.TabIndex = 0;
            this.btnUser.Text = "&Benutzer";
            this.btnUser.CheckedChanged += new System.EventHandler(this.modesChanged);
            // 
            // btnEqual
            // 
            this.btnEqual.AutoSize = true;
            this.btnEqual.Location = new System.Drawing.Point(80, 7);
            this.btnEqual.Name = "btnEqual";
            this.btnEqual.Size = new System.Drawing.Size(86, 17);
            this.btnEqual.TabIndex = 1;
            this.btnEqual.Text = "&Gleichverteilt";
            this.btnEqual.CheckedChanged += new System.EventHandler(this.modesChanged);
            // 
            // btnDistant
            // 
            this.btnDistant.AutoSize = true;
            this.btnDistant.Location = new System.Drawing.Point(1, 7);
            this.btnDistant.Name = "btnDistant";
            this.btnDistant.Size = new System.Drawing.Size(77, 17);
            this.btnDistant.TabIndex = 2;
            this.btnDistant.Text = "&Äquidistant";
            this.btnDistant.CheckedChanged += new System.EventHandler(this.modesChanged);
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(3, 9);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(42, 13);
            this.lblCount.TabIndex = 3;
            this.lblCount.Text = "Anzahl:";
            // 
            // udCount
            // 
            this.udCount.Location = new System.Drawing.Point(47, 4);
            this.udCount.Minimum = new decimal(new int[] {1,0,0,0});
            this.udCount.Name = "udCount";
            this.udCount.Size = new System.Drawing.Size(42, 20);
            this.udCount.TabIndex = 4;
            this.udCount.Value = new decimal(new int[] {4,0,0,0});
            this.udCount.ValueChanged += new System.EventHandler(this.udCount_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnEqual);
            this.panel1.Controls.Add(this.btnUser);
            this.panel1.Controls.Add(this.btnDistant);
            this.panel1.Location = new System.Drawing.Point(96, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(234, 24);
            this.panel1.TabIndex = 6;
            // 
            // klassenliste
            // 
            this.klassenliste.AllowedBrushTypes = BriveVik.Common.Graphics.BrushTypes.Solid;
            this.klassenliste.AllowEditColors = false;
            this.klassenliste.AllowGaps = false;
            this.klassenliste.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.klassenliste.CustomTagType = null;
            this.klassenliste.Daten = null;
            this.klassenliste.EditedFeature = BriveVik.Classify.EditedFeature.Colors;
            this.klassenliste.Klassifizierung = null;
            this.klassenliste.Location = new System.Drawing.Point(3, 31);
            this.klassenliste.Mode = BriveVik.Classify.EditKlassenListModes.VonBis;
            this.klassenliste.Name = "klassenliste";
            this.klassenliste.OffeneKlassengrenze = "...";
            this.klassenliste.ShowBezeichnung = false;
            this.klassenliste.ShowRestKlasse = false;
            this.klassenliste.ShowRowHeaders = BriveVik.Classify.RowHeaderMode.Numbering;
            this.klassenliste.Size = new System.Drawing.Size(327, 116);
            this.klassenliste.TabIndex = 5;
            // 
            // SimpleEditCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.klassenliste);
            this.Controls.Add(this.udCount);
            this.Controls.Add(this.lblCount);
            this.MinimumSize = new System.Drawing.Size(333, 150);
            this.Name = "SimpleEditCtrl";
            this.Size = new System.Drawing.Size(333, 150);
            ((System.ComponentModel.ISupportInitialize)(this.udCount)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        public SimpleEditCtrl()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();

            klassenliste.AllowedBrushTypes = BrushTypes.Solid;
        }
    }
}
