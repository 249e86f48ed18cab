using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class OrganigramCommands_Resources
    {
        internal OrganigramCommands_Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(OrganigramCommands_Resources.resourceMan, null))
                {
                    ResourceManager resourceManager = new ResourceManager("BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands.OrganigramCommands_Resources", typeof(OrganigramCommands_Resources).Assembly);
                    OrganigramCommands_Resources.resourceMan = resourceManager;
                }
                return OrganigramCommands_Resources.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return OrganigramCommands_Resources.resourceCulture;
            }
            set
            {
                OrganigramCommands_Resources.resourceCulture = value;
            }
        }

        internal static string AnzahlBausteineZeigen
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("AnzahlBausteineZeigen", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string AnzahlStandorteZeigen
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("AnzahlStandorteZeigen", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string GebietsnamenZeigen
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("GebietsnamenZeigen", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string GebietsnummernZeigen
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("GebietsnummernZeigen", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string GrundbausteineAnzeigen
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("GrundbausteineAnzeigen", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string OrganigrammKopieren
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("OrganigrammKopieren", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string SortByKey
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("SortByKey", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string SortByName
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("SortByName", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string SortNordSued
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("SortNordSued", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string SortWestOst
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("SortWestOst", OrganigramCommands_Resources.resourceCulture);
            }
        }

        internal static string SperrungenZeigen
        {
            get
            {
                return OrganigramCommands_Resources.ResourceManager.GetString("SperrungenZeigen", OrganigramCommands_Resources.resourceCulture);
            }
        }

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;
    }
}
