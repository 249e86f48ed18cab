using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Dialogs.PageSetup
{
    /// <summary>
    /// Chooses the page orientation (portrait or landscape) and, when <see cref="ShowAutodetect"/>
    /// is set, offers automatic detection. While <see cref="Autodetect"/> is on, the orientation
    /// buttons are disabled. With <see cref="AutoChangeAutoDetect"/> set, choosing an orientation
    /// by hand switches automatic detection off.
    /// </summary>
    [DefaultEvent(nameof(LandscapeChanged))]
    public class PageOrientationControl : UserControl
    {
        private readonly RadioButton rbHochformat;
        private readonly RadioButton rbQuerformat;
        private readonly CheckBox cbAutodetect;
        private bool m_updating;

        public PageOrientationControl()
        {
            rbHochformat = new RadioButton
            {
                Text = "Hochformat",
                Image = global::BriveVik.Easymap.Controls.Properties.Resources.Orientation_Hochformat,
                ImageAlign = System.Drawing.ContentAlignment.MiddleLeft,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                AutoSize = true,
                Checked = true,
                Location = new System.Drawing.Point(3, 3)
            };
            rbQuerformat = new RadioButton
            {
                Text = "Querformat",
                Image = global::BriveVik.Easymap.Controls.Properties.Resources.Orientation_Querformat,
                ImageAlign = System.Drawing.ContentAlignment.MiddleLeft,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                AutoSize = true,
                Location = new System.Drawing.Point(3, 40)
            };
            cbAutodetect = new CheckBox
            {
                Text = "Automatisch",
                AutoSize = true,
                Location = new System.Drawing.Point(3, 77),
                Visible = false
            };
            rbHochformat.CheckedChanged += Orientation_CheckedChanged;
            rbQuerformat.CheckedChanged += Orientation_CheckedChanged;
            cbAutodetect.CheckedChanged += Autodetect_CheckedChanged;
            Controls.Add(rbHochformat);
            Controls.Add(rbQuerformat);
            Controls.Add(cbAutodetect);
        }

        /// <summary>
        /// Raised when the orientation changes, by hand or through <see cref="Landscape"/>.
        /// </summary>
        public event EventHandler LandscapeChanged;

        /// <summary>
        /// Raised when automatic detection is switched on or off.
        /// </summary>
        public event EventHandler AutodetectChanged;

        [DefaultValue(false)]
        public bool Landscape
        {
            get { return rbQuerformat.Checked; }
            set
            {
                if (value == Landscape) return;
                m_updating = true;
                try
                {
                    rbQuerformat.Checked = value;
                    rbHochformat.Checked = !value;
                }
                finally
                {
                    m_updating = false;
                }
                LandscapeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [DefaultValue(false)]
        public bool Autodetect
        {
            get { return cbAutodetect.Checked; }
            set { cbAutodetect.Checked = value; }
        }

        /// <summary>
        /// Whether the automatic detection can be chosen here.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowAutodetect
        {
            get { return cbAutodetect.Visible; }
            set { cbAutodetect.Visible = value; }
        }

        /// <summary>
        /// Whether choosing an orientation by hand switches automatic detection off.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoChangeAutoDetect { get; set; }

        private void Orientation_CheckedChanged(object sender, EventArgs e)
        {
            // Each change of the pair raises two CheckedChanged events; only the newly checked
            // button reports it.
            if (m_updating || !((RadioButton)sender).Checked) return;
            if (AutoChangeAutoDetect && Autodetect)
                Autodetect = false;
            LandscapeChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Autodetect_CheckedChanged(object sender, EventArgs e)
        {
            rbHochformat.Enabled = !cbAutodetect.Checked;
            rbQuerformat.Enabled = !cbAutodetect.Checked;
            AutodetectChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
