/*
 * Describes a logical layer for display. When both the layer's physical layer and that layer's
 * physical map give a BrowseResult, it sets the icon, the caption from the layer's description,
 * and categories from the map's combined path. In any other case, GetTypeDescription hands the
 * object to UITypeDescriptor.Default.
 */
using System;
using System.Linq;
using BriveVik.Common.UIElements;
using BriveVik.Common;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Browsing.UIDescriptor
{
    public class LayerUIDescriptor : UITypeDescriptor
    {
        public static readonly UITypeDescriptor Default = new LayerUIDescriptor();

        public override bool GetTypeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            // Any failed check returns false before desc is changed, so the default descriptor
            // always gets an untouched description.
            if (GetLogicalLayerModeDescription(desc, obj, context, imageSize, noImage))
                return true;
            return UITypeDescriptor.Default.GetTypeDescription(desc, obj, context, imageSize, noImage);
        }

        private bool GetLogicalLayerModeDescription(TypeDescription desc, object obj, object context, Size imageSize, bool noImage)
        {
            ILogicalLayer lol = obj as ILogicalLayer;
            if (lol == null)
                return false;

            IHasBrowseResult hbrLayer = lol.PhysicalLayer as IHasBrowseResult;
            if (hbrLayer == null)
                return false;

            IHasBrowseResult hbrRaster = lol.PhysicalLayer.PhysicalMap as IHasBrowseResult;
            if (hbrRaster == null)
                return false;

            BrowseResult brLayer = hbrLayer.GetBrowseResult();
            if (brLayer == null)
                return false;

            BrowseResult brRaster = hbrRaster.GetBrowseResult();
            if (brRaster == null)
                return false;

            if (!noImage && brLayer.image != BrowseResultImageTypes.Empty)
            {
                // The icon is rendered when requested, at the size and background the provider
                // passes in, always with the expanded image variant.
                desc.SetIconProvider(new Common.Graphics.StaticImageIconProvider(
                    args => BrowseResultImageList.GetImage(brLayer.image, true, args.Size, args.BackColor)), imageSize);
            }
            desc.Caption = brLayer.description;
            if (BrowseResugaltaTix.GetCombinedPath(brRaster) != null)
            {
                // Inserting the reversed parts at index 0 keeps path order and puts them before
                // any existing categories: parts ["Base","Style","Layer"] are inserted as Layer,
                // Style, Base and end up as Base, Style, Layer.
                foreach (var s in Enumerable.Reverse(BrowseResugaltaTix.GetCombinedPath(brRaster).GetPathParts()))
                {
                    // GetPathParts already decodes, so each part is used as it is.
                    desc.Categories.Insert(0, new TypeDescription(s, null));
                }
            }
            desc.SkipCategoriesHint = 1;
            return true;
        }
    }
}
