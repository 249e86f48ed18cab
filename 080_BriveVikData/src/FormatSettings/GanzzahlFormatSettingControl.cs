/*
 * Shows a GanzzahlFormatSetting's separator flag in a checkbox on Load and writes every checkbox
 * change straight back into that instance. m_Setting must come through the second constructor
 * before the page loads.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.FormatSettings
{
    public partial class GanzzahlFormatSettingControl : WizardPage
    {
        GanzzahlFormatSetting m_Setting;

        public GanzzahlFormatSettingControl()
        {
            InitializeComponent();
        }
        public GanzzahlFormatSettingControl(GanzzahlFormatSetting setting)
            : this()
        {
            this.m_Setting = setting;
        }

        private void GanzzahlFormatSettingControl_Load(object sender, EventArgs e)
        {
            this.chkTausendertrennzeichen.Checked = this.m_Setting.TausenderTrennzeichen;
        }

        private void chkTausendertrennzeichen_CheckedChanged(object sender, EventArgs e)
        {
            this.m_Setting.TausenderTrennzeichen = this.chkTausendertrennzeichen.Checked;
        }
    }
}
