/*
 * Hosts an EditCommit text box in a tool strip: each property reads and writes the hosted control,
 * and the control's CommitChange is re-raised as this item's CommitChange with the item as sender.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.Textfields
{
	/// <summary>
	/// An <see cref="EditCommit"/> text box for tool strips; its CommitChange is passed on.
	/// </summary>
	[ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
	public class ToolStripEditCommit : ToolStripControlHost
	{
		public ToolStripEditCommit()
			: base(new EditCommit())
		{
		}

		public EditCommit EditCommitControl
		{
			// The cast holds because the constructor passes a new EditCommit as the hosted
			// control.
			get { return (EditCommit)Control; }
		}

		public event EventHandler CommitChange;

		[DefaultValue(false)]
		public bool AcceptsReturn
		{
			get { return EditCommitControl.AcceptsReturn; }
			set { EditCommitControl.AcceptsReturn = value; }
		}

		[DefaultValue(true)]
		public bool FireCommitEventAtTextPropertyChange
		{
			get { return EditCommitControl.FireCommitEventAtTextPropertyChange; }
			set { EditCommitControl.FireCommitEventAtTextPropertyChange = value; }
		}

		[DefaultValue(true)]
		public bool FireCommitOnLeave
		{
			get { return EditCommitControl.FireCommitOnLeave; }
			set { EditCommitControl.FireCommitOnLeave = value; }
		}

		[DefaultValue(EditCommitFormat.None)]
		public EditCommitFormat InputFormat
		{
			get { return EditCommitControl.InputFormat; }
			set { EditCommitControl.InputFormat = value; }
		}

		/// <summary>
		/// The host calls this method and OnUnsubscribeControlEvents when the control is attached
		/// and detached, so the forwarding handler is added and removed in step with them.
		/// </summary>
		protected override void OnSubscribeControlEvents(Control control)
		{
			base.OnSubscribeControlEvents(control);
			((EditCommit)control).CommitChange += EditCommit_CommitChange;
		}

		protected override void OnUnsubscribeControlEvents(Control control)
		{
			((EditCommit)control).CommitChange -= EditCommit_CommitChange;
			base.OnUnsubscribeControlEvents(control);
		}

		private void EditCommit_CommitChange(object sender, EventArgs e)
		{
			OnCommitChange(e);
		}

		/// <summary>
		/// Raises CommitChange with this item, not the hosted control, as sender; derived classes
		/// can override this to act before the event or instead of it.
		/// </summary>
		protected virtual void OnCommitChange(EventArgs e)
		{
			if (CommitChange != null)
				CommitChange(this, e);
		}
	}
}
