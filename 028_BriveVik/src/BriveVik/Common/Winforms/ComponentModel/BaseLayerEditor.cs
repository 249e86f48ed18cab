using System;
using System.Linq;

namespace BriveVik.Common.Winforms.ComponentModel
{
    /// <summary>
    /// Property page editor of a layer type: supports one selected object of that type.
    /// </summary>
    public abstract class BaseLayerEditor : WinformsPropertyPageEditor
    {
        /// <summary>The layer type whose pages the editor creates.</summary>
        protected abstract Type GetLayerType();

        protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            if (args.Instances.Count() != 1)
            {
                return false;
            }
            Type layerType = GetLayerType();
            return layerType != null && layerType.IsInstanceOfType(args.Instances.First());
        }
    }
}
