namespace BriveVik.Classify.Properties {
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class Resources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Classify.Properties.Resources", typeof(Resources).Assembly);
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
    
    internal static string EditedFeature_Color {
      get {
        return ResourceManager.GetString("EditedFeature_Color", resourceCulture);
      }
    }
    
    internal static string EditedFeature_Combi {
      get {
        return ResourceManager.GetString("EditedFeature_Combi", resourceCulture);
      }
    }
    
    internal static string EditedFeature_Custom {
      get {
        return ResourceManager.GetString("EditedFeature_Custom", resourceCulture);
      }
    }
    
    internal static string EditedFeature_None {
      get {
        return ResourceManager.GetString("EditedFeature_None", resourceCulture);
      }
    }
    
    internal static string EditedFeature_Size {
      get {
        return ResourceManager.GetString("EditedFeature_Size", resourceCulture);
      }
    }
  }
}
