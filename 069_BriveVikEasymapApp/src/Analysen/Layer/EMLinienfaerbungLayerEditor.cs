/*
 * Builds the property pages for line-colouring analysis layers. The attribute pairs this editor
 * with EMLinienfaerbungLayer. The first selected layer is wrapped in an AnalysisLayerSurrogate1,
 * so one grid edits just its caption and visibility.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.App.Analysen.Layer
{
    [EditorForAttribute(typeof(EMLinienfaerbungLayer), typeof(WinformsPropertyPageEditor))]
    public class EMLinienfaerbungLayerEditor : BaseLayerEditor
    {
        protected override System.Type GetLayerType()
        {
            return typeof(EMLinienfaerbungLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Later instances in a multi-selection are ignored. Null here means the selection is
            // empty or starts with another type.
            EMLinienfaerbungLayer fAnalysisLayer = args.Instances.FirstOrDefault() as EMLinienfaerbungLayer;
            if (fAnalysisLayer == null)
                return CreatePropertyPagesResult.Empty;

            CommitablePropertyGrid cpg = new CommitablePropertyGrid();
            cpg.SelectedObject = new PropertyPages.AnalysisLayerSurrogate1(fAnalysisLayer);
            cpg.Name = Analysen_Resources.Allgemein;
            cpg.Size = new System.Drawing.Size(200, 400);

            // The returned array holds the single grid page.
            return new CreatePropertyPagesResult(new System.Windows.Forms.Control[]
            { cpg }, true);
        }
    }
}
