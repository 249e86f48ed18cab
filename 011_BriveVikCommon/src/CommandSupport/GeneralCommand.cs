using System.ComponentModel;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Command whose work is done by event handlers instead of a subclass: Click runs it,
	/// QueryUpdate computes its state.
	/// </summary>
	public class GeneralCommand : Command
	{
		public GeneralCommand()
		{
		}

		public GeneralCommand(IComponent component)
			: base(component)
		{
		}

		public GeneralCommand(string Name, string Text)
			: base(Name, Text)
		{
		}

		public GeneralCommand(string Name, string Text, GeneralCommandEventHandler OnClick)
			: base(Name, Text)
		{
			if (OnClick != null)
			{
				Click += OnClick;
			}
		}

		public GeneralCommand(string text, GeneralCommandEventHandler OnClick)
			: this(null, text, OnClick)
		{
		}

		public GeneralCommand(string Name, string Text, bool bSupportsMultiselect, GeneralCommandEventHandler OnClick)
			: base(Name, Text, bSupportsMultiselect)
		{
			if (OnClick != null)
			{
				Click += OnClick;
			}
		}

		/// <summary>
		/// Runs the command.
		/// </summary>
		public event GeneralCommandEventHandler Click;

		/// <summary>
		/// Raised on Update to let the owner set Visible, Enabled and CheckState.
		/// </summary>
		public event GeneralCommandEventHandler QueryUpdate;

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			QueryUpdate?.Invoke(this, new GeneralCommandEventArgs(updateArgs?.ExecutionContext));
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			base.OnExecute(executeArgs);
			Click?.Invoke(this, new GeneralCommandEventArgs(executeArgs?.ExecutionContext));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Click = null;
				QueryUpdate = null;
			}
			base.Dispose(disposing);
		}
	}
}
