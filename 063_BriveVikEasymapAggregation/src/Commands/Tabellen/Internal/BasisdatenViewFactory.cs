/*
 * Creates a DynamicBasisdatenView for the structure resolved from the properties. Setting
 * Properties looks up that component in the document and requires it to implement IListSource.
 * CreateDataSource picks a caption no other view uses, registers the view with the document's
 * ViewManager and binds it to the structure. When requested, it also opens a grid with auto-sized
 * columns capped in width and frozen leading columns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using View = BriveVik.Data.Common.Views.View;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	public class BasisdatenViewFactory
	{
		#region Ctor

		private ILTComponent m_component;
		private EMDocument m_doc;
		private BasisdatenViewFactoryProperties m_properties;

		public BasisdatenViewFactory( BasisdatenViewFactoryProperties properties, EMDocument doc )
		{
			// Must precede the Properties assignment, because the setter resolves the component
			// through m_doc.
			m_doc = doc;
			Properties = properties;
		}
		#endregion Ctor

		#region Props

		public BasisdatenViewFactoryProperties Properties
		{
			get
			{
				return m_properties;
			}
			set
			{
				m_properties = value;
				// Null properties give a null component and skip the IListSource check.
				m_component = m_properties == null ? null : m_properties.GetCreatedForStructure( m_doc );

				if( m_component != null &&
				    !( m_component is IListSource ) )
					throw new ArgumentException( "Die in den Properties angegebene Komponente muss IListSource implementieren" );
			}
		}

		public EMDocument Document
		{
			get
			{
				return m_doc;
			}
		}
		#endregion Props

		#region Methods

		/// <summary>
		/// Falls back to the component's caption when TableCaption is null or empty; Properties
		/// must be set.
		/// </summary>
		private string GetCaption()
		{
			if( string.IsNullOrEmpty( Properties.TableCaption ) )
			{
				return m_component.Caption;
			}

			return Properties.TableCaption;
		}

		public View CreateDataSource()
		{
			var name = GetCaption();
			// Calls GetNextName repeatedly until no existing view has the caption.
			while( Document.ViewManager.Views.FindByCaption( name ) != null )
			{
				name = LTComponentHelper.GetNextName( name, false );
			}
			var db_view = new DynamicBasisdatenView( Document, Properties );

			InitDynamicView( db_view );

			// Assigned after InitDynamicView, so the view is registered before it gets its final
			// caption.
			db_view.Caption = name;

			if( Properties.CreateGridView )
			{
				DoCreateTableView( db_view );
			}

			return db_view;
		}

		private void InitDynamicView( DynamicBasisdatenView dbv )
		{
			// The view is given its manager and added to it before RecreateSelfUpdatingView runs.
			dbv.ViewManager = Document.ViewManager;
			Document.ViewManager.Items.Add( dbv );
			dbv.RecreateSelfUpdatingView();

			// Binding erstellen
			var binding = new BasisdatenViewBinding( Document, m_component as IGeographicStructure, dbv );
			DocumentHelper.CreateBinding( Document, binding, binding.BindFrom, binding.BindTo, false, true );
		}

		private void FixiereRowHeaders( GridControl gc, int n )
		{
			try
			{
				// Any exception is swallowed, leaving the grid usable without frozen columns.
				gc.Grid.Cols.Frozen = n;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns 4 for aggregation structures of type GeographicStructure and 2 in every other
		/// case.
		/// </summary>
		private int CalcFixiereRowHeaders()
		{
			var t = m_component as AggregationStructure;
			if( t != null )
			{
				if( t.StructureType == AggregationStructure.AggregationStructureTypes.GeographicStructure )
				{
					return 4;
				}
				return 2;
			}
			return 2;
		}

		private void ResizeGridColsIgnoreHeaders( GridControl gc )
		{
			// Skipped per column: type-editor columns, grids with only the header row, and grids
			// whose single data row is empty in that column.
			foreach( GridColumn gcc in gc.GridColumns )
			{
				try
				{
					gcc.Update();
					if( gcc.ColumnHandler is TypeEditorColumnHandler )
						continue;

					if( gc.Grid.Rows.Count <= 1 )
						continue;

					if( gc.Grid.Rows.Count == 2 &&
					    ( gc.Grid.Rows[1][gcc.FlexGridColumn.SafeIndex] == null ||
					    string.IsNullOrEmpty( gc.Grid.Rows[1][gcc.FlexGridColumn.SafeIndex].ToString() ) ) )
						continue;

					// Auto-sizes over data rows 1 to min(count - 1, 200), so a 500-row grid is
					// measured on its first 200 rows; the width is then capped at 120.
					gc.Grid.AutoSizeCols( 1, gcc.FlexGridColumn.SafeIndex, Math.Min( gc.Grid.Rows.Count - 1, 200 ), gcc.FlexGridColumn.SafeIndex, 10, C1.Win.C1FlexGrid.AutoSizeFlags.None );
					gcc.FlexGridColumn.Width = Math.Min( gcc.FlexGridColumn.Width, 120 );
				}
				catch( Exception gr )
				{
					TraceHelper.TraceAndReportError( gr, true, true );
				}
				// Runs after each column even when sizing failed or the column was skipped.
				gcc.UpdateDataColumn();
			}
		}

		private void DoCreateTableView( EMView vw )
		{
			// Reached only with a component that is null or lacks IListSource; the Properties
			// setter already rejects the latter.
			var le = m_component as IListSource;
			if( le == null )
			{
				throw new InvalidOperationException();
			}

			GridControl gc = DocumentHelper.CreateTableView( Document, vw );
			ResizeGridColsIgnoreHeaders( gc );
			FixiereRowHeaders( gc, CalcFixiereRowHeaders() );
		}

		#endregion Methods
	}
}
