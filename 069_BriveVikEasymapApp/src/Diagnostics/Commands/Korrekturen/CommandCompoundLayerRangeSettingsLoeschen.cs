/*
 * Replaces the visibility controller of every compound layer in the document with a new one
 * created by the current CustomVisibilityControllerFactory. The previous controller and its
 * settings are dropped. If the document or the factory is missing, the command does nothing.
 */
using System.Collections.Generic;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Factories;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Diagnostics.Commands.Korrekturen
{
	internal class CommandCompoundLayerRangeSettingsLoeschen : Command
	{
		public CommandCompoundLayerRangeSettingsLoeschen()
			: base("Ungültige EM 10.2 Anzeigebereiche entfernen")
		{
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if (Document == null)
			{
				return;
			}

			// If no factory is current, no layer is touched.
			CustomVisibilityControllerFactory cvcf = CustomVisibilityControllerFactory.Current;
			if (cvcf == null)
			{
				return;
			}

			IEnumerable<CompoundLayer> compoundLayers = Document.NodeManager.FindByType<CompoundLayer>();
			foreach (CompoundLayer cl in compoundLayers)
			{
				ResetCompoundLayerRangeSettings(cl, cvcf);
			}
		}

		/// <summary>
		/// Create receives the layer itself, so each layer gets its own controller instance.
		/// </summary>
		private void ResetCompoundLayerRangeSettings(CompoundLayer cl, CustomVisibilityControllerFactory f)
		{
			// Nur bei EM 10.2: Die Anzeigebereiche der Layer von CompoundLayer-Objekten werden nun über CustomVisibilities gesteuert. Vorher wurde dort ein RangeSettings benutzt.
			cl.CustomVisibilityController = f.Create(cl);
		}
	}
}
