/*
 * Supplies the general property page of a legend, fixing which inherited rows appear and showing
 * where the legend takes its content from. When the wrapped component is a LegendComponent whose
 * provider is an Analysis, the page shows that analysis. Otherwise it shows the provider as a
 * generic component. Both rows are read-only and are recomputed from the component on each access.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.GeocoderService.Models;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common.Converters;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    [DefaultResourceClass(typeof(BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.PropertyPages_Resources))]
    public class LegendSurrogateAllgemein : HeaderedGridSurrogateAllgemein
    {
        public LegendSurrogateAllgemein(WindowlessComponent legende)
            : base(legende)
        {
        }

        /// <summary>
        /// Runs once per type, before first use, so the registration covers every instance of this
        /// class.
        /// </summary>
        static LegendSurrogateAllgemein()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateAllgemein));
        }

        public override bool ShowLockChilds
        {
            get
            {
                return false;
            }
        }

        protected override bool ShowComment
        {
            get
            {
                return true;
            }
        }

        public override bool ShowSichtbarkeit
        {
            get
            {
                return false;
            }
        }

        protected Analysis Analyse
        {
            get
            {
                // Null when the wrapped component is not a LegendComponent or its provider is not
                // an Analysis; in both cases the page falls back to the LegendProvider row.
                var c = (this.m_wc as BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent);

                return c?.LegendProvider as Analysis;
            }
        }

        private bool ShowSourceAnalyse
        {
            get
            {
                return this.Analyse != null;
            }
        }

        [CategoryBezug]
        [LTPropertyRes("Analyse", Order = 23, Condition = "ShowSourceAnalyse")]
        [TypeConverter(typeof(AnalysisConverter))]
        [Editor(typeof(AnalysisUITypeEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public Analysis SourceAnalyse
        {
            get
            {
                return this.Analyse;
            }
        }

        /// <summary>
        /// The exact opposite of ShowSourceAnalyse, so the two Order 23 rows in the Bezug category
        /// are conditioned to alternate.
        /// </summary>
        private bool ShowLegendProvider
        {
            get
            {
                return this.Analyse == null;
            }
        }

        [CategoryBezug]
        [LTPropertyRes("Objekt", Order = 23, Condition = "ShowLegendProvider")]
        [TypeConverter(typeof(WindowlessComponentConverter))]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public BriveVik.Common.ComponentModel.ILTComponent LegendProvider
        {
            get
            {
                // Returns the provider of any type, Analysis included; only the row's condition
                // limits when it is shown.
                var c = (this.m_wc as BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendComponent);

                return c?.LegendProvider;
            }
        }
    }
}
