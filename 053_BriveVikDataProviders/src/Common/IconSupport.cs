/*
 * Icon provider that renders a supplied icon at the requested size and back colour, or falls back
 * to a cached, shared data-import image.
 */
using BriveVik.Common.Graphics;
using Resources = BriveVik.Common.Resources;
using BriveVik.Drawing;
using System.Drawing;

namespace BriveVik.Data.Providers.Common
{
    public class IconSupport : IIconProvider
    {
        IIcon m_smallBitmap;


        public IconSupport(IIcon smallBitmap)
        {
            this.m_smallBitmap = smallBitmap;
        }

        public IImage GetIcon(IconProviderArgs args)
        {
            // A null icon given to the constructor selects the shared fallback image on every
            // call.
            if (m_smallBitmap == null)
            {
                return XamlImageCache.Instance.GetBitmap(nameof(BriveVik.Common.Resources.Datenimport), Resources.Datenimport, args.Size, args.BackColor);

            }
            else
            {

                return m_smallBitmap.ToBitmap(args);

            }
        }
    }
}
