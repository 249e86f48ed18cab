using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.MapViewHelper.Kartenexport
{
    ///  <summary>
    ///  Stellt eine Möglichkeit bereit, die Kartenausgabe physisch zu verhindern.
    ///  </summary>
    public interface IExportPermissions
    {
        /// <summary>
        /// Gibt false zurück, wenn der Export verhindert werden muß.
        /// </summary>
        bool IsAllowed(GeographicLayer gl, IPhysicalMapCreator mapCreator);
    }

    /// <summary>
    /// Stellt eine Möglichkeit bereit, die Kartenausgabe physisch zu verhindern.
    /// </summary>
    public interface IExportPermissions2
    {
        /// <summary>
        /// Gibt false zurück, wenn der Export verhindert werden muß.
        /// </summary>
        bool IsAllowed(IWin32Window parent, GeographicLayer gl, IPhysicalMapCreator mapCreator);
    }
}
