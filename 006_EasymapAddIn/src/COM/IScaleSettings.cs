/*
 * Exposes scale settings to COM clients: a range switch with integer minimum and maximum, a float
 * size scaling weight, and three read-only current scale values as doubles.
 */
namespace Easymap.AddIn.COM {
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.Common.Graphics;
    using Easymap.AddIn.Elements;
    using Easymap.AddIn.Mapping;

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IScaleSettings {
        bool ScaleRangeEnabled { get; set; }
        int ScaleRangeMin { get; set; }
        int ScaleRangeMax { get; set; }
        float SizeScalingWeight { get; set; }
        double CurrentScale { get; }
        double CurrentPhysicalScale { get; }
        double CurrentDisplayScale { get; }

    }
}
