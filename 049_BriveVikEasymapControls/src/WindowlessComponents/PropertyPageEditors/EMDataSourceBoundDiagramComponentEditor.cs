/*
 * Property page editor for DataSourceBoundDiagramComponent selections that replaces the base
 * class's T check and page building with HeaderedGrid helpers. Support is decided by
 * AllowMultiEdit on the HeaderedGrid part of the selection, which also accepts a selection with no
 * HeaderedGrid. The pages come from DiagramComponentPropertyPageHelper.GetPropertyPages.
 */
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors
{
    internal class EMDataSourceBoundDiagramComponentEditor : BaseWinformsPropertyPageEditor<DataSourceBoundDiagramComponent>
    {
        override protected bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
        {
            return AnalysisLegendPropertyPageHelper.AllowMultiEdit(AnalysisLegendPropertyPageHelper.ToList(args.Instances));
        }

        override protected CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
        {
            // Instances that are not HeaderedGrid are dropped before the pages are built.
            var outGrids = DiagramComponentPropertyPageHelper.GetPropertyPages(AnalysisLegendPropertyPageHelper.ToList(args.Instances));
            return new CreatePropertyPagesResult(outGrids, true);
        }
    }
}
