/*
 * Base for commands that act on one layer but can run over several layers at once. Each instance
 * contributes its layer to a shared MultiLayerCommandArgs. The before, do and after steps then run
 * once for the whole set.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased
{
	public abstract class LayerBasedInDstCommand : InseldarstellungCommand
	{
		public class MultiLayerCommandArgs : EventArgs
		{
			public List<WindowlessComponent> AffectedLayers = new List<WindowlessComponent>();
		}

		/// <summary>
		/// The layer this instance adds to the shared args and whose caption fills the display
		/// text.
		/// </summary>
		protected WindowlessComponent m_layer = null;

		/// <summary>
		/// Conducts the command.
		/// </summary>
		/// <returns>Returns true if the command was successfull.</returns>
		protected abstract bool OnDoCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e);

		public LayerBasedInDstCommand(WindowlessComponent layer, string cmdDescription)
			: base(cmdDescription)
		{
			this.m_layer = layer;
		}

		/// <summary>
		/// Replaces the "[Caption]" placeholder with the layer caption when a layer is set.
		/// </summary>
		protected override string PrepareDisplayableText()
		{
			string result = base.PrepareDisplayableText();
			if (this.m_layer != null)
				result = result.Replace("[Caption]", m_layer.Caption);
			return result;
		}

		/// <summary>
		/// The per-call hooks are sealed no-ops; the real before and after work runs in ExecMulti.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		protected sealed override bool OnBeforeCommand(CommandExecuteArgs executeArgs)
		{
			return true;
		}

		[System.ComponentModel.Browsable(false)]
		protected sealed override bool OnAfterCommand(CommandExecuteArgs executeArgs, bool bSuccess)
		{
			return true;
		}

		/// <summary>
		/// Without a multi-command context the single layer executes at once. With one, for example
		/// across three layers, the first consumer creates the shared args in Tag, all three add
		/// their layer, and the third executes with all three.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		protected sealed override bool OnDoCommand(CommandExecuteArgs executeArgs)
		{
			// The null-conditional also lets a null executeArgs take the single-layer path.
			MultiCommandExecutionContext mcec = executeArgs?.ExecutionContext as MultiCommandExecutionContext;
			if (mcec == null)
			{
				MultiLayerCommandArgs mcea = new MultiLayerCommandArgs();
				mcea.AffectedLayers.Add(m_layer);
				this.ExecMulti(executeArgs, mcea);
            }
			else
			{
                if (mcec.IsFirstConsumer)
					mcec.Tag = new MultiLayerCommandArgs();

				MultiLayerCommandArgs mcea = (MultiLayerCommandArgs)mcec.Tag;

                mcea.AffectedLayers.Add(m_layer);

				if (mcec.IsLastConsumer)
				{
					this.ExecMulti(executeArgs, mcea);
                }
            }
			// Returns true whatever the inner command did.
			return true;
		}

		/// <summary>
		/// The result of the before hook is ignored, and the after hook runs in finally, getting
		/// false if OnDoCommand threw.
		/// </summary>
		private void ExecMulti(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs mcea)
		{
			bool result = false;
			this.OnBeforeCommand(commandExecuteArgs, mcea);
			try { result = this.OnDoCommand(commandExecuteArgs, mcea); }
			finally { this.OnAfterCommand(commandExecuteArgs, mcea, result); }
		}

		protected virtual bool OnBeforeCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e)
		{
			this.RaiseBeforeSetMask();
			return true;
		}

		protected virtual bool OnAfterCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e, bool bSuccess)
		{
			this.RaiseAfterSetMask(bSuccess, e.AffectedLayers);
			return true;
		}
	}
}
