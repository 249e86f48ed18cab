/*
 * Lets a property grid edit a data-source-bound diagram's aggregation mode, under the
 * AngezeigteDaten category. AggregationRowModeConverter limits the choice to its six modes and
 * their captions. The static constructor registers the type-description provider before the first
 * instance is described.
 */
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    internal class DataSourceBoundDiagramComponentSurrogates
    {
        private DataSourceBoundDiagramComponent m_tabElem;

        static DataSourceBoundDiagramComponentSurrogates()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DataSourceBoundDiagramComponentSurrogates));
        }

        public DataSourceBoundDiagramComponentSurrogates(DataSourceBoundDiagramComponent tabElem)
        {
            m_tabElem = tabElem;
        }

        /// <summary>
        /// Exposes the wrapped component under its base type for code that needs only the general
        /// diagram.
        /// </summary>
        public BaseDiagramComponent Diagramm
        {
            get { return m_tabElem; }
        }

        [CategoryResAttribute("AngezeigteDaten", 20)]
        [LTPropertyResAttribute("Aggregation", Order = 1)]
        [TypeConverter(typeof(AggregationRowModeConverter))]
        public AggregationMode AggregationMode
        {
            get
            {
                // Reads and writes the component directly; no check or conversion takes place
                // here.
                return m_tabElem.AggregationMode;
            }
            set
            {
                m_tabElem.AggregationMode = value;
            }
        }
    }
}
