namespace BriveVik.Maps.Analysis.Recordbased.Editors
{
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class RecordbasedAnalysisEditors_Resources {
        
    private static global::System.Resources.ResourceManager resourceMan;
        
    private static global::System.Globalization.CultureInfo resourceCulture;
        
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal RecordbasedAnalysisEditors_Resources() {
    }
        
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Recordbased.Editors.RecordbasedAnalysisEditors_Resources", typeof(RecordbasedAnalysisEditors_Resources).Assembly);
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
    
    internal static string EinheitlicheSymbole
    {
        get
        {
            return ResourceManager.GetString("EinheitlicheSymbole", resourceCulture);
        }
    }

    internal static string AmpelFast {
      get {
        return ResourceManager.GetString("AmpelFast", resourceCulture);
      }
    }
    
    internal static string AmpelSlow {
      get {
        return ResourceManager.GetString("AmpelSlow", resourceCulture);
      }
    }
    
    internal static string AmpelSlow2 {
      get {
        return ResourceManager.GetString("AmpelSlow2", resourceCulture);
      }
    }
    
    internal static string BenutzerDefBeschriftung_Linien {
      get {
        return ResourceManager.GetString("BenutzerDefBeschriftung_Linien", resourceCulture);
      }
    }
    
    internal static string BenutzerDefBeschriftung_Symbole {
      get {
        return ResourceManager.GetString("BenutzerDefBeschriftung_Symbole", resourceCulture);
      }
    }
    
    internal static string BenutzerDefBeschriftung_Texte {
      get {
        return ResourceManager.GetString("BenutzerDefBeschriftung_Texte", resourceCulture);
      }
    }
    
    internal static string Breite {
      get {
        return ResourceManager.GetString("Breite", resourceCulture);
      }
    }
    
    internal static string Details {
      get {
        return ResourceManager.GetString("Details", resourceCulture);
      }
    }
    
    internal static string Diagrammtext {
      get {
        return ResourceManager.GetString("Diagrammtext", resourceCulture);
      }
    }
    
    internal static string ErrPassendePageKlassifizierungNichtGefunden {
      get {
        return ResourceManager.GetString("ErrPassendePageKlassifizierungNichtGefunden", resourceCulture);
      }
    }

    internal static string Farbe {
      get {
        return ResourceManager.GetString("Farbe", resourceCulture);
      }
    }

    internal static string KumulierterDatenwert {
      get {
        return ResourceManager.GetString("KumulierterDatenwert", resourceCulture);
      }
    }
    
    internal static string Linienbeschriftung {
      get {
        return ResourceManager.GetString("Linienbeschriftung", resourceCulture);
      }
    }
    
    internal static string Rasterfaerbung {
      get {
        return ResourceManager.GetString("Rasterfaerbung", resourceCulture);
      }
    }
    
    internal static string Schrift {
      get {
        return ResourceManager.GetString("Schrift", resourceCulture);
      }
    }
    
    internal static string Schriftart {
      get {
        return ResourceManager.GetString("Schriftart", resourceCulture);
      }
    }
    
    internal static string Schriftgroesse {
      get {
        return ResourceManager.GetString("Schriftgroesse", resourceCulture);
      }
    }
    
    internal static string Strichlierung {
      get {
        return ResourceManager.GetString("Strichlierung", resourceCulture);
      }
    }
    
    internal static string Symboldefinition {
      get {
        return ResourceManager.GetString("Symboldefinition", resourceCulture);
      }
    }
    
    internal static string Symboltext {
      get {
        return ResourceManager.GetString("Symboltext", resourceCulture);
      }
    }
    
    internal static string Text {
      get {
        return ResourceManager.GetString("Text", resourceCulture);
      }
    }
    
    internal static string Tooltipps {
      get {
        return ResourceManager.GetString("Tooltipps", resourceCulture);
      }
    }
    
    internal static string Umkreis {
      get {
        return ResourceManager.GetString("Umkreis", resourceCulture);
      }
    }
    
    internal static string UngueltigeAnalyse {
      get {
        return ResourceManager.GetString("UngueltigeAnalyse", resourceCulture);
      }
    }
  }
}
