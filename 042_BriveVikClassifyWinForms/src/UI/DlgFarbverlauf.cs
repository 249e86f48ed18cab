/*
 * Shows a colour gradient as a row of sampled colour bands and lets the user pick how many evenly
 * spaced stops (2 to 5) it has and recolour each stop. Assigning Farbverlauf sets the stop count.
 * Through the AnzahlStuetzpunkte setter, the gradient is resampled into evenly spaced stops and
 * one ColorPickerCombo is rebuilt per stop under the panel. Changing a picker writes its colour
 * back into the matching stop, and every change invalidates groupBox1, whose Paint handler redraws
 * AnzahlFarben bands from GetFarbe. On Load, combo entries needing more stops than AnzahlFarben
 * are removed.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Common.Graphics;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using GeoColor = BriveVik.Drawing.Color;
using ColorEditor = BriveVik.Common.TypeEditors.ColorEditor;

namespace BriveVik.Classify.WinForms.UI
{
    public partial class DlgFarbverlauf : Form, System.IServiceProvider
    {
        /// <summary>
        /// Current gradient. It is replaced wholesale by StuetzpunktanzahlAnwenden and edited in
        /// place by the colour pickers.
        /// </summary>
        private Verlauf<GeoColor> m_farbverlauf;
        /// <summary>
        /// Reentrancy counter. Setting comboBox1.SelectedIndex inside the AnzahlStuetzpunkte setter
        /// raises SelectedIndexChanged, which assigns AnzahlStuetzpunkte again. While this is above
        /// zero, that nested assignment returns at once.
        /// </summary>
        private int m_nSettingAnzahlStuetzpunkte = 0;

        public DlgFarbverlauf()
        {
            InitializeComponent();
            Icon = BriveVik.Common.AppHelper.ApplicationIcon.Icon;
        }

        private void DlgFarbverlauf_Load(object sender, EventArgs e)
        {
            UngueltigeStuetzpunktanzahlAusblenden();
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        int m_nAnzahlFarben = 20;
        /// <summary>
        /// Number of bands drawn across the panel. Assigning the same value does nothing; a new
        /// value only forces a repaint and does not re-filter the combo box.
        /// </summary>
        public int AnzahlFarben
        {
            get { return m_nAnzahlFarben; }
            set
            {
                if (value == AnzahlFarben)
                    return;
                m_nAnzahlFarben = value;
                groupBox1.Invalidate();
            }
        }

        private void groupBox1_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                ColorEditor ed = TypeEditorImplementations.CreateEditorInstance<ColorEditor>();
                {
                    for (int i = 0; i < this.AnzahlFarben; i++)
                    {
                        // Bands start at i*W/N with integer division and are one pixel wider than
                        // W/N, so rounding leaves no gaps. For example, W=205 and N=20 gives
                        // starts 0, 10, 20, … and width 11.
                        BriveVik.Drawing.Rectangle r = new BriveVik.Drawing.Rectangle(i * this.groupBox1.Width / this.AnzahlFarben,
                            0,
                        this.groupBox1.Width / this.AnzahlFarben + 1, this.groupBox1.Height);
                        var mtCol = GetFarbe(i);
                        ed.PaintValue(mtCol, e.Graphics.FromGDI(), r);
                    }
                }
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
            }
        }

        private void Abbrechen_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();            
        }

        private void OKRestoreVerteilung_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Starts at -1 so the first real assignment never equals the current value and always
        /// rebuilds.
        /// </summary>
        int m_nAnzahlStuetzpunkte = -1;
        private int AnzahlStuetzpunkte
        {
            get { return m_nAnzahlStuetzpunkte; }
            set 
            {
                if (value == AnzahlStuetzpunkte || m_nSettingAnzahlStuetzpunkte > 0)
                    return;
                // Fewer than two stops cannot describe a gradient with a start and an end, so such
                // values are rejected before any state changes.
                if (value < 2)
                    throw new ArgumentOutOfRangeException();
                m_nSettingAnzahlStuetzpunkte++;
                m_nAnzahlStuetzpunkte = value;
                // Combo index i stands for i+2 stops. The index is clamped to the entries still
                // present, for example 5 stops with only two entries left selects index 1.
                comboBox1.SelectedIndex = Math.Max(Math.Min(this.AnzahlStuetzpunkte - 2, comboBox1.Items.Count-1), 0);
                StuetzpunktanzahlAnwenden();
                AddColorPickers();
                
                m_nSettingAnzahlStuetzpunkte--;
            }
        }

        /// <summary>
        /// Builds a new gradient that keeps the old first and last colours at 0 and 1. It samples
        /// the old gradient at i/(n-1) for the inner stops. For n=4, the new stops sit at 0, 1/3,
        /// 2/3 and 1. The old gradient must already be set.
        /// </summary>
        private void StuetzpunktanzahlAnwenden()
        {
            Verlauf<GeoColor> neuerFarbverlauf = new Verlauf<GeoColor>();
            neuerFarbverlauf.AddStuetzpunkt(0, m_farbverlauf[0].Wert);
            neuerFarbverlauf.AddStuetzpunkt(1, m_farbverlauf[this.m_farbverlauf.Count - 1].Wert);
            for (int i = 1; i < this.AnzahlStuetzpunkte - 1; i++)
            {
                float rPos = (float)i / (this.AnzahlStuetzpunkte-1);
                GeoColor currCol = SpecialVerlaufInterpolation.GetColorInVerlauf(m_farbverlauf, rPos);
                neuerFarbverlauf.AddStuetzpunkt(rPos, currCol);
            }
            this.m_farbverlauf = neuerFarbverlauf;
            
            groupBox1.Invalidate();
        }

        private void AddColorPickers()
        {
            // Walks backwards so removing a picker does not shift controls not yet visited.
            for (int i = this.Controls.Count-1; i >= 0; i--)
            {
                ColorPickerCombo cp = this.Controls[i] as ColorPickerCombo;
                if (cp != null)
                {
                    this.Controls.Remove(cp);
                    cp.Dispose();
                }
            }
            BriveVik.Drawing.Size sz = new BriveVik.Drawing.Size(40, 20);
            for (int i = 0; i < this.AnzahlStuetzpunkte; i++)
            {
                ColorPickerCombo cp = new ColorPickerCombo();
                float rPos = (float)i / (this.AnzahlStuetzpunkte - 1);
                // The x offset spans the panel width minus the picker width, so the first picker
                // is flush with the panel's left edge and the last with its right edge.
                int locX = groupBox1.Left + (int)(rPos * (groupBox1.Width - sz.Width));
                cp.Color = SpecialVerlaufInterpolation.GetColorInVerlauf(m_farbverlauf, rPos);
                cp.Name = string.Format("Farbbutton_{0}", i);
                // The stop position is kept in Tag so ColorPicker_ColorChanged can find the stop
                // this picker edits.
                cp.Tag = rPos;
                cp.Size = sz.ToGDI();
                cp.Location = new System.Drawing.Point(locX, groupBox1.Bottom+6);
                cp.ColorChanged += new EventHandler(ColorPicker_ColorChanged);
                this.Controls.Add(cp);
            }
        }

        private void ColorPicker_ColorChanged(object sender, EventArgs e)
        {
            ColorPickerCombo cp = sender as ColorPickerCombo;
            if (cp == null)
                return;
            float rPos = Convert.ToSingle(cp.Tag);
            for (int i = 0; i < m_farbverlauf.AnzahlStuetzpunkte; i++)
            {
                // Positions are compared with a 0.01 tolerance because the Tag value and the
                // stored stop positions are separate float computations of i/(n-1).
                if ((Math.Abs(m_farbverlauf[i].Anteil - rPos) < 0.01f))
                {
                    m_farbverlauf[i].Wert = cp.Color;
                }
            }
            groupBox1.Invalidate();
        }

        public Verlauf<GeoColor> Farbverlauf
        {
            get { return m_farbverlauf; }
            set
            {
                m_farbverlauf = value;
                // Incoming gradients are clamped to 2–5 stops. A 9-stop gradient is resampled to
                // 5, and a 1-stop gradient to 2.
                this.AnzahlStuetzpunkte = Math.Max(2, Math.Min(5, m_farbverlauf.Count));
                groupBox1.Invalidate();
            }
        }

        public void UngueltigeStuetzpunktanzahlAusblenden()
        {
            List<object> garbage = new List<object>();
            // Stops at i>0, so index 0 (two stops) is always kept. With AnzahlFarben=3, the
            // entries for 5 and 4 stops are removed.
            for (int i = comboBox1.Items.Count - 1; i > 0; i--)
            {
                int nAnzahlStuetzpunkte = i + 2;
                if ((nAnzahlStuetzpunkte > 2) && (nAnzahlStuetzpunkte > AnzahlFarben))
                {
                    garbage.Add(comboBox1.Items[i]);
                }
            }
            foreach (object obj in garbage)
            {
                comboBox1.Items.Remove(obj);
            }
            // Brings the current stop count into 2..5 and not above AnzahlFarben. If that changes
            // it, the gradient is resampled.
            this.AnzahlStuetzpunkte = Math.Max(2, Math.Min(5, Math.Min(this.AnzahlStuetzpunkte, this.AnzahlFarben)));
        }

        public GeoColor GetFarbe(int i)
        {
            // Maps band i to 0..1. For 20 bands, i=19 gives 1.0. A single band gets the midpoint
            // 0.5, which avoids dividing by zero.
            float rPos = AnzahlFarben <= 1 ? 0.5f : (float)i / (AnzahlFarben-1);
            GeoColor farbe = SpecialVerlaufInterpolation.GetColorInVerlauf(m_farbverlauf, rPos);
            return farbe;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.AnzahlStuetzpunkte = comboBox1.SelectedIndex + 2;
        }

        /// <summary>
        /// Opens the brush editor with this form as service provider on a solid brush of cIn.
        /// setColor is called only when the editor returns a brush, and it receives that brush's
        /// representative colour.
        /// </summary>
        private void EditDirect(GeoColor cIn, Action<GeoColor> setColor)
        {
            BrushEditorWinforms editor = new BrushEditorWinforms();
            BriveVik.Drawing.Brush br = ((LTTypeEditor)editor).EditValue(this, new BriveVik.Drawing.SolidBrush(cIn)) as BriveVik.Drawing.Brush;
            if (br == null || setColor == null)
            {
                return;
            }
            GeoColor col = br.GetRepresentativeColor();
            setColor(col);
        }

        private void groupBox1_DoubleClick(object sender, EventArgs e)
        {
        }

        protected override object GetService(Type service)
        {
            // Supplies an editor service tied to groupBox1's bounds so type editors opened from
            // this form place their UI there.
            if (service == typeof(IWindowsFormsEditorService))
                return new ControlBasedWindowsFormsEditorService(this, this.groupBox1.Bounds);

            return base.GetService(service);
        }

        #region IServiceProvider Members

        /// <summary>
        /// Routes IServiceProvider lookups through the protected override above, so editors given
        /// this form get the same services.
        /// </summary>
        object System.IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        #endregion
    }
}
