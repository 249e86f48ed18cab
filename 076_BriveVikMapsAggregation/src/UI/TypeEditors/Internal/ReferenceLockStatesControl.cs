/*
 * A drop-down editor control whose single checkbox holds the lock state. LockStates writes the
 * checkbox and reads it back as a new lock state. Any user change of the checkbox, or the Escape
 * key, raises RequestClose. Setting LockStates also fires CheckedChanged, so m_bInitializing keeps
 * those code-driven changes from asking to close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Maps.Aggregation.UI.TypeEditors.Internal
{
	/// <summary>
	/// Aufklapp-Editor für den Sperrzustand einer Zuordnung: ein Kontrollkästchen "Gesperrt".
	/// Nach jeder Änderung durch den Benutzer wird der Host per <see cref="RequestClose"/> gebeten, den Editor zu schließen.
	/// </summary>
	[ToolboxItem(false)]
	public class ReferenceLockStatesControl : UserControl
	{
		/// <summary>
		/// Gesetzt, solange der Code das Kästchen setzt; dann wird kein Schließen angefordert.
		/// </summary>
		private bool m_bInitializing;

		private CheckBox cbLocked;

		public ReferenceLockStatesControl()
			: base()
		{
			InitializeComponent();
		}

		public event EventHandler RequestClose;

		private void RaiseRequestClose()
		{
			if (RequestClose != null)
				RequestClose(this, EventArgs.Empty);
		}

		public ReferenceLockStates LockStates
		{
			get
			{
				// A new object is built on every read and carries only the checkbox's Locked flag;
				// nothing else from the value given to the setter is kept.
				var result = ReferenceLockStates.NewUnlocked();
				result.Locked = cbLocked.Checked;
				return result;
			}
			set
			{
				m_bInitializing = true;
				// A null value shows as unlocked.
				cbLocked.Checked = value != null && value.Locked;
				m_bInitializing = false;
			}
		}

		private void cbLocked_CheckedChanged(object sender, EventArgs e)
		{
			if (m_bInitializing) return;

			RaiseRequestClose();
		}

		private void ReferenceLockStatesControl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				RaiseRequestClose();
		}

		/// <summary>
		/// Dropping the subscribers leaves the disposed control with no reference to the host's
		/// handler.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				RequestClose = null;

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.cbLocked = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// cbLocked
			// 
			this.cbLocked.AutoSize = true;
			this.cbLocked.Location = new System.Drawing.Point(6, 6);
			this.cbLocked.Name = "cbLocked";
			this.cbLocked.Text = References_Resources.Gesperrt;
			this.cbLocked.UseVisualStyleBackColor = true;
			this.cbLocked.CheckedChanged += new System.EventHandler(this.cbLocked_CheckedChanged);
			// 
			// ReferenceLockStatesControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbLocked);
			this.Name = "ReferenceLockStatesControl";
			this.Size = new System.Drawing.Size(140, 30);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ReferenceLockStatesControl_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
