/*
 * Builds the texts shown in the map change grid: a component's path or caption, and a physical
 * layer's display string and tooltip. The layer and map methods return "#FEHLER" instead of
 * throwing when the layer or its map is missing.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Components;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.UI
{
    static class UIHelper
    {
        public static string GetComponentPath(object obj)
        {
            if (obj is WindowlessComponent)
            {
                return ((WindowlessComponent)obj).Path;
            }
            else
            {
                // Wrapped logical layers get their caption plus the GO_Grundbausteine resource in
                // parentheses. Other components give their caption, and anything else falls back
                // to ToString.
                if (obj is Common.ComponentModel.ILTComponent && obj is LogicalLayerComponentWrapper)
                {
                    return ((Common.ComponentModel.ILTComponent)obj).Caption + " (" + MapChange_Resources.GO_Grundbausteine + ")";
                }
                if (obj is BriveVik.Common.ComponentModel.ILTComponent)
                {
                    return ((BriveVik.Common.ComponentModel.ILTComponent)obj).Caption;
                }
            }
            return obj.ToString();
        }

        public static string GetDisplayString(IPhysicalLayer layer)
        {
            if (layer?.PhysicalMap == null)
                return "#FEHLER";

            // The browse result path is preferred when the layer offers one and it is not empty.
            // Otherwise the text is the map file name, " > " and the layer name.
            var br = (layer as IHasBrowseResult)?.GetBrowseResult();
            if (br != null)
            {
                var s = BrowseResugaltaTix.GetDisplayPath(br, false);
                if(!string.IsNullOrEmpty(s))
                    return BrowseResugaltaTix.GetDisplayPath(br, false);
            }
            return layer.PhysicalMap.Filename + " > " + layer.Name;
        }

        public static string GetToolTipText(IPhysicalLayer layer)
        {
            if (layer?.PhysicalMap == null)
                return "#FEHLER";

            return GetToolTipText(layer.PhysicalMap) + " > " + layer.Name;
        }

        public static string GetToolTipText(IPhysicalMap pm)
        {
            if (pm == null)
                return "#FEHLER";
            return pm.GeoDataFormat?.Name + ": " + pm.GetDisplayFileName();
        }

    }
}
