namespace BriveVik.Classify {
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class Klassifizierung_Resources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Klassifizierung_Resources() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Classify.Klassifizierung_Resources", typeof(Klassifizierung_Resources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }

    internal static string Klasse
    {
      get
      {
        return ResourceManager.GetString("Klasse", resourceCulture);
      }
    }

    internal static string Klassenlos {
      get {
        return ResourceManager.GetString("Klassenlos", resourceCulture);
      }
    }

    internal static string KlassenlosProportionalDataChangeModes_MaintainMaximumSize {
      get {
        return ResourceManager.GetString("KlassenlosProportionalDataChangeModes_MaintainMaximumSize", resourceCulture);
      }
    }
    
    internal static string KlassenlosProportionalDataChangeModes_MaintainProportionalFactor {
      get {
        return ResourceManager.GetString("KlassenlosProportionalDataChangeModes_MaintainProportionalFactor", resourceCulture);
      }
    }
    
    internal static string NichtKlassifiziert {
      get {
        return ResourceManager.GetString("NichtKlassifiziert", resourceCulture);
      }
    }
    
    internal static string Werteklassen {
      get {
        return ResourceManager.GetString("Werteklassen", resourceCulture);
      }
    }
  }
}
