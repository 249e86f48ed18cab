using System;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers.Creation;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapViewHelper.Kartenexport {
	/// <summary>
	/// Exports one geographic layer. Every command of this kind carries the same name
	/// (<see cref="DefaultName"/>), so a compound layer finds the export command of each of its
	/// layers by that name. The export permissions decide whether the layer may be written by a
	/// map creator.
	/// </summary>
	public class CommandExportGeographicLayer : Command {
		public const string DefaultName = "CommandExportGeographicLayer";

		public CommandExportGeographicLayer(GeographicLayer layer, IExportPermissions permissions, IExportPermissions2 permissions2)
			: base(DefaultName, Kartenexport_Resources.Kartenexport) {
			Layer = layer ?? throw new ArgumentNullException(nameof(layer));
			Permissions = permissions;
			Permissions2 = permissions2;
		}

		/// <summary>
		/// The layer that is exported.
		/// </summary>
		public GeographicLayer Layer { get; private set; }

		public IExportPermissions Permissions { get; protected set; }

		public IExportPermissions2 Permissions2 { get; protected set; }

		/// <summary>
		/// Asks both permissions; a permission that is not set does not forbid. The second one may
		/// show its reason to the user in the parent window.
		/// </summary>
		protected bool IsExportAllowed(IWin32Window parent, IPhysicalMapCreator mapCreator) {
			if (Permissions != null && !Permissions.IsAllowed(Layer, mapCreator))
				return false;
			if (Permissions2 != null && !Permissions2.IsAllowed(parent, Layer, mapCreator))
				return false;
			return true;
		}
	}
}
