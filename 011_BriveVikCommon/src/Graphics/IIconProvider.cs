/*
 * Returns an icon image for the request described by its arguments.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics {
    public interface IIconProvider {
        IImage GetIcon(IconProviderArgs args);
    }
}
