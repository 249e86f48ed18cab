using BriveVik.Drawing;

namespace BriveVik.Common.Graphics {
    public enum GeographicCombinedPenStyle {
        // First are standard Pen.DashStyles
        Solid = 0,
        Dash = 1,
        DashDot = 3,
        Dot = 2,
        DashDotDot = 4,

        Highway = 100,
        Street = 101,
        Railway = 102,

        // The combined styles under their generic names: 4 and 5 combined, 6 combined and dashed.
        Custom4 = Highway,
        Custom5 = Street,
        Custom6 = Railway,
    }

    public interface IGeographicCombinedPenStyleProvider {
        bool IsStyleSupported(GeographicCombinedPenStyle gcps);
    }
}
