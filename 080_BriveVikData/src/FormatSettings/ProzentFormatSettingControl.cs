/*
 * Edits a ProzentFormatSetting's decimal places in place: Load puts the count into the spinner,
 * and every ValueChanged writes it back, so the page has no separate apply step.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.FormatSettings
{
    public partial class ProzentFormatSettingControl : WizardPage
    {
        ProzentFormatSetting m_Setting;

        public ProzentFormatSettingControl()
        {
            InitializeComponent();
        }
        public ProzentFormatSettingControl(ProzentFormatSetting prozentFormatSetting)
            : this()
        {
            this.m_Setting = prozentFormatSetting;
        }

        private void BooleanFormatSettingControl_Load(object sender, EventArgs e)
        {
            // A count outside the spinner's Minimum and Maximum makes this assignment throw
            // ArgumentOutOfRangeException.
            this.numDezimalstellen.Value = this.m_Setting.Dezimalstellen;
        }

        private void numDezimalstellen_ValueChanged(object sender, EventArgs e)
        {
            this.m_Setting.Dezimalstellen = Convert.ToInt32(this.numDezimalstellen.Value);
        }
    }
}
