using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.CommandSupport
{
	/// <summary>
	/// Base of every menu, tool bar, context menu and plugin command. A command is a component
	/// (it can be placed on a form in the designer) with a name, a text and a state (Visible,
	/// Enabled, CheckState). Update(context) lets the command compute its state in OnUpdate,
	/// ExecuteAsync(context) runs OnExecuteAsync, which by default calls OnExecute. Items bound to the
	/// command (ICommandBoundToolstripItem) follow its state through UpdateUIRequired.
	/// </summary>
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	[DefaultProperty("Text")]
	public class Command : Component, ICommand, INotifyPropertyChanged
	{
		private string m_name;
		private string m_text;
		private string m_toolTipText;
		private CommandType m_commandType;
		private bool m_visible = true;
		private bool m_enabled = true;
		private bool m_available = true;
		private CheckState m_checkState = CheckState.Unchecked;
		private bool m_checkOnClick;
		private System.Windows.Forms.Keys m_shortcutKeys;
		private bool m_shortcutKeysSet;
		private bool m_supportsMultiselect;
		private Dictionary<string, string> m_operationProperties;
		private EventHandler m_onClick;

		public Command()
		{
			ShouldSerializeProperties = true;
		}

		/// <summary>
		/// Creates the command for a component: it joins the component's container, when it has
		/// one.
		/// </summary>
		public Command(IComponent component)
			: this()
		{
			IContainer container = component?.Site?.Container;
			if (container != null)
			{
				container.Add(this);
			}
		}

		public Command(IContainer container)
			: this()
		{
			if (container != null)
			{
				container.Add(this);
			}
		}

		/// <summary>
		/// Creates the command with its display text; the name falls back to the type name.
		/// </summary>
		public Command(string Text)
			: this()
		{
			m_text = Text;
		}

		public Command(string Name, string Text)
			: this()
		{
			m_name = Name;
			m_text = Text;
		}

		public Command(string Name, string Text, bool bSupportsMultiselect)
			: this(Name, Text)
		{
			m_supportsMultiselect = bSupportsMultiselect;
		}

		/// <summary>
		/// Creates the command with a handler that runs when the command is executed.
		/// </summary>
		public Command(string Name, string Text, EventHandler onClick)
			: this(Name, Text)
		{
			m_onClick = onClick;
		}

		public Command(string Name, string Text, bool bSupportsMultiselect, EventHandler onClick)
			: this(Name, Text, bSupportsMultiselect)
		{
			m_onClick = onClick;
		}

		#region properties

		/// <summary>
		/// Whether the designer writes the text properties of this command; built-in commands set
		/// their texts in code.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShouldSerializeProperties { get; protected set; }

		/// <summary>
		/// Whether the operations of a run are written to the trace; commands that run very often
		/// (checks on a timer) switch it off.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShouldLogExecution { get; set; } = true;

		/// <summary>
		/// The name identifies the command (tool bar settings, plugins); without one the type name
		/// is used.
		/// </summary>
		[Category("Command")]
		public virtual string Name
		{
			get
			{
				if (string.IsNullOrEmpty(m_name))
				{
					return Site?.Name ?? GetType().FullName;
				}
				return m_name;
			}
			set
			{
				if (m_name != value)
				{
					m_name = value;
					OnPropertyChanged(nameof(Name));
				}
			}
		}

		[Category("Command")]
		[Localizable(true)]
		public virtual string Text
		{
			get
			{
				return m_text;
			}
			set
			{
				if (m_text != value)
				{
					m_text = value;
					OnPropertyChanged(nameof(Text));
				}
			}
		}

		/// <summary>
		/// Tool tip; without one the displayable text is shown.
		/// </summary>
		[Category("Command")]
		[Localizable(true)]
		public virtual string ToolTipText
		{
			get
			{
				if (string.IsNullOrEmpty(m_toolTipText))
				{
					return GetToolItemText();
				}
				return m_toolTipText;
			}
			set
			{
				if (m_toolTipText != value)
				{
					m_toolTipText = value;
					OnPropertyChanged(nameof(ToolTipText));
				}
			}
		}

		[Category("Command")]
		public CommandType CommandType
		{
			get
			{
				return m_commandType;
			}
			set
			{
				m_commandType = value;
			}
		}

		[Category("Command")]
		[DefaultValue(true)]
		public virtual bool Visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				if (m_visible != value)
				{
					m_visible = value;
					OnPropertyChanged(nameof(Visible));
				}
			}
		}

		[Category("Command")]
		[DefaultValue(true)]
		public virtual bool Enabled
		{
			get
			{
				return m_enabled;
			}
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					OnPropertyChanged(nameof(Enabled));
				}
			}
		}

		/// <summary>
		/// False when the command does not apply at all (for example a missing licence feature);
		/// bound items are only shown when the command is available and visible.
		/// </summary>
		[Category("Command")]
		[DefaultValue(true)]
		public virtual bool Available
		{
			get
			{
				return m_available;
			}
			set
			{
				if (m_available != value)
				{
					m_available = value;
					OnPropertyChanged(nameof(Available));
				}
			}
		}

		[Category("Command")]
		[DefaultValue(CheckState.Unchecked)]
		public virtual CheckState CheckState
		{
			get
			{
				return m_checkState;
			}
			set
			{
				if (m_checkState != value)
				{
					m_checkState = value;
					OnPropertyChanged(nameof(CheckState));
				}
			}
		}

		[Category("Command")]
		[DefaultValue(false)]
		public virtual bool Checked
		{
			get
			{
				return CheckState != CheckState.Unchecked;
			}
			set
			{
				CheckState = value ? CheckState.Checked : CheckState.Unchecked;
			}
		}

		[Category("Command")]
		[DefaultValue(false)]
		public bool CheckOnClick
		{
			get
			{
				return m_checkOnClick;
			}
			set
			{
				if (m_checkOnClick != value)
				{
					m_checkOnClick = value;
					OnPropertyChanged(nameof(CheckOnClick));
				}
			}
		}

		[Category("Command")]
		[DefaultValue(System.Windows.Forms.Keys.None)]
		public virtual System.Windows.Forms.Keys ShortcutKeys
		{
			get
			{
				if (!m_shortcutKeysSet)
				{
					return (System.Windows.Forms.Keys)DefaultShortcutKeys;
				}
				return m_shortcutKeys;
			}
			set
			{
				if (!m_shortcutKeysSet || m_shortcutKeys != value)
				{
					m_shortcutKeysSet = true;
					m_shortcutKeys = value;
					OnPropertyChanged(nameof(ShortcutKeys));
				}
			}
		}

		/// <summary>
		/// Shortcut of the command type, used until ShortcutKeys is set.
		/// </summary>
		protected virtual Keys DefaultShortcutKeys
		{
			get
			{
				return Keys.None;
			}
		}

		/// <summary>
		/// Whether bound menu items take over ShortcutKeys.
		/// </summary>
		[Category("Command")]
		[DefaultValue(false)]
		public bool ApplyShortcutKeys { get; set; }

		[Browsable(false)]
		public virtual bool SupportsMultiselect
		{
			get
			{
				return m_supportsMultiselect;
			}
			set
			{
				m_supportsMultiselect = value;
			}
		}

		private System.Drawing.Image m_image;
		private System.Drawing.Color m_imageTransparentColor = System.Drawing.Color.Empty;

		/// <summary>
		/// Image of bound items for commands without an icon provider.
		/// </summary>
		[Category("Command")]
		[DefaultValue(null)]
		public virtual System.Drawing.Image Image
		{
			get
			{
				return m_image;
			}
			set
			{
				if (m_image != value)
				{
					m_image = value;
					OnPropertyChanged(nameof(Image));
				}
			}
		}

		[Category("Command")]
		public virtual System.Drawing.Color ImageTransparentColor
		{
			get
			{
				return m_imageTransparentColor;
			}
			set
			{
				if (m_imageTransparentColor != value)
				{
					m_imageTransparentColor = value;
					OnPropertyChanged(nameof(ImageTransparentColor));
				}
			}
		}

		/// <summary>
		/// Result of the last run, set by the command (None until it says otherwise, Cancel when it
		/// was cancelled).
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CommandResult CommandResult { get; set; }

		/// <summary>
		/// Whether the last run was cancelled.
		/// </summary>
		[Browsable(false)]
		public bool Cancelled
		{
			get
			{
				return CommandResult == CommandResult.Cancel;
			}
		}

		[Browsable(false)]
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// True while Dispose runs.
		/// </summary>
		[Browsable(false)]
		public bool IsDisposing { get; private set; }

		protected void MarkDisposed()
		{
			IsDisposed = true;
		}

		/// <summary>
		/// Free data of the owner.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Tag { get; set; }

		#endregion

		#region display text

		/// <summary>
		/// The text as shown; derived commands resolve macros in Text here.
		/// </summary>
		protected virtual string PrepareDisplayableText()
		{
			return Text;
		}

		public string GetPrepareDisplayableText()
		{
			return PrepareDisplayableText();
		}

		/// <summary>
		/// Menu path of the command: the displayable text split at backslashes ("Edit\Copy").
		/// </summary>
		public virtual string[] GetToolItemMenuPath()
		{
			string s = PrepareDisplayableText();
			if (s == null)
			{
				return new[] { string.Empty };
			}
			return s.Split('\\');
		}

		/// <summary>
		/// The text of a bound tool item: the last part of the menu path.
		/// </summary>
		public string GetToolItemText()
		{
			string[] path = GetToolItemMenuPath();
			if (path == null || path.Length == 0)
			{
				return string.Empty;
			}
			return path[path.Length - 1];
		}

		public override string ToString()
		{
			return Text ?? Name;
		}

		#endregion

		#region UI update

		/// <summary>
		/// Raised when bound items must read the command state again.
		/// </summary>
		public event EventHandler UpdateUIRequired;

		protected void FireUpdateUIRequired()
		{
			UpdateUIRequired?.Invoke(this, EventArgs.Empty);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Reports a changed property and lets bound items update.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			FireUpdateUIRequired();
		}

		/// <summary>
		/// Lets bound items read the command state again.
		/// </summary>
		public void UpdateToolItem()
		{
			FireUpdateUIRequired();
		}

		/// <summary>
		/// A menu item bound to this command.
		/// </summary>
		public System.Windows.Forms.ToolStripMenuItem CreateMenuItem()
		{
			return new Controls.CommandBoundToolStripMenuItem(this);
		}

		/// <summary>
		/// Computes the command state (Visible, Enabled, CheckState ...) for the context.
		/// </summary>
		public void Update(IExecutionContext executionContext)
		{
			OnUpdate(new CommandUpdateArgs(executionContext));
		}

		/// <summary>
		/// Computes the command state without a context (a command that knows its document itself).
		/// </summary>
		public void Update()
		{
			Update(null);
		}

		protected virtual void OnUpdate(CommandUpdateArgs updateArgs)
		{
		}

		#endregion

		#region execution

		/// <summary>
		/// Raised after the command ran.
		/// </summary>
		public event EventHandler<CommandExecuteArgs> Executed;

		/// <summary>
		/// Runs the command in the context. A command with CheckOnClick toggles its check state
		/// first.
		/// </summary>
		public async Task ExecuteAsync(IExecutionContext executionContext)
		{
			await ExecuteAsyncWithResult(executionContext);
		}

		/// <summary>
		/// Runs the command without a context (no parent window; a command that knows its document
		/// itself).
		/// </summary>
		public Task ExecuteAsync()
		{
			return ExecuteAsync(null);
		}

		/// <summary>
		/// Raised before the command runs; setting Cancel stops it.
		/// </summary>
		public event CancelEventHandler Executing;

		/// <summary>
		/// Runs the command; false when it was stopped by Executing, cancelled or reported Cancel
		/// or Abort as its result.
		/// </summary>
		public async Task<bool> ExecuteAsyncWithResult(IExecutionContext executionContext)
		{
			CancelEventArgs cancel = new CancelEventArgs();
			Executing?.Invoke(this, cancel);
			if (cancel.Cancel)
			{
				CommandResult = CommandResult.Cancel;
				return false;
			}
			CommandExecuteArgs args = new CommandExecuteArgs(executionContext);
			if (CheckOnClick)
			{
				Checked = !Checked;
			}
			m_operationProperties = null;
			CommandResult = CommandResult.None;
			try
			{
				await OnExecuteAsync(args);
			}
			catch (OperationCanceledException)
			{
				CommandResult = CommandResult.Cancel;
				return false;
			}
			TraceOperation();
			Executed?.Invoke(this, args);
			return CommandResult != CommandResult.Cancel && CommandResult != CommandResult.Abort;
		}

		protected virtual Task OnExecuteAsync(CommandExecuteArgs executeArgs)
		{
			OnExecute(executeArgs);
			return Task.FromResult(true);
		}

		protected virtual void OnExecute(CommandExecuteArgs executeArgs)
		{
			m_onClick?.Invoke(this, executeArgs);
		}

		/// <summary>
		/// Records a property of the running command (what it did), traced when it ends.
		/// </summary>
		protected void SetOperationProperty(string name, string value)
		{
			if (m_operationProperties == null)
			{
				m_operationProperties = new Dictionary<string, string>();
			}
			m_operationProperties[name] = value;
		}

		/// <summary>
		/// Names the execution of this command in the log, "Execute_" plus the name; commands
		/// override it with a shorter text.
		/// </summary>
		protected virtual string GetLogExecutionText()
		{
			return "Execute_" + Name;
		}

		private void TraceOperation()
		{
			if (m_operationProperties == null || !ShouldLogExecution)
			{
				m_operationProperties = null;
				return;
			}
			foreach (var kv in m_operationProperties)
			{
				Trace.TraceInformation("Command {0}: {1}={2}", Name, kv.Key, kv.Value);
			}
			m_operationProperties = null;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			IsDisposing = true;
			if (disposing)
			{
				UpdateUIRequired = null;
				Executed = null;
				Executing = null;
				PropertyChanged = null;
			}
			IsDisposed = true;
			base.Dispose(disposing);
		}
	}
}
