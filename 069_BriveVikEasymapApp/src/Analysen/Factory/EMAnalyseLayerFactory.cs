/*
 * Creates the application's own output layer for an analysis layer type and wires a matching
 * control UI into the document. Create tries InternalCreate first, which checks eight base layer
 * types in turn with TypeHelpers.MatchType. On a match it builds the EM layer and its control UI,
 * names the control after the layer, adds the control to the document's ControlUIManager and binds
 * it to the layer. A matched layer then gets its controller defaults from the document, and an
 * unmatched type falls back to the base factory.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Easymap.App.Analysen.Layer;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Analysen.Factory
{
	public class EMAnalyseLayerFactory : WindowlessComponentFactory
	{
		/// <summary>
		/// This is the document that receives the control UIs. It must be non-null whenever Create
		/// is called for one of the eight known types.
		/// </summary>
		private EMDocument m_doc;

		public EMAnalyseLayerFactory(EMDocument doc)
		{
			m_doc = doc;
		}

		public override WindowlessComponent Create(Type t)
		{
			var result = InternalCreate(t);
			if (result != null)
			{
				// Only layers created here receive the document's controller defaults. Components
				// created by the base factory skip this step.
				result.InitializeCustomControllerDefaults(m_doc);
				return result;
			}

			return base.Create(t);
		}

		private WindowlessComponent InternalCreate(Type t)
		{
			if (TypeHelpers.MatchType(typeof(FlaechenfarbungLayer), t))
			{
				// Every branch repeats the same sequence: create the layer and control, set the
				// document and control name, register the control, then bind it. Because the first
				// matching check returns, the order of the checks decides which branch a type
				// gets.
				var layer = new EMFlaechenfaerbungLayer();
				var ctrl = new EMFlaechenfaerbungLayerControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			if (TypeHelpers.MatchType(typeof(LinienfaerbungLayer), t))
			{
				var layer = new EMLinienfaerbungLayer();
				var ctrl = new EMLinienfaerbungLayerControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			if (TypeHelpers.MatchType(typeof(ShapeOutputLayer), t))
			{
				var layer = new EMShapeOutputLayer();
				var ctrl = new EMShapeOutputLayerControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			if (TypeHelpers.MatchType(typeof(SymbolAnalysisLayer), t))
			{
				var layer = new EMSymbolAnalysisLayer();
				var ctrl = new EMSymbolAnalysisLayerControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			if (TypeHelpers.MatchType(typeof (VoronoiLayer), t))
			{
				var layer = new EMVoronoiAnalysisLayer();
				var ctrl = new EMVoronoiLayerControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			if (TypeHelpers.MatchType(typeof (RasterLayer), t))
			{
				var layer = new EMRasterLayer();
				var ctrl = new EMRasterLayerControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			if (TypeHelpers.MatchType(typeof(HeatmapanalyseLayer), t))
			{
				var layer = new EMHeatmapanalyseLayer();
				var ctrl = new EMHeatmapanalyseLayerControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			if (TypeHelpers.MatchType(typeof(GraphAnalysisLayer), t))
			{
				var layer = new EMGraphAnalysisLayer();
				var ctrl = new EMGraphAnalysisControlUI();
				ctrl.Document = m_doc;
				ctrl.ControlName = layer.Name;
				m_doc.ControlUIManager.ControlUIs.Add(ctrl);
				ctrl.Bind(layer);
				return layer;
			}

			// Returning null makes Create defer to the base factory.
			return null;
		}
	}
}
