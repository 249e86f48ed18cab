/*
 * Builds the property pages for a BaseLayerHolderComponent. Only the first selected instance is
 * used. It is shown in a single categorized property grid through a BaseLayerComponentSurrogates
 * wrapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Aggregation.Components.PropertyPages;
using BriveVik.Geometry;

namespace BriveVik.Easymap.Aggregation.Components;

[EditorFor(typeof(BaseLayerHolderComponent), typeof(WinformsPropertyPageEditor))]
public class BaseLayerHolderComponentEditor : BaseLayerEditor
{
    /// <summary>
    /// Tells the base editor which layer type this editor handles.
    /// </summary>
    protected override System.Type GetLayerType()
    {
        return typeof(BaseLayerHolderComponent);
    }

    protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
    {
        // An empty selection, or a first instance of another type, produces no pages.
        if (args.Instances.FirstOrDefault() is not BaseLayerHolderComponent Holder)
        {
            return CreatePropertyPagesResult.Empty;
        }

        var basePageList = new List<Control>();
        // The grid edits a surrogate around the holder rather than the holder itself.
        CommitablePropertyGrid basePage = new()
        {
            PropertySort = PropertySort.Categorized,
            SelectedObject = new BaseLayerComponentSurrogates(Holder, null),
            Name = Components_Resources.Allgemein,
            Size = new(200, 400),
        };

        basePageList.Add(basePage);
        return new CreatePropertyPagesResult(basePageList, true);
    }
}
