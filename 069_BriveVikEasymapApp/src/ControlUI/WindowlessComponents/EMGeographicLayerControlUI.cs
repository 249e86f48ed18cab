using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;
using BriveVik.Easymap.App.ControlUI.SpecialCommands;
using BriveVik.Easymap.App.ControlUI.SpecialCommands.ExportPermissions;
using BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Export.Kartenexport;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a geographic layer (Ebene) of a map: while bound, the layer carries the
	/// program's layer commands (table, search, click-adding, map data export, legends, Inseldarstellung).
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMGeographicLayerControlUI : WindowlessComponentControlUI
	{
		/// <summary>
		/// Supplies the hierarchical roots (aggregation structures) offered for a layer; set by
		/// the aggregation plugin, null without it.
		/// </summary>
		public static Func<EMDocument, GeographicLayer, HierarchicalRootNodeCollection> FillAggregationHierarchicalRoots { get; set; }

		private GeographicLayer m_Layer;
		private InseldarstellungLayerCommandManager m_layerCmdMgr;
		private InseldarstellungMapCommandManager m_mapCmdMgr;

		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
			DisposeInseldarstellungManagers();
			m_Layer = o as GeographicLayer;
			if (m_Layer == null || m_Layer.Commands == null)
				return;

			BaseDefinedCommandReplacement.ReplaceBaseDefinedCommands(m_Layer, Document);

			m_layerCmdMgr = new InseldarstellungLayerCommandManager(m_Layer, Document);
			m_layerCmdMgr.UseSubMenu = true;
			m_layerCmdMgr.Attach();
			m_mapCmdMgr = new InseldarstellungMapCommandManager(m_Layer, Document);
			m_mapCmdMgr.Enabled = InseldarstellungMapCommandManager.ShowInseldarstellungMapCommandsAsLayerCommands;
			m_mapCmdMgr.UseSubMenu = true;
			m_mapCmdMgr.Attach();

			m_Layer.Commands.Add(new CommandOpenGeographicLayerTable(m_Layer, Document));
			m_Layer.Commands.Add(new CommandResetGeographicTable(m_Layer, Document));
			m_Layer.Commands.Add(new CommandSearchMapElements(m_Layer, Document));
			// As a compound layer's target layer gets it: one permissions object serves both arguments.
			EMExportPermissions permissions = new EMExportPermissions(Document);
			m_Layer.Commands.Add(new EMCommandExportGeographicLayer(m_Layer, permissions, permissions, Document));
			if (CommandElementeDurchKlickHinzufuegen.CanUseFor(m_Layer))
				m_Layer.Commands.Add(new CommandElementeDurchKlickHinzufuegen(m_Layer, Document));
			m_Layer.Commands.Add(new CommandNeueGebietslegendeInInhaltsansicht(Document, m_Layer));
			m_Layer.Commands.Add(new CommandNeueGebietslegendeBlatt(Document, m_Layer));
		}

		/// <summary>
		/// The hierarchical roots for the layer, or null when no supplier is set.
		/// </summary>
		public HierarchicalRootNodeCollection GetAggregationHierarchicalRoots()
		{
			return FillAggregationHierarchicalRoots?.Invoke(Document, m_Layer);
		}

		private void DisposeInseldarstellungManagers()
		{
			if (m_layerCmdMgr != null)
			{
				m_layerCmdMgr.Dispose();
				m_layerCmdMgr = null;
			}
			if (m_mapCmdMgr != null)
			{
				m_mapCmdMgr.Dispose();
				m_mapCmdMgr = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeInseldarstellungManagers();
				m_Layer = null;
			}
			base.Dispose(disposing);
		}
	}
}
