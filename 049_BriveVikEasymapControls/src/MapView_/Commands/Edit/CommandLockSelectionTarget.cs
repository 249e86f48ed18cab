/*
 * Toggles whether the map container's selection target is locked, with Ctrl+B as the shortcut. The
 * checked state mirrors LockSelectionTarget, and the icon switches between lock and unlock images
 * based on that state. OnUpdate raises a change notification for Image whenever the check state
 * changes, so anything bound to the icon fetches the matching image.
 */
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Edit
{
	[CommandOrdinal(161)]
	[Category(@"Edit\Rest")]
	public class CommandLockSelectionTarget : MapViewCommand
	{
		/// <summary>
		/// Starts as Indeterminate, so the first update that produces Checked or Unchecked always
		/// raises the Image notification.
		/// </summary>
		private CheckState m_lastCheckState = CheckState.Indeterminate;
		public CommandLockSelectionTarget(IContainer c)
			: base(c, MapView_Command_Resources.CommandLockSelectionTarget_Text)
		{
		}

		protected override Keys DefaultShortcutKeys => Keys.Control | Keys.B;

		protected override string GetXamlImageKey()
		{
			if (CheckState == CheckState.Checked)
			{
				return "Resources.Lock";
			}
			return "Resources.Unlock";
		}

		/// <summary>
		/// Builds a throwaway command with no container only to render the lock or unlock icon for
		/// the requested state. The command is disposed once the icon is taken.
		/// </summary>
		public static IImage GetStaticImage(IconProviderArgs args, bool locked)
		{
			using (var cmd = new CommandLockSelectionTarget(null))
			{
				cmd.Checked = locked;
				return cmd.GetIcon(args);
			}
		}

		protected override string GetXamlImageContent()
		{
			if (CheckState == CheckState.Checked)
			{
				return Common.Resources.Lock;
			}
			return Common.Resources.Unlock;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) return;
			// Unlocking always succeeds. Locking needs an existing selection target, so with none
			// the run changes nothing.
			if (MapContainer.LockSelectionTarget)
			{
				MapContainer.LockSelectionTarget = false;
				return;
			}

			if (MapContainer.SelectionTarget != null)
				MapContainer.LockSelectionTarget = true;
		}

		protected override bool CalcChecked()
		{
			return MapContainer.LockSelectionTarget;
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			// The current state is stored after the comparison, so a notification fires once per
			// change and not on every update.
			if (CheckState != m_lastCheckState)
			{
				OnPropertyChanged(@"Image");
			}
			m_lastCheckState = CheckState;
		}
	}
}
