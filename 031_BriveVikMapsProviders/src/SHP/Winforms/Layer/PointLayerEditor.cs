/*
 * Provides the property-page editor for PointLayer. The EditorFor attribute registers it under
 * WinformsPropertyPageEditor, and the base class uses both overrides to accept only PointLayer
 * instances and their subclasses.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Providers.SHP.Layer;

namespace BriveVik.Maps.Providers.SHP.Winforms.Layer
{
    [EditorFor(typeof(PointLayer), typeof(WinformsPropertyPageEditor))]
    public class PointLayerEditor : ShpLogicalLayerEditorBase
    {
        protected override Type GetLayerType()
        {
            return typeof(PointLayer);
        }

        /// <summary>
        /// The name comes from the Punktsignatur resource and is passed on by the base class.
        /// </summary>
        protected override String GetLayerLayoutName()
        {
            return Layer_Resources.Punktsignatur;
        }
    }
}
