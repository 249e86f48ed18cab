/*
 * Connects to the map-base change command through a static delegate, so that replacing a base
 * layer holder moves every aggregation structure built on that layer to the replacement layer.
 * Attach installs the handler only when the slot is empty, while detach clears the slot no matter
 * who filled it.
 */
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.App.ControlUI.MapChange;
using BriveVik.Maps.Aggregation.Physical;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace BriveVik.Easymap.Aggregation.Components.GrundkartenWechseln
{
	internal static class GrundkarteWechselnAdapter
	{
		public static void AttachToMapChangeCommand()
		{
			// A handler that is already present is kept, so repeated attach calls neither replace
			// it nor stack handlers.
			if (EMCommandKartengrundlagenWechseln.ReplaceAggregateBaseLayersFunc != null)
				return;

			EMCommandKartengrundlagenWechseln.ReplaceAggregateBaseLayersFunc = ReplaceLogicalLayerAsync;
		}
		public static void DetachToMapChangeCommand()
		{
			EMCommandKartengrundlagenWechseln.ReplaceAggregateBaseLayersFunc = null;
		}

		/// <summary>
		/// Ersetzt beim Wechsel der Kartengrundlage die Bausteinebene aller Aggregationsstrukturen, die auf der ersetzten Ebene aufbauen.
		/// </summary>
		public static async Task ReplaceLogicalLayerAsync(EMCommandKartengrundlagenWechseln.ReplaceLogicalLayerArgs e)
		{
			if (e.Component is BaseLayerHolderComponent == false)
				return;

			// Handled is set as soon as the component type matches, even when no structure uses
			// the replaced layer.
			e.Handled = true;

			// The loop runs over a copy, so structures added or removed by the awaited commands
			// don't disturb the iteration.
			var allAggrStructs = e.Document.AggregationStructureManager.Strukturen.ToArray();
			var logLayer = e.Component.GetGeographicStructure();
			foreach (var c in allAggrStructs)
			{
				if (c.BaseLayer == logLayer)
				{
					var newAggrStruct = c as EMAggregationStructureComponent;
					// The cast yields null for structures that are not
					// EMAggregationStructureComponent; those and deleted ones are skipped.
					if (newAggrStruct.IsNullOrDeleted())
						continue;
					var macro = new CommandBausteinebeneWechseln(newAggrStruct, e.Document)
					{
						NewBaseStructure = e.Replacement,
						GeometricAssignmentKorrektur = false,
						MaintainJoinedSachdaten = true
					};
					// The commands are awaited one after another, so each structure switches only
					// after the previous switch has finished.
					await macro.ExecuteAsync();
				}
			}
		}
	}
}
