/*
 * Builds the property pages for a CompoundLayer by gathering, for every child component of the
 * first selected group, the pages that child would get from the WinForms property page helper, so
 * the group's editor shows its layers' settings together. The EditorFor attribute registers the
 * class as the WinformsPropertyPageEditor for CompoundLayer.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>Editor für eine <see cref="CompoundLayer"/>.</summary>
    [EditorFor(typeof(CompoundLayer), typeof(WinformsPropertyPageEditor))]
    public class CompoundLayerEditor : BaseLayerEditor
    {
        protected override Type GetLayerType()
        {
            return typeof(CompoundLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first selected instance is used; with no selection or a non-CompoundLayer,
            // no pages are created.
            CompoundLayer objekt = args.Instances.FirstOrDefault() as CompoundLayer;
            if (objekt == null)
                return CreatePropertyPagesResult.Empty;

            List<Control> pages = new List<Control>();

            // Propertypagen der Child Objekte holen (autovererbt)
            foreach(WindowlessComponent layer in objekt.Childs)
            {   
                var result = WinformsPropertyPageEditorHelper.CreatePropertyPages(layer, args.ServiceProvider);

                // A child for which the helper returns null adds no pages.
                if (result != null)
                    pages.AddRange(result.PropertyPages);
            }
            return new CreatePropertyPagesResult(pages, true);
        }
    }
}
