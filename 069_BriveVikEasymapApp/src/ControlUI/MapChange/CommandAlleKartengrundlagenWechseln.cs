/*
 * Supplies the inherited map-change command with its layer set: the geographic layers found in the
 * document's node manager, followed by the logical layer wrappers found in its aggregation
 * structure manager.
 */
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Components;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.MapChange
{
	public class CommandAlleKartengrundlagenWechseln : EMCommandKartengrundlagenWechseln
	{
		public CommandAlleKartengrundlagenWechseln(EMDocument doc)
			: base(doc)
		{
			Document = doc;
		}

		protected override IEnumerable<IGeographicStructureBased> GetLayers()
		{
			List<IGeographicStructureBased> list = new List<IGeographicStructureBased>();
			// Both searches pass checkChilds false, and the list keeps this order, with geographic
			// layers first.
			list.AddRange(LTComponentHelper.FindByType<GeographicLayer>(Document.NodeManager, checkChilds: false));
			list.AddRange(LTComponentHelper.FindByType<LogicalLayerComponentWrapper>(Document.AggregationStructureManager, checkChilds: false));
			return list;
		}
	}
}
