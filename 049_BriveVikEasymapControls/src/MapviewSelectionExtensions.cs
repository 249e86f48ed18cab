using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren;
using BriveVik.Geometry;
using System.Runtime.CompilerServices;

namespace BriveVik.Easymap.Controls {
	public static class MapviewSelectionExtensions {
		/// <summary>
		/// Ermittelt den ersten Command eines Types aus der mapview.
		/// </summary>
		/// <typeparam name="T">Der Typ nach dem gesucht werden soll.</typeparam>
		/// <param name="mv">Die MapView</param>
		/// <returns>Der gefundene Comand oder null, wenn kein Command des entsprechenden Types gefunden wird.</returns>
		private static T GetCommandOfType<T>(MapView mv) where T:Command {
			if (mv == null) { return null; }
			return mv.Commands.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Aktiviert den ersten Command eines bestimmten Types, wenn dieser vorhanden ist.
		/// </summary>
		/// <typeparam name="T">Der Typ nach dem gesucht werden soll.</typeparam>
		/// <param name="mv">Die MapView</param>
		/// <returns>Task</returns>
		private static async Task ExecCommandOfTypeAsync<T>(this MapView mv) where T : Command {
			var cmd = GetCommandOfType<T>(mv);
			if (cmd == null) { return; }
			// Update refreshes Enabled and Visible; a disabled or hidden command is silently not
			// executed, and a missing command or null view is also a no-op.
			cmd.Update(mv);
			if (!cmd.Enabled || !cmd.Visible) { return; }
			await cmd.ExecuteAsync(mv);
		}

		/// <summary>
		/// Selektion im Rechteck.
		/// </summary>
		/// <param name="mv"></param>
		/// <returns>Task</returns>
		public static async Task SetSelectRectModeAsync(this MapView mv) {
			await ExecCommandOfTypeAsync<CommandStartSelectRectMode>(mv);
		}

		/// <summary>
		/// Selektion im Kreis.
		/// </summary>
		/// <param name="mv"></param>
		public static async Task SetSelectRadiusModeAsync(this MapView mv) {
			await ExecCommandOfTypeAsync<CommandStartSelectCircleMode>(mv);
		}

		/// <summary>
		///  Selektion im Polygon.
		/// </summary>
		/// <param name="mv"></param>
		public static async Task SetSelectPolyModeAsync(this MapView mv) {
			await ExecCommandOfTypeAsync<CommandStartSelectPolyMode>(mv);
		}

		/// <summary>
		/// Selektion durch anklicken (Hinzufügen).
		/// </summary>
		/// <param name="mv"></param>
		/// <returns></returns>
		public static async Task SetSelectMultiModeAsync(this MapView mv) {
			await ExecCommandOfTypeAsync<CommandStartPickMultiMode>(mv);
		}
	}
}
