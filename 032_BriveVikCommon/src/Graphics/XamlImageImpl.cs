/*
 * Interfaces for creating XAML-based images, loading their markup from a stream or string,
 * rendering bitmaps and deriving color-transformed copies.
 */
using System.IO;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
    public interface IXamlImageFactory
    {
        IXamlImageImpl CreateXamlImage();
    }

    public interface IXamlImageImpl
    {
        void Load(Stream s);
        void Load(string sXaml);
        IBitmap GetBitmap(Size s, bool realign);

        IXamlImageImpl GetTransformed(ColorTransformation ct);
    }
}
