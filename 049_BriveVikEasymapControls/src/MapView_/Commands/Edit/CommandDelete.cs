/*
 * Deletes the selected map objects by handing them to the delete procedure held by the map view,
 * with Delete as the shortcut. Two separate tests are used. The static CanDelete filters objects
 * at execution time. EnableDelete decides the enabled state from the view's read-only flag and
 * each object's CanDelete. Execution stops without action when the view is read-only, when no
 * delete procedure is set, or when nothing in the selection passes CanDelete.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.Controls.MapViewHelper;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Edit
{
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	[CommandOrdinal(119)]
	[Category(@"Edit\CopyPaste")]
	public class CommandDelete : MapViewCommand
	{
		public CommandDelete(IContainer c)
			: base(c, MapView_Command_Resources.CommandDelete_Text)
		{
		}

		protected override Keys DefaultShortcutKeys => Keys.Delete;

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Delete;
		}

		public static bool CanDelete(ILTComponent component)
		{
			// A null component throws, so a selection passed through this filter must not contain
			// null entries.
			if (component == null) throw new ArgumentNullException();
			// IsDefined with inherit set to false only sees a PreventDeletion attribute declared
			// on the concrete class itself, not one declared on its base classes.
			if (component.GetType().IsDefined(typeof(PreventDeletion), false)) return false;
			if (!(component is WindowlessComponents.WindowlessComponent wlc)) return true;
			return wlc.CanDelete;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if(CancelExecution(commandExecuteArgs)) return;
			if (MapView.ReadOnly) return;
			if (MapView.DeleteObjectProc == null) return;
			// Objects that fail CanDelete are dropped silently. If none remain, the delete
			// procedure is never called.
			ILTComponent[] objectsForDelete =
				MapContainer.SelectedObjects.Where(CanDelete).ToArray();
			if(objectsForDelete.Length==0) return;
			MapView.DeleteObjectProc(objectsForDelete);
		}

		private bool EnableDelete(ILTComponent c)
		{
			if (MapView.ReadOnly) return false;
			// Components that are not LTComponent count as deletable here. This test is separate
			// from the PreventDeletion check in CanDelete.
			if (!(c is LTComponent c1)) return true;
			return c1.CanDelete;
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			// Unlike copy, an empty selection disables the command because of the Count check
			// before TrueForAll.
			return MapContainer.SelectedObjects.Count > 0 && MapContainer.SelectedObjects.TrueForAll(EnableDelete);
		}
	}
}
