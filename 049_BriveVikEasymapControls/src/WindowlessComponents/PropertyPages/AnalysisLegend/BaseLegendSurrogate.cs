/*
 * Common base for legend property-grid surrogates that wrap a HeaderedGrid. It exposes flags that
 * derived surrogates name as display conditions. Each flag fetches the current legend description
 * afresh on every read, so the answers follow later changes to the legend instead of a cached
 * state.
 */
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using System.ComponentModel;
using System.Drawing.Design;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    [DefaultResourceClass(typeof(BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.PropertyPages_Resources))]
    [WrappedObject("WrappedObject")]
    [ToolboxItem(false)]
    public class BaseLegendSurrogate : BaseHeaderedGridSurrogate
    {
        public BaseLegendSurrogate(BriveVik.WindowlessComponents.Special.Predefined.HeaderedGrid gridControl)
            : base(gridControl)
        {
        }

        /// <summary>
        /// Returns null when the wrapped grid is not an AnalysisLegendComponent, which makes every
        /// flag below false.
        /// </summary>
        protected ILegendDescription GetLegendDescription()
        {
            var legende = this.HeaderedGrid as AnalysisLegendComponent;

            return legende?.GetCurrentLegendDescription(true, LegendDescriptionRequirements.None);
        }

        public bool Diskret
        {
            get
            {
                var desc = this.GetLegendDescription();

                return desc?.IsDiskret() ?? false;
            }
        }

        public bool AllowKlassengrenzen
        {
            get
            {
                var desc = this.GetLegendDescription();

                // Only a ClassificationDescription counts; any other description type, or none,
                // gives false. WerteklassenOpsSinnvoll applies exactly the same test.
                return desc is ClassificationDescription;
            }
        }

        public bool WerteklassenOpsSinnvoll
        {
            get
            {
                var desc = this.GetLegendDescription();

                return desc is ClassificationDescription;
            }
        }
    }
}
