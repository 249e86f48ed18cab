using System.Text;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Analysis.Common.Converters;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResour" +
"ceBuilder", "16.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
internal class Common_Converters_Resources {

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Common_Converters_Resources() {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Maps.Analysis.Common.Converters.Common_Converters_Resources", typeof(Common_Converters_Resources).Assembly);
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

    internal static string DoRealizeCurrentMeasurementFactorConverter_False {
        get {
            return ResourceManager.GetString("DoRealizeCurrentMeasurementFactorConverter_False", resourceCulture);
        }
    }

    internal static string DoRealizeCurrentMeasurementFactorConverter_True {
        get {
            return ResourceManager.GetString("DoRealizeCurrentMeasurementFactorConverter_True", resourceCulture);
        }
    }

    internal static string RangeTypes_Distance {
        get {
            return ResourceManager.GetString("RangeTypes_Distance", resourceCulture);
        }
    }

    internal static string RangeTypes_Time {
        get {
            return ResourceManager.GetString("RangeTypes_Time", resourceCulture);
        }
    }

    internal static string TransportModes_Bicyle {
        get {
            return ResourceManager.GetString("TransportModes_Bicyle", resourceCulture);
        }
    }

    internal static string TransportModes_Car {
        get {
            return ResourceManager.GetString("TransportModes_Car", resourceCulture);
        }
    }

    internal static string TransportModes_Pedestrian {
        get {
            return ResourceManager.GetString("TransportModes_Pedestrian", resourceCulture);
        }
    }

    internal static string TransportModes_PublicTransport {
        get {
            return ResourceManager.GetString("TransportModes_PublicTransport", resourceCulture);
        }
    }

    internal static string TransportModes_Truck {
        get {
            return ResourceManager.GetString("TransportModes_Truck", resourceCulture);
        }
    }
}
