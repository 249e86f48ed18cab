/*
 * Builds the property-page controls for diagram legend components. Each selected component gets
 * wrapped in surrogate objects, which are shown in up to three property grids. For a single
 * table-bound diagram with a chart, the chart editors are added as well. Each chart editor gets a
 * private context object that keeps editor and diagram in step. It passes changed column lists to
 * the diagram and reloads the editor's dummy table when the aggregation mode changes. For the main
 * chart editor, it also hides a property from the chart's descriptor until the editor control is
 * disposed.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Charts;
using BriveVik.Charts.Winforms;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    using IMultiChartEditor = BriveVik.Charts.Winforms.IMultiChartEditor;
    public static class DiagramComponentPropertyPageHelper
	{
        /// <summary>
        /// Returns the pages in the order: general grid, chart editor pages, details grid (if any),
        /// frame-and-heading grid. Tab indices follow a different order. Example with one diagram,
        /// two chart pages and details: the pages get tab 0 and 1, the frame grid 2, the general
        /// grid 3 and the details grid 4.
        /// </summary>
        public static Control[] GetPropertyPages(List<HeaderedGrid> cmps)
        {
            bool multi = cmps.Count > 1;
            List<Control> ret = new List<Control>();
            // All three grids are created before the try block so that the catch block can dispose
            // each of them if a later step throws.
            SurrogateHolderPropertyGrid propertyGrid0 = new SurrogateHolderPropertyGrid(cmps);
            SurrogateHolderPropertyGrid propertyGrid1 = new SurrogateHolderPropertyGrid(cmps);
            SurrogateHolderPropertyGrid propertyGrid2 = new SurrogateHolderPropertyGrid(cmps);
            try
            {
                ArrayList Light0 = new ArrayList();
                ArrayList Light1 = new ArrayList();
                ArrayList Details = new ArrayList();
                // Every component adds one general and one settings surrogate. Only analysis-bound
                // components add a details surrogate, so the details list can be shorter than the
                // selection or empty.
                for (
                int k = 0;
                k < cmps.Count;
                k++)
                {
                    Light0.Add(new BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram.DiagramComponentSurrogateAllgemein(cmps[k]));
                    Light1.Add(new BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram.DiagramComponentSurrogateEinstellungen(cmps[k]));
                    if (cmps[k] is BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent.AnalysisBoundDiagramComponent dc)
                    {
                        Details.Add(new BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Diagram.AnalysisBoundDiagramComponentSurrogates(dc));
                    }
                }
                // The grid takes ownership of the surrogate objects it is given.
                propertyGrid0.SelectedObjects = Light0.ToArray();
                propertyGrid0.OwnsSelectedObjects = true;
                propertyGrid0.Name = BriveVik.Easymap.Controls.WindowlessComponents.WindowlessComponents_Resources.Allgemein;
                propertyGrid0.Size = new System.Drawing.Size(200, 400);
                ret.Add(propertyGrid0);
                propertyGrid1.SelectedObjects = Light1.ToArray();
                propertyGrid1.OwnsSelectedObjects = true;
                propertyGrid1.Size = new System.Drawing.Size(200, 400);
                propertyGrid1.Name = BriveVik.Easymap.Controls.WindowlessComponents.WindowlessComponents_Resources.RahmenUndUeberschrift;
                int idx = 0;
                var first = cmps.FirstOrDefault() as DataSourceBoundDiagramComponent;
				// Chart editor pages are offered only for a single selection whose component is
				// table-bound and has a MultiChart. With two or more components, only the grids
				// are returned.
				if (cmps.Count == 1)
                {
                    if (first?.MultiChart != null)
                    {
                        var pp = DiagramComponentPropertyPageHelper.GetChartEditorPropertyPages(first);
						foreach (var page in pp)
						{
							page.TabIndex = idx++;
							ret.Add(page);
						}
					}
				}
                // The tab indices continue from the chart pages, so the frame grid comes right
                // after them and before the general grid.
                propertyGrid1.TabIndex = idx++;
                propertyGrid0.TabIndex = idx++;


				if (Details.Count > 0)
                {
                    propertyGrid2.SelectedObjects = Details.ToArray();
                    propertyGrid2.OwnsSelectedObjects = true;
                    propertyGrid2.Name = BriveVik.Easymap.Controls.WindowlessComponents.WindowlessComponents_Resources.Details;
                    propertyGrid2.Size = new System.Drawing.Size(200, 400);
                    propertyGrid2.TabIndex = idx++;
                    ret.Add(propertyGrid2);
                }
                else
                {
                    // An unused details grid is disposed at once. Setting it to null keeps the
                    // catch block from disposing it a second time.
                    propertyGrid2.Dispose();
                    propertyGrid2 = null; //do not throw
                }
                ret.Add(propertyGrid1);
            }
            catch
            {
                propertyGrid0?.Dispose();
                propertyGrid1?.Dispose();
                propertyGrid2?.Dispose();
                throw;
            }
            return ret.ToArray();
        }

		/// <summary>
		/// Returns an empty array when the diagram is null or has no MultiChart. Otherwise it
		/// returns one control per editor that the factory yields for the masked options.
		/// </summary>
		public static Control[] GetChartEditorPropertyPages(DataSourceBoundDiagramComponent diagram)
		{
            List<Control> ret = new List<Control>();
			if (diagram?.MultiChart is null)
			{
				return ret.ToArray();
			}

			DataSourceBoundDiagramComponentSurrogates sur = new(diagram);

			// Starts from all editor options and clears the column, grid-look, line-look, frame
			// and aggregation options, so those editors are not created.
			IMultiChartEditor[] cpneds = EditorFactory.GetEditor(EditorOptions.All
                 & ~(EditorOptions.DataColumnsSingleDim | EditorOptions.GridLook | EditorOptions.LinieLook | EditorOptions.UmrahmungAllgemein | EditorOptions.UmrahmungWithoutPattern |
                    EditorOptions.DataColumns | EditorOptions.AggregationProps)
                 , diagram.MultiChart);
			foreach (IMultiChartEditor cpned in cpneds)
			{
				// The column names are copied into a new array, so the editor does not share the
				// diagram's list.
				cpned.Table = diagram.GetDataSourceDummy();
                //maximale Feldanzahl der übergebenen Tabelle für Drilldown im Editor bekannt machen

				cpned.DataColumnNames = diagram.DataColumnNames.ToArray();

				// One-dimensional chart editors are put into single-chart mode.
				if (cpned is BaseOneDimChartEditor base1dot)
				{
					base1dot.SingleChartMode = true;
				}

				// The context is not stored in a variable. It is held by the event subscriptions
				// it makes, and it disposes itself when the editor control is disposed.
				DiagramUpdateContext context = new DiagramUpdateContext(diagram, cpned);
				SimpleChartProperties.MergeWithOtherProperties(cpned, sur);
                cpned.EnsureValidSettings();
                // The cast requires every editor returned by the factory to be a Control.
                ret.Add((Control)cpned);
			}
            return ret.ToArray();
		}

		/// <summary>
		/// Links one chart editor to the diagram for the lifetime of the editor control.
		/// Construction subscribes the handlers, and Dispose unsubscribes them. For a
		/// SimpleChartProperties editor, the filtering descriptor provider is registered on the
		/// MultiChart between construction and Dispose.
		/// </summary>
		private class DiagramUpdateContext : IDisposable
		{
			private DataSourceBoundDiagramComponent m_diagramm;
			private IMultiChartEditor m_mce;
            private SpecialFilterTypeDescriptionProvider? m_filteredProvider;
            public DiagramUpdateContext(DataSourceBoundDiagramComponent diagramm,IMultiChartEditor mce)
			{
				m_diagramm = diagramm;
				m_mce = mce;
				m_mce.DataColumnNamesChanged += DataColumnNamesChanged;
                (m_diagramm as LTComponent)!.Changed += M_diagramm_Changed;
				mce.Table = m_diagramm.GetDataSourceDummy();
                if (m_mce is Control c)
                {
                    c.Disposed += Control_Disposed;
                }

				if (m_mce is SimpleChartProperties)
				{
                    //the multichart-Editor, which is responsible for most of the graph properties, uses the multichart as data source
                    //the dummytable used is created one time, at this moment, when the editor is created
                    //but deletion of columns alters the multichart
                    //so the dummytable must be updated.
                    //one solution is, temporarily taking over the updated datasource properties in the multichart
                    //from the diagram component.
                    //we are doing this now, in short moments the multichart settings are taken over back to the diagram component.
                    
                    //EditorOptions wasn't nice, because Singlechartmode can not be combined with other options correctly,
                    //but is "enough" (singlechartmode flag would simply remove, that the chart column headers
                    //column chooser is blocked)
                    BeginTwistProps();
                }
			}
			public void Dispose()
			{
				if (m_mce is SimpleChartProperties)
                {
                    EndTwistProps();
                }

				m_mce.DataColumnNamesChanged -= DataColumnNamesChanged;
				(m_diagramm as LTComponent)!.Changed -= M_diagramm_Changed;
			}

			/// <summary>
			/// Disposing the editor control ends the context, so the handlers and the type provider
			/// do not outlive the editor.
			/// </summary>
			private void Control_Disposed(object? sender, EventArgs e)
			{
				Dispose();
			}

			//Wenn die Editoren Änderungen an den Chartcolumns vornehmen,
			//müssen diese an die Componente weitergegeben werden
			public void DataColumnNamesChanged(object? sender, EventArgs e)
			{
				// Returns early when the names match element by element in the same order. For
				// example, editor [A, B] against diagram [A, B] changes nothing, while [A, B]
				// against [A, B, C] is written back.
				IMultiChartEditor mce = (sender as IMultiChartEditor)!;
				//prevent "SetDataColumns", called by
				if (mce.DataColumnNames.SequenceEqual(m_diagramm.DataColumnNames))
				{
                    //is "ApplyComponent" after AggregationModeChanged
					return;
				}
                //Diagram-Component will update dataChangeSizingMode of chart, use non
                BaseOneDimChart? b = m_diagramm.MultiChart as BaseOneDimChart;
				// The chart's sizing mode is set to zero only while the column names are assigned,
				// and the saved value is restored afterwards. Charts that are not one-dimensional
				// are assigned without this step.
				DataChangeSizingModes dataChangeSizingMode = 0;
				if (b != null)

				{
					dataChangeSizingMode = b.DataChangeSizingMode;
					b.DataChangeSizingMode = 0;
				}

                m_diagramm.DataColumnNames = mce.DataColumnNames;
				if (b != null)
				{
					b.DataChangeSizingMode = dataChangeSizingMode;
				}
			}

            private void M_diagramm_Changed(object? sender, LTComponentChangedEventArgs e)
            {
                // Only a change of AggregationMode reloads the editor's dummy table. Every other
                // property change is ignored.
                if (e.GetChangedProperty() != "AggregationMode")
                {
                    return;
                }
				// If the editor control is already disposed, the error is reported and the table
				// is not touched.
				if (((Control)m_mce).IsDisposed)
				{
					TraceHelper.TraceAndReportError("48276594: Versuch auf ein dispostes Objekt zuzugreifen", new ObjectDisposedException("mce"), true, true);
					return;
				}
				m_mce.Table = m_diagramm.GetDataSourceDummy();
            }

            private void BeginTwistProps()
            {
                // The provider is created once per context and reused, so EndTwistProps removes
                // the same instance that was added.
                if (m_filteredProvider == null)
                {
                    m_filteredProvider = new SpecialFilterTypeDescriptionProvider();
                }
                // The provider is added for this MultiChart instance only, and it applies until
                // EndTwistProps removes it.
                TypeDescriptor.AddProvider(m_filteredProvider, m_diagramm.MultiChart!);
            }
            private void EndTwistProps()
            {
                TypeDescriptor.RemoveProvider(m_filteredProvider!, m_diagramm.MultiChart!);
            }
		}
        private class SpecialFilterTypeDescriptionProvider : TypeDescriptionProvider
        {
            //Argument: use LTPropertyTypeDescriptionProvider-Object, because of Localization-Info in Attribute Property Categories
            public SpecialFilterTypeDescriptionProvider()
            {

			}
			/// <summary>
			/// Each call builds a fresh LtPropertySpec descriptor for the type and wraps it in the
			/// filter.
			/// </summary>
			public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object? instance)
			{
                LtPropertySpecTypeDescriptionProvider prov = new LtPropertySpecTypeDescriptionProvider(objectType);
                ICustomTypeDescriptor desc= prov.GetTypeDescriptor(objectType, instance);
				SpecialFilterTypeDescriptor ret = new SpecialFilterTypeDescriptor(desc);
				return ret;
			}
        }
        /// <summary>
        /// Wraps another descriptor and changes only the property list. CustomTypeDescriptor passes
        /// every other query to the wrapped descriptor.
        /// </summary>
        private class SpecialFilterTypeDescriptor : CustomTypeDescriptor
        {
            private ICustomTypeDescriptor m_prevDescriptor;
            public SpecialFilterTypeDescriptor(ICustomTypeDescriptor prevDescriptor) : base(prevDescriptor)
            {
                m_prevDescriptor = prevDescriptor;

			}
            private static bool Beibehalten(PropertyDescriptor pd)
            {
                if(pd.Name== "VerticalCenter")
                {
					//Hat diesen ExpandableObjectType-Editor:DefaultStringsFormatEditor
					//Wird wg dem ExpandableObjectType Ausgeblendet, CategoryName=Inherited
                    return false;
				}
                return true;
			}
			public override PropertyDescriptorCollection GetProperties(Attribute[]? attributes)
			{
				// Removes only the property named VerticalCenter and keeps every other property
				// the wrapped descriptor returns for the same attributes.
				PropertyDescriptor[] pds = m_prevDescriptor.GetProperties(attributes).Cast<PropertyDescriptor>().Where(Beibehalten).ToArray();
				PropertyDescriptorCollection clln = new PropertyDescriptorCollection(pds);
				return clln;
			}
		}
	}
}
