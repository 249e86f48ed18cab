/*
 * A map-object wrapper used for shape output. Apart from the attributes on the class, its only
 * behaviour of its own is choosing the editor page mode at construction; everything else comes
 * from EMMapObjectWrapper.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Web;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.GDI.Rtf;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.PhysicalMap;
using BriveVik.Maps.Providers.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scriptable;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    [PreventNumbering]
    [BriveVik.WindowlessComponents.Special.Predefined.DisallowUIChangeCaption]
    [BriveVik.Common.Hierarchy.HideNode]
    [System.ComponentModel.Editor(typeof(PropertyPageEditors.EMShapeOutputElementEditor), typeof(WinformsPropertyPageEditor))]
    public class EMShapeOutputElement : EMMapObjectWrapper
    {
        /// <summary>
        /// After the base constructor has run, each new instance gets EditorPageMode set to
        /// Allgemein.
        /// </summary>
        public EMShapeOutputElement()
        {
            EditorPageMode = EditorPageModes.Allgemein;
        }
    }
}
