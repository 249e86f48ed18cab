namespace BriveVik.Maps.Providers.OgcApi.Properties
{
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          var manager = new global::System.Resources.ResourceManager("BriveVik.Maps.Providers.OgcApi.Properties.Resources", typeof(Resources).Assembly);
          resourceMan = manager;
        }
        return resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string etwa
    {
      get { return ResourceManager.GetString("etwa", resourceCulture); }
    }

    internal static byte[] ImageNotFound
    {
      get
      {
        object obj = ResourceManager.GetObject("ImageNotFound", resourceCulture);
        return (byte[])obj;
      }
    }

    internal static string Internetkarte
    {
      get { return ResourceManager.GetString("Internetkarte", resourceCulture); }
    }

    internal static string Rasterkacheln
    {
      get { return ResourceManager.GetString("Rasterkacheln", resourceCulture); }
    }
  }
}
