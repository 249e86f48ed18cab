using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using Registry = BriveVik.Common.Registry.Registry;

namespace BriveVik.Easymap.App.Dialogs.FistStart
{
    /// <summary>
    /// First-start page on which the user chooses how map updates are handled: installed
    /// automatically or only after asking. The choice is kept in the settings
    /// ("Settings", "MapUpdatePolicy") when the page is left with Next or Finish.
    /// </summary>
    public class pageSelectUpdatePolicy : WizardPage
    {
        private const string RegistrySection = "Settings";
        private const string RegistryKey = "MapUpdatePolicy";

        /// <summary>
        /// How map updates are handled.
        /// </summary>
        public enum UpdatePolicies
        {
            Automatisch = 0,
            Nachfragen = 1
        }

        private readonly RadioButton radioAutomatisch;
        private readonly RadioButton radioNachfragen;

        public pageSelectUpdatePolicy()
        {
            Caption = "Kartenaktualisierungen";
            Description = "Wählen Sie, wie neue Kartenstände installiert werden.";

            radioAutomatisch = new RadioButton { Text = "Kartenaktualisierungen automatisch installieren", AutoSize = true, Dock = DockStyle.Top };
            radioNachfragen = new RadioButton { Text = "Vor jeder Kartenaktualisierung nachfragen", AutoSize = true, Dock = DockStyle.Top };
            Controls.Add(radioNachfragen);
            Controls.Add(radioAutomatisch);

            UpdatePolicy = (UpdatePolicies)Registry.Default.ReadValue(RegistrySection, RegistryKey, (int)UpdatePolicies.Nachfragen);
        }

        /// <summary>
        /// The policy chosen on the page.
        /// </summary>
        public UpdatePolicies UpdatePolicy
        {
            get { return radioAutomatisch.Checked ? UpdatePolicies.Automatisch : UpdatePolicies.Nachfragen; }
            set
            {
                radioAutomatisch.Checked = value == UpdatePolicies.Automatisch;
                radioNachfragen.Checked = value != UpdatePolicies.Automatisch;
            }
        }

        protected override bool OnPageApply(ApplyReasons r)
        {
            if (!Skip)
            {
                Registry.Default.WriteValue(RegistrySection, RegistryKey, (int)UpdatePolicy);
            }
            return base.OnPageApply(r);
        }
    }
}
