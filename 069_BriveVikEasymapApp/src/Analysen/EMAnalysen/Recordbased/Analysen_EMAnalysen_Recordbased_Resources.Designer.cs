using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Recordbased
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [DebuggerNonUserCode]
  internal class Analysen_EMAnalysen_Recordbased_Resources
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal Analysen_EMAnalysen_Recordbased_Resources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          var manager = new ResourceManager("BriveVik.Easymap.App.Analysen.EMAnalysen.Recordbased.Analysen_EMAnalysen_Recordbased_Resources", typeof(Analysen_EMAnalysen_Recordbased_Resources).Assembly);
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

    internal static string Err_Credits_verbraucht
    {
      get { return ResourceManager.GetString("Err_Credits_verbraucht", resourceCulture); }
    }

    internal static string FeatureIsolinienKeyDescription
    {
      get { return ResourceManager.GetString("FeatureIsolinienKeyDescription", resourceCulture); }
    }
  }
}
