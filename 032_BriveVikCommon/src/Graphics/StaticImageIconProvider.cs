/*
 * Returns an icon from either a fixed image or a function of the request arguments.
 */
using BriveVik.Drawing;
using BriveVik.Resources;
using System;

namespace BriveVik.Common.Graphics
{



    public class StaticImageIconProvider : IIconProvider
    {

        private Func<IconProviderArgs, IImage> _ImageFunc;


        public IImage Image { get; private set; }

        public StaticImageIconProvider(IImage image)
        {
            this.Image = image;
            _ImageFunc = (args) => image;
        }

        /// <summary>
        /// Built from a function, Image stays null, and GetIcon calls func on every request.
        /// </summary>
        public StaticImageIconProvider(Func<IconProviderArgs, IImage> func)
        {
            _ImageFunc = func;
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            return _ImageFunc(args);
        }
    }
}
