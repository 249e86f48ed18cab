/*
 * Provides the property-page editor for PolygonLayer. EditorFor registers it, and the base class
 * checks layers against GetLayerType and forwards the Fuellung resource as the page name.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Providers.SHP.Layer;

namespace BriveVik.Maps.Providers.SHP.Winforms.Layer
{
    [EditorFor(typeof(PolygonLayer), typeof(WinformsPropertyPageEditor))]
    public class PolygonLayerEditor : ShpLogicalLayerEditorBase
    {
        /// <summary>
        /// The base class uses IsAssignableFrom, so subclasses of PolygonLayer are accepted as
        /// well.
        /// </summary>
        protected override Type GetLayerType()
        {
            return typeof(PolygonLayer);
        }

        protected override String GetLayerLayoutName()
        {
            return Layer_Resources.Fuellung;
        }
    }   
}
