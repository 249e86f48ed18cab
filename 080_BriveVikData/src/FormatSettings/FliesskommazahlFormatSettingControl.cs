/*
 * Edits a FliesskommazahllFormatSetting in place. Load copies Dezimalstellen and the separator
 * flag into the spinner and checkbox. Each change event then writes the new value straight back
 * into the same instance, so there is no separate apply step.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.FormatSettings
{
    public partial class FliesskommazahlFormatSettingControl : WizardPage
    {
        FliesskommazahllFormatSetting m_Setting;

        public FliesskommazahlFormatSettingControl()
        {
            InitializeComponent();
        }
        public FliesskommazahlFormatSettingControl(FliesskommazahllFormatSetting zahlFormatSetting)
            : this()
        {
            this.m_Setting = zahlFormatSetting;
        }

        /// <summary>
        /// m_Setting must come from the second constructor; with the parameterless one it is null
        /// here.
        /// </summary>
        private void ZahlFormatSettingControl_Load(object sender, EventArgs e)
        {
            this.numDezimalstellen.Value = m_Setting.Dezimalstellen;
            this.chkTausendertrennzeichen.Checked = m_Setting.Tausendertrennzeichen;
        }
        private void chkTausendertrennzeichen_CheckedChanged(object sender, EventArgs e)
        {
            this.m_Setting.Tausendertrennzeichen = this.chkTausendertrennzeichen.Checked;
        }
        private void numDezimalstellen_ValueChanged(object sender, EventArgs e)
        {
            this.m_Setting.Dezimalstellen = Convert.ToInt32(this.numDezimalstellen.Value);
        }

    }
}
