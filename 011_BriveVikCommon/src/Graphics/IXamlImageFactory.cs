/*
 * A factory creates XAML image objects. These load markup from a stream or a string, render
 * bitmaps of a given size and produce recolored copies.
 */
using System.IO;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics {
    public interface IXamlImageFactory {
        IXamlImageImpl CreateXamlImage();
    }

    public interface IXamlImageImpl {
        void Load(Stream s);

        void Load(string sXaml);

        IBitmap GetBitmap(Size s, bool realign);

        IXamlImageImpl GetTransformed(ColorTransformation ct);
    }
}
