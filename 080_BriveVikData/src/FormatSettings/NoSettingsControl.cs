/*
 * A wizard page holding only a resource-defined label; the second constructor keeps a reference to
 * the given format setting.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.FormatSettings
{
    public partial class NoSettingsControl : WizardPage
    {
        IFormatSetting m_FormatSetting;

        public NoSettingsControl()
        {
            InitializeComponent();
        }
        public NoSettingsControl(IFormatSetting formatSetting)
            : this()
        {
            this.m_FormatSetting = formatSetting;
        }
    }
}
