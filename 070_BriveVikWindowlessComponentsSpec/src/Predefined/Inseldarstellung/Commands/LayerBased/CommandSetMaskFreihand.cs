/*
 * Abstract command that lets the user draw a freehand shape with the mouse and ORs it into the
 * masks of the affected layers. Subclasses supply the selection type and the mouse mode manager.
 * OnDoCommand keeps the args in m_e and hands the layers and two callbacks to AlterMask. Those
 * callbacks raise the before and after mask events, replacing the immediate raising done by the
 * base hooks.
 */
using System;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased
{
	[CommandOrdinal(30)]
	public abstract class CommandSetMaskFreihand : LayerBasedInDstCommand
	{
		/// <summary>
		/// Set at the start of each OnDoCommand and read later by the callbacks; a newer execution
		/// overwrites it.
		/// </summary>
		private MultiLayerCommandArgs m_e;

		/// <summary>
		/// Returns the selection type that is the parameter for the InseldarstellungLayer method.
		/// </summary>
		protected abstract InseldarstellungHelper.FreehandSelectionType GetFreehandSelectionType();
		protected abstract MouseModeManager GetMouseModeManager();

		public CommandSetMaskFreihand(WindowlessComponent l, string cmdDescription)
			: base(l, cmdDescription)
		{ }

		/// <summary>
		/// Sealed to return true without raising BeforeSetMask, because that event is raised from
		/// the AlterMask callback instead.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		protected sealed override bool OnBeforeCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e)
		{
			return true;
		}

		[System.ComponentModel.Browsable(false)]
		protected sealed override bool OnAfterCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e, bool bSuccess)
		{
			return true;
		}

		protected virtual void OnBeforeSetMask(object sender, MultiLayerCommandArgs e)
		{
			this.RaiseBeforeSetMask();
		}

		protected virtual void OnAfterSetMask(object sender, MultiLayerCommandArgs e)
		{
			// Always reports success, using the layers stored when the command started.
			this.RaiseAfterSetMask(true, m_e.AffectedLayers);
		}

		private void InternalOnBeforeSetMask(object sender, EventArgs e)
		{
			OnBeforeSetMask(sender, m_e);
		}

		private void InternalOnAfterSetMask(object sender, EventArgs e)
		{
			OnAfterSetMask(sender, m_e);
		}

		/// <summary>
		/// Conducts the command.
		/// </summary>
		/// <returns>Returns true if the command was successfull.</returns>
		protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e)
		{
			this.m_e = e;
			InseldarstellungHelper.LayerCollection.AlterMask(
				GetMouseModeManager(),
				e.AffectedLayers,
				MaskAlterOp.Or,
				GetFreehandSelectionType(),
				new EventHandler(InternalOnBeforeSetMask),
				new EventHandler(InternalOnAfterSetMask));
			// Returns true once AfterMask has been handed the work, not once the mask has been
			// altered.
			return true;
		}
	}
}
