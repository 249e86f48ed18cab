/*
 * Builds the property pages for symbol analysis layers. The attribute pairs this editor with
 * EMSymbolAnalysisLayer. The first selected layer is shown through an AnalysisLayerSurrogate1 in
 * one property grid.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Winforms.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.App.Analysen.Layer
{
    [EditorForAttribute(typeof(EMSymbolAnalysisLayer), typeof(WinformsPropertyPageEditor))]
    public class EMSymbolAnalysisLayerEditor : BaseLayerEditor
    {
        protected override System.Type GetLayerType()
        {
            return typeof(EMSymbolAnalysisLayer);
        }

        protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Null means an empty selection or a first item of another type.
            EMSymbolAnalysisLayer fAnalysisLayer = args.Instances.FirstOrDefault() as EMSymbolAnalysisLayer;
            if (fAnalysisLayer == null)
                return CreatePropertyPagesResult.Empty;

            CommitablePropertyGrid cpg = new CommitablePropertyGrid();
            cpg.SelectedObject = new PropertyPages.AnalysisLayerSurrogate1(fAnalysisLayer);
            // The page title comes from Analysen_Layer_Resources.TabAllgemein, not the
            // Analysen_Resources.Allgemein used by the sibling editors.
            cpg.Name = Analysen_Layer_Resources.TabAllgemein;
            cpg.Size = new System.Drawing.Size(200, 400);

            return new CreatePropertyPagesResult(new System.Windows.Forms.Control[]
            { cpg }, true);
        }
    }
}
