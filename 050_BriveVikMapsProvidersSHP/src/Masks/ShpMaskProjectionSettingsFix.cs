/*
 * Two static repair routines for shape masks loaded without some of their identity data.
 * ShapeMaskFix1 takes projection settings from the loaded defining layer, but only when the mask's
 * bounding box lies inside that layer's extent. ShapeMaskFix2 fills in the unique file name,
 * either from the stored file alone or with a suggested replacement path. Masks of other types or
 * without geometry are left untouched.
 */
using System.IO;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.SHP.Masks
{
    public static class ShapeMaskFix1
    {
        /// <summary>
        /// workaround for the fact that the maskRegion did store the projectionsettings not before 1.7.21.0
        /// </summary>
        public static void FixMask(IMask m)
        {
            if (!(m is ShpMask shpMask))
            {
                return;
            }
            if (shpMask.Mask == null)
            {
                return;
            }
            if (shpMask.ProjectionSettings != null)
            {
                return;
            }
            if (string.IsNullOrEmpty(shpMask.DefiningFileName))
            {
                return;
            }
            // The layer is looked up by the full combined name first, then by its bare file name.
            var pfn = LayerPool.GetCombinedPseudoFileName(shpMask.DefiningFileName, shpMask.DefiningLayerName);
            var layer = LayerPool.Instance.GetMap(pfn) ?? LayerPool.Instance.GetMap(Path.GetFileName(pfn));
            if (layer == null)
            {
                return;
            }
            var le = layer.GetExtents();
            var mme = shpMask.Mask.BoundingBox;
            // The mask must lie fully inside the layer: with layer extent (0,0,100,100) and mask
            // box (10,10,20,20) the intersection equals the mask box and the settings are
            // assigned; a mask box (90,90,20,20) intersects as (90,90,10,10) and the method
            // returns.
            var intersec = RectangleF.Intersect(le, mme);
            if (intersec != mme)
            {
                return;
            }
            shpMask.ProjectionSettings = (SpatialReference)layer.ProjectionSettings;
        }
    }

    public static class ShapeMaskFix2
    {
        public static void FixMask(IMask m)
        {
            if (!(m is ShpMask shpMask))
            {
                return;
            }
            if (shpMask.Mask == null)
            {
                return;
            }
            // Passing null means that only the stored file name is checked and no replacement path
            // is considered.
            shpMask.FixUniqueFileName(null);
        }

        /// <summary>
        /// Damit können Filter in DXF auf ein anderes SHP-Layer angewendet werden, wenn der Namen der SHP-Layer im DXF stimmt
        /// </summary>
        public static void FixMaskMitVorschlag(IMask m, string possibleNewName)
        {
            if (!(m is ShpMask shpMask))
            {
                return;
            }
            if (shpMask.Mask == null)
            {
                return;
            }
            // The suggestion is used only when the stored file is missing and both paths share the
            // same bare file name.
            shpMask.FixUniqueFileName(possibleNewName);
        }

    }
}
