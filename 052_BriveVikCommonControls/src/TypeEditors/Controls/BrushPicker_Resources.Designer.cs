namespace BriveVik.Common.Controls.TypeEditors.Controls;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[DebuggerNonUserCode]
internal class BrushPicker_Resources {

    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal BrushPicker_Resources() {
    }

    /// <summary>
    ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                ResourceManager temp = new ResourceManager("BriveVik.Common.Controls.TypeEditors.Controls.BrushPicker_Resources", typeof(BrushPicker_Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
    ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }

    internal static string Fuelleffekte {
        get {
            return ResourceManager.GetString("Fuelleffekte", resourceCulture);
        }
    }

    internal static string KeineFuellung {
        get {
            return ResourceManager.GetString("KeineFuellung", resourceCulture);
        }
    }

    internal static string PaletteLaden {
        get {
            return ResourceManager.GetString("PaletteLaden", resourceCulture);
        }
    }

    internal static string StandardWiederherstellen {
        get {
            return ResourceManager.GetString("StandardWiederherstellen", resourceCulture);
        }
    }

    internal static string WeitereFarben {
        get {
            return ResourceManager.GetString("WeitereFarben", resourceCulture);
        }
    }
}
