using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriveVik.Maps.Providers.Styles
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class UnitsConverter_Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal UnitsConverter_Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    var manager = new ResourceManager("BriveVik.Maps.Providers.Styles.UnitsConverter_Resources", typeof(UnitsConverter_Resources).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Units_Coordinates
        {
            get { return ResourceManager.GetString("Units_Coordinates", resourceCulture); }
        }

        internal static string Units_MetersOnEarth
        {
            get { return ResourceManager.GetString("Units_MetersOnEarth", resourceCulture); }
        }

        internal static string Units_Points
        {
            get { return ResourceManager.GetString("Units_Points", resourceCulture); }
        }
    }
}
