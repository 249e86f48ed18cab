/*
 * Builds the property pages for shape output layers. The attribute pairs this editor with
 * EMShapeOutputLayer. The first selected layer is shown through an AnalysisLayerSurrogate1 in one
 * property grid.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.App.Analysen.Layer
{
    [EditorForAttribute(typeof(EMShapeOutputLayer), typeof(WinformsPropertyPageEditor))]
    public class EMShapeOutputLayerEditor : BaseLayerEditor
    {
        protected override System.Type GetLayerType()
        {
            return typeof(EMShapeOutputLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Only the first instance counts. An empty selection or another first type gives null,
            // so no page is built.
            EMShapeOutputLayer fAnalysisLayer = args.Instances.FirstOrDefault() as EMShapeOutputLayer;
            if (fAnalysisLayer == null)
                return CreatePropertyPagesResult.Empty;

            CommitablePropertyGrid cpg = new CommitablePropertyGrid();
            // Edits go through the surrogate to the layer's Caption and Visible.
            cpg.SelectedObject = new PropertyPages.AnalysisLayerSurrogate1(fAnalysisLayer);
            cpg.Name = Analysen_Resources.Allgemein;
            cpg.Size = new System.Drawing.Size(200, 400);

            return new CreatePropertyPagesResult(new System.Windows.Forms.Control[]
            { cpg }, true);
        }
    }
}
