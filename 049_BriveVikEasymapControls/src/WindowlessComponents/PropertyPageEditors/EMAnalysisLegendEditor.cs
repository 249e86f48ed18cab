/*
 * Property page editor for analysis legends that passes the HeaderedGrid instances of the
 * selection to AnalysisLegendPropertyPageHelper. AllowMultiEdit decides support, and
 * GetPropertyPages builds the Allgemein and Einstellungen grids plus Inhalt when possible.
 */
using System.Windows.Forms;
using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    internal class EMAnalysisLegendEditor : WinformsPropertyPageEditor
    {
        public EMAnalysisLegendEditor()
        { }

        override protected bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            // Instances that are not HeaderedGrid are ignored, so a filtered list that ends up
            // empty still returns true.
            return AnalysisLegendPropertyPageHelper.AllowMultiEdit(AnalysisLegendPropertyPageHelper.ToList(args.Instances));
        }

        override protected CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            var outGrids = AnalysisLegendPropertyPageHelper.GetPropertyPages(AnalysisLegendPropertyPageHelper.ToList(args.Instances));
            return new CreatePropertyPagesResult(outGrids, true);
        }
    }
}
