namespace BriveVik.Data.Common.Winforms.Views.Editors {
  
  
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  internal class ViewEditorResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ViewEditorResources() {
    }
    
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Data.Common.Winforms.Views.Editors.ViewEditorResources", typeof(ViewEditorResources).Assembly);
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
    
    internal static string DefaultCalculatedColumnCaption {
      get {
        return ResourceManager.GetString("DefaultCalculatedColumnCaption", resourceCulture);
      }
    }
    
    internal static string ErrReadingView {
      get {
        return ResourceManager.GetString("ErrReadingView", resourceCulture);
      }
    }
    
    internal static string txtAdd {
      get {
        return ResourceManager.GetString("txtAdd", resourceCulture);
      }
    }
    
    internal static string txtClose {
      get {
        return ResourceManager.GetString("txtClose", resourceCulture);
      }
    }
  }
}
