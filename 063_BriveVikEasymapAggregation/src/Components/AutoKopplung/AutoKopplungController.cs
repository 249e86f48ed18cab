/*
 * Couples grid controls to map layers as grids are added to the document. Setting Document moves
 * the ItemAdded subscription to the new document. Each added grid is handled later on its own UI
 * thread. If the grid has a data source and no selection connector yet, its data source is traced
 * to a geographic structure and key column, and a suitable layer is looked up. A connector is then
 * added linking the grid's key column to that layer.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding.SelectionConnectors;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Factories.Internal;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Aggregation.Common;

namespace BriveVik.Easymap.Aggregation.Components.AutoKopplung
{
	internal class AutoKopplungController
	{
		EMDocument m_doc;
		public EMDocument Document {
			get { return m_doc; } 
			// Detaching first keeps the old document from calling in after the switch; both steps
			// skip a null document.
			set {
				DetachDoc();
				m_doc = value;
				AttachDoc();
			}
		}


		void AttachDoc()
		{
			if (Document == null)
				return;
			Document.NodeManager.Items.ItemAdded += Items_ItemAdded;
		}

		void DetachDoc()
		{
			if (Document == null)
				return;
			Document.NodeManager.Items.ItemAdded -= Items_ItemAdded;
		}


		/// <summary>
		/// The search stops at the first hit. It checks, in order: each aggregation structure's
		/// data source reference (key is its from-column), the structure itself, base-layer holder
		/// components, then Basisdaten view bindings. It returns null if nothing matches.
		/// </summary>
		IGeographicStructure GetStruktur(object dataSource, out string keyColumn)
		{
			keyColumn = null;

			foreach (var astr in Document.AggregationStructureManager.Strukturen)
			{
				var edr = astr.Reference as EMDataSourceReference;
				if (edr != null && TableFinder.IsBasedOn(dataSource, edr.InvariantDataSource))
				{
					keyColumn = edr.InvariantFromColumnName;
					return astr.BaseLayer;
				}

				if (TableFinder.IsBasedOn(dataSource, astr))
				{
					// For a structure matched directly, or a base-layer holder, the key column is
					// the fixed name "Key".
					keyColumn = "Key";
					return astr;
				}
			}

			foreach (var bns in LTComponentHelper.FindByType<BaseLayerHolderComponent>(Document.AggregationStructureManager, false))
			{
				if (TableFinder.IsBasedOn(dataSource, bns))
				{
					keyColumn = "Key";
					return bns.LogicalLayer;
				}
			}

			foreach (var bdv in LTComponentHelper.FindByType<BasisdatenViewBinding>(Document.DataBindingManager, false))
			{
				var v = bdv.GetView();
				if (TableFinder.IsBasedOn(dataSource, v))
				{
					keyColumn = null;
					// If several columns wrap "Key", the last one wins; if none do, keyColumn
					// stays null and TryKopplung gives up.
					foreach (Column c in ((IColumnCollection)v.GetList()).Columns)
					{
						if (c.InnerMostColumnName == "Key")
							keyColumn = c.Name;
					}

					return bdv.GetStruktur();
				}
			}

			return null;
		}


		GeographicLayer GetLayerForKopplung(IGeographicStructure gs)
		{
			// Area-text and dead-border layers are skipped. A matching layer on the active page's
			// map container wins at once. Otherwise the last match is kept, but the loop stops
			// early at the first area layer.
			GeographicLayer candidate = null;
			foreach (var lyr in LTComponentHelper.FindByType<GeographicLayer>(Document.NodeManager, false))
			{
				if (lyr.LogicalLayer is ILogicalAreatextLayer || lyr.LogicalLayer is ILogicalDeadBorderLayer)
					continue;

				if (BaseLayerComparer.Instance.Equals(gs, (IGeographicStructure)lyr.LogicalLayer))
				{
					if (Document.ActivePage.MapContainer == lyr.Control)
						return lyr;

					candidate = lyr;
					if (candidate.LogicalLayer is ILogicalAreaLayer)
						break;
				}
			}

			return candidate;
		}


		void Items_ItemAdded(object sender, EventArgs e)
		{
			var gc = sender as GridControl;
			if (gc == null)
				return;

			// Runs the coupling later on the grid's UI thread, presumably once the grid is set up;
			// the exact trigger is not shown.
			gc.BeginInvoke(new Action<GridControl>(TryKopplung), gc);
		}

		void TryKopplung(GridControl gc)
		{
			if (gc == null || gc.DataSource == null)
				return;

			// A grid that already has a connector is left alone, so adding the same grid again
			// does not create a second one.
			if (SelectionConnectorHelper.FindConnector(Document, gc) != null)
				return;

			string keyColumn;
			var str = GetStruktur(gc.DataSource, out keyColumn);
			if (str == null || keyColumn == null)
				return;

			var lyr = GetLayerForKopplung(str);
			if (lyr == null)
				return;

			SelectionConnectorHelper.AddConnector(Document, gc, keyColumn, lyr);
		}
	}
}
