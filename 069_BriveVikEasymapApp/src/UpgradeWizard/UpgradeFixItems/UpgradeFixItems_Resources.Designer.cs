namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class UpgradeFixItems_Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal UpgradeFixItems_Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems.UpgradeFixItems_Resources", typeof(UpgradeFixItems_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Analyse
        {
            get { return ResourceManager.GetString("Analyse", resourceCulture); }
        }

        internal static string MsgUpgradeFix3
        {
            get { return ResourceManager.GetString("MsgUpgradeFix3", resourceCulture); }
        }

        internal static string MsgUpgradeFix8_MsgHdr
        {
            get { return ResourceManager.GetString("MsgUpgradeFix8_MsgHdr", resourceCulture); }
        }

        internal static string MsgUpgradeFix8_MsgInvAggMode
        {
            get { return ResourceManager.GetString("MsgUpgradeFix8_MsgInvAggMode", resourceCulture); }
        }

        internal static string WarningBetaDescription
        {
            get { return ResourceManager.GetString("WarningBetaDescription", resourceCulture); }
        }

        internal static string WarningBetaTitle
        {
            get { return ResourceManager.GetString("WarningBetaTitle", resourceCulture); }
        }
    }
}
