/*
 * Supplies icons either from one fixed image or from a function of the request arguments. GetIcon
 * always calls the stored function. Image is set only by the image constructor and stays null when
 * a function is given.
 */
using BriveVik.Drawing;
using System;

namespace BriveVik.Common.Graphics {
    public class StaticImageIconProvider : IIconProvider {

        private Func<IconProviderArgs, IImage> _ImageFunc;

        public IImage Image { get; private set; }

        public StaticImageIconProvider(IImage image) {
            Image = image;
            // The fixed image is wrapped in a function, so GetIcon needs no separate case for it.
            _ImageFunc = (args) => image;
        }
        public StaticImageIconProvider(Func<IconProviderArgs, IImage> func) {
            _ImageFunc = func;
        }


        public IImage GetIcon(IconProviderArgs args) {
            return _ImageFunc(args);
        }
    }
}
