/*
 * Maps one color to another, as used by IXamlImageImpl.GetTransformed.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics {
    public delegate Color ColorTransformation(Color c);
}
