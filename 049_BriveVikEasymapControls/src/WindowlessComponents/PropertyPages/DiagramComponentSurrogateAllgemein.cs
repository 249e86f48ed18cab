/*
 * Builds the general property page for diagram components on top of the generic surrogate and adds
 * one reference property that depends on what kind of diagram is wrapped. A data-source-bound
 * diagram shows its table, an analysis-bound diagram shows its analysis, each gated by a Condition
 * string that names a private flag property. Both references are read-only and come back null when
 * the wrapped component is not of that kind.
 */
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Drawing.Design;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Common.Converters;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	using DataSourceEditor = BriveVik.Data.Common.Winforms.TypeEditors.DataSourceEditor;
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class DiagramComponentSurrogateAllgemein : GenericSurrogate
	{
		public DiagramComponentSurrogateAllgemein(WindowlessComponent tabelle):
			base(tabelle)
		{
		}

		static DiagramComponentSurrogateAllgemein()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DiagramComponentSurrogateAllgemein));
		}

		#region Properties

		/// <summary>
		/// A safe cast of the wrapped component; it yields null when the component is not a base
		/// diagram component, and the lookups below then yield null as well.
		/// </summary>
		public BaseDiagramComponent Diagramm
		{
			get { return m_wc as BaseDiagramComponent; }
		}

		/// <summary>
		/// Always false, so this page never offers the lock-children option.
		/// </summary>
		public override bool ShowLockChilds
		{
			get { return false; }
		}

		#region DataSourceBoundDiagramComponent

		DataSourceBoundDiagramComponent DataSourceBoundDiagram
		{
			get
			{
				return this.Diagramm as DataSourceBoundDiagramComponent;
			}
		}
		/// <summary>
		/// Condition="IsDataSourceBoundDiagram" refers to this property by name, so renaming one
		/// without the other breaks the link.
		/// </summary>
		bool IsDataSourceBoundDiagram
		{
			get
			{
				return this.DataSourceBoundDiagram != null;
			}
		}

		[CategoryBezug]
		[LTPropertyRes("Tabelle", Order=23, Condition="IsDataSourceBoundDiagram")]
		[TypeConverter(typeof(DataSourceConverter))]
		[System.ComponentModel.Editor(typeof(DataSourceEditor), typeof(LTTypeEditor))]
		public object BoundDataSource
		{
			// Read-only, as no setter exists; the null-conditional returns null for diagrams
			// without a data source binding.
			get { return this.DataSourceBoundDiagram?.DataSource;}
		}

		#endregion

		#region AnalysisBoundDiagramComponent

		AnalysisBoundDiagramComponent AnalysisBoundDiagram
		{
			get
			{
				return this.Diagramm as AnalysisBoundDiagramComponent;
			}
		}
		/// <summary>
		/// Named by the Condition string on BoundAnalysis, so this name and that string must match.
		/// </summary>
		bool IsAnalysisBoundDiagram
		{
			get
			{
				return this.AnalysisBoundDiagram != null;
			}
		}

		[CategoryBezug]
		[LTPropertyRes("Analyse", Order=23, Condition="IsAnalysisBoundDiagram")]
		[TypeConverter(typeof(AnalysisConverter))]
		[System.ComponentModel.Editor(typeof(AnalysisUITypeEditor), typeof(LTTypeEditor))]
		public object BoundAnalysis
		{
			// Gives null when the wrapped diagram is not analysis-bound; there is no setter, so
			// edits are not written back through this property.
			get { return this.AnalysisBoundDiagram?.Analyse;}
		}

		#endregion

		#endregion
	}
}
