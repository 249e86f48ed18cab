/*
 * Extends the geographic layer editor: after the base pages are built, a single selected
 * EMGeographicAreatextLayer can add one extra page produced by its CreateAreatextAnalysisMacroPage
 * delegate.
 */
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Layout.Winforms.Styles.UI;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Linq;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    internal class EMGeographicAreatextLayerEditor : EMGeographicLayerEditor
    {

        override protected CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var outGrids = base.InternalCreatePropertyPages(args);
            // neu 3.8.1 eventl zusätzliche Specifische Page hinzufügen
            if (args.Instances.Count() == 1)
            {
                if ((args.Instances.FirstOrDefault() as EMGeographicAreatextLayer)?.CreateAreatextAnalysisMacroPage != null)
                {
                    var clGaSg = ((args.Instances.FirstOrDefault() as EMGeographicAreatextLayer)!).CreateAreatextAnalysisMacroPage();
                    if (clGaSg != null)
                    {
                        // The extra control is appended with Union, which also removes duplicate
                        // references, and the base result's dispose flag is kept.
                        return new CreatePropertyPagesResult(outGrids.PropertyPages.Union(new System.Windows.Forms.Control[] { clGaSg }), outGrids.CallerShouldDisposePropertyPages);
                    }
                }
            }
            return outGrids;
        }
    }
}
