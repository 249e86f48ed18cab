/*
 * Adapts the generic headered-grid settings surrogate to legends by overriding when the columns
 * row and the sort-direction row appear. Both decisions read the builder of the grid when that
 * grid is a LegendComponent. For any other grid the columns row is hidden, and the sort-direction
 * decision is left to the base class.
 */
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class LegendSurrogateEinstellungen : HeaderedGridSurrogateEinstellungen
    {
        public LegendSurrogateEinstellungen(global::BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid legende)
            : base(legende)
        {
        }

        static LegendSurrogateEinstellungen()
        {
            // Registers the type once with LtPropertySpecTypeDescriptionProvider, before it is
            // first used.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateEinstellungen));
        }


        /// <summary>
        /// Null when the edited grid is not a legend component.
        /// </summary>
        LegendComponent LegendComponent
            => HeaderedGrid as LegendComponent;

        ILegendDescription GetLegendDescription()
        {
            return this.LegendComponent?.GetCurrentLegendDescription(true);
        }

        IScriptingContextProvider HeaderScriptingContextProvider =>
            (HeaderedGrid.HeaderComponent as EMGridHeaderTextElement)?.ScriptingContextProvider;

        /// <inheritdoc />
        protected override bool InternalShowSpaltenProperty()
        {
            // Columns are offered only for a multi-line builder; a non-legend grid or any other
            // builder gives false.
            return this.LegendComponent?.LegendBuilder is MultiLineLegendBuilder;
        }

        /// <inheritdoc />
        protected override bool InternalShowSortierrichtungProperty()
        {
            // Without a legend builder, the base class decides.
            ILegendBuilder legendBuilder = LegendComponent?.LegendBuilder;
            if (legendBuilder == null)
                return base.InternalShowSortierrichtungProperty();

            // Boston-grid area colouring providers always hide the sort direction, and this check
            // comes before the builder-type lookup.
            if (LegendComponent?.LegendProvider is BriveVik.Maps.Analysis.Mapbased.BostonGridFlaechenfaerbung)
                return false;

            // Otherwise MetaInfos decides from the builder's runtime type whether sorting is
            // supported.
            return BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.MetaInfos
                 .IsSortingSupported(legendBuilder.GetType());
        }
    }
}
