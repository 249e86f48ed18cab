/*
 * Brings the aggregation view to the front and selects the structure of the given layer's
 * aggregation layer in its explorer. OnExecute does nothing unless the layer is an
 * AggregationBaseLayer; OnDoCommand reuses the first view found in the document's node manager, or
 * creates one and searches again.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Doc;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands
{
	/// <summary>
	/// Ansicht auf der entsprechenden <see cref="Aggregationsansicht"/> wechseln.
	/// </summary>
	[CommandOrdinal(860)]
	class CommandZuStrukturWechseln : GeographicLayerCommand
	{
		GeographicLayer m_gl;

		public CommandZuStrukturWechseln(GeographicLayer gl) : base(nameof(CommandZuStrukturWechseln), Command_Resources.InGebietsorganisationAnzeigen)
		{
			this.m_gl = gl;
		}

		public EMDocument Document { get; set; }


		protected void OnDoCommand(AggregationBaseLayer abl)
		{
			if( abl.Structure == null )
            {
				return;
            }

			// Takes the first registered view of that type; null when the document has none yet.
			var nodeAggregansicht = ((System.Collections.Generic.IEnumerable<BriveVik.Common.ComponentModel.ILTComponent>)Document.NodeManager.Items.FindByTypeLocal(typeof(Aggregationsansicht))).FirstOrDefault();
			if (nodeAggregansicht == null)
			{
				Aggregationsansicht aggregationsansichtControl = new();

				DocumentHelper.CreateView(Document, aggregationsansichtControl, new BriveVik.Easymap.Aggregation.UI.ControlUI.AggregationsansichtControlUI(), aggregationsansichtControl.Caption);

				// Searched again because CreateView registers the new view in the node manager.
				nodeAggregansicht = ((System.Collections.Generic.IEnumerable<BriveVik.Common.ComponentModel.ILTComponent>)Document.NodeManager.Items.FindByTypeLocal(typeof(Aggregationsansicht))).FirstOrDefault();
			}

			// If creation did not produce a findable view, nothing is activated.
			if( nodeAggregansicht == null)
			{
				return;
			}

			Document.Form.ActivateComponent(nodeAggregansicht);

            Aggregationsansicht wnh = nodeAggregansicht as Aggregationsansicht;

			if (wnh == null)
			{
				return;
			}

			// The explorer gets focus before the structure is selected in it.
			wnh.Explorer.Focus();

			wnh.Explorer.SelectedStructure = abl.Structure;
		}

		protected override void OnExecute(BriveVik.Common.CommandSupport.CommandExecuteArgs executeArgs)
		{

			if (m_gl == null)
			{
				return;
			}

			// Layers that are not aggregation layers are ignored without feedback.
			AggregationBaseLayer abl = m_gl.LogicalLayer as AggregationBaseLayer;


			if (abl != null)
			{
				OnDoCommand(abl);
			}
		}

	}
}
