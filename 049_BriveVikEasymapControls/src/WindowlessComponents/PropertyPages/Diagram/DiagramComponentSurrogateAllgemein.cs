/*
 * Shows the general reference of a diagram component in a property grid, under the CategoryBezug
 * category. The wrapped component's concrete type decides what appears. BoundDataSource is listed
 * only for a DataSourceBoundDiagramComponent and BoundAnalysis only for an
 * AnalysisBoundDiagramComponent. Both use order 23, and each is gated by a Condition that tests
 * the matching cast. Both properties have only a getter and return null when the cast fails.
 */
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Maps.Analysis.Common.Converters;
using BriveVik.Maps.Analysis.Common.Editors;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram
{
    using DataSourceEditor = BriveVik.Data.Common.Winforms.TypeEditors.DataSourceEditor;
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class DiagramComponentSurrogateAllgemein : GenericSurrogate
    {
        public DiagramComponentSurrogateAllgemein(WindowlessComponent tabelle)
            : base(tabelle)
        {
        }

        static DiagramComponentSurrogateAllgemein()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DiagramComponentSurrogateAllgemein));
        }

        public BaseDiagramComponent Diagramm
        {
            // m_wc is the component given to the base constructor; this is null when it is not a
            // BaseDiagramComponent.
            get { return m_wc as BaseDiagramComponent; }
        }

        /// <summary>
        /// Turns off the base class's lock-children option for diagrams.
        /// </summary>
        public override bool ShowLockChilds
        {
            get
            {
                return false;
            }
        }

        #region DataSourceBoundDiagram

        /// <summary>
        /// A null result here drives both IsDataSourceBoundDiagram and the null from
        /// BoundDataSource.
        /// </summary>
        private DataSourceBoundDiagramComponent DataSourceBoundDiagram =>
            Diagramm as DataSourceBoundDiagramComponent;

        private bool IsDataSourceBoundDiagram => DataSourceBoundDiagram != null;

        [CategoryBezug()]
        [LTPropertyResAttribute("Tabelle", Order = 23, 
            Condition = nameof(IsDataSourceBoundDiagram))]
        [TypeConverter(typeof(DataSourceConverter))]
        [Editor(typeof(DataSourceEditor), typeof(LTTypeEditor))]
        public object BoundDataSource
        {
            get
            {
                // Returns the diagram's DataSource for display through DataSourceConverter and
                // DataSourceEditor.
                return DataSourceBoundDiagram?.DataSource;
            }
        }

        #endregion

        #region AnalysisBoundDiagram

        /// <summary>
        /// Same pattern as DataSourceBoundDiagram: the cast result decides both visibility and
        /// value.
        /// </summary>
        private AnalysisBoundDiagramComponent AnalysisBoundDiagram =>
            Diagramm as AnalysisBoundDiagramComponent;

        private bool IsAnalysisBoundDiagram => AnalysisBoundDiagram != null;

        [CategoryBezug()]
        [LTPropertyResAttribute("Analyse", Order = 23, Condition = nameof(IsAnalysisBoundDiagram))]
        [TypeConverter(typeof(AnalysisConverter))]
        [Editor(typeof(AnalysisUITypeEditor), typeof(LTTypeEditor))]
        public object BoundAnalysis
        {
            // Returns the bound analysis, or null when the diagram is not analysis-bound.
            get { return AnalysisBoundDiagram?.Analyse; }
        }

        #endregion
    }
}
