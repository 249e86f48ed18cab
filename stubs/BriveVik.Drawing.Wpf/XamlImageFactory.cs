// Stand-in for the product's WPF XAML icon renderer (BriveVik.Drawing.Wpf.XamlImageFactory), which can't be had and
// whose WPF doesn't run on Mono. No renderer is rebuilt: the images it creates keep their XAML and give blank
// (transparent) bitmaps of the requested size.
using BriveVik.Common.Graphics;

namespace BriveVik.Drawing.Wpf
{
    /// <summary>
    /// Created by XamlImage (032) through its assembly-qualified name.
    /// </summary>
    public class XamlImageFactory : IXamlImageFactory
    {
        public IXamlImageImpl CreateXamlImage()
        {
            return new XamlImageImpl();
        }
    }
}
