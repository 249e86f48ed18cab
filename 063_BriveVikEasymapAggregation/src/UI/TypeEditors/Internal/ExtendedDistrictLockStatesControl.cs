/*
 * Edits DistrictLockStates through three "prevent" check boxes and an "all" check box, for use as
 * a pop-up editor. The LockStates setter loads the boxes and derives the state of the "all" box,
 * while m_bInitializing keeps the change handlers quiet during such updates made in code. Any
 * change by the user, pressing Escape, or a click outside the client area raises RequestClose so
 * that the host can close the editor; the host then reads LockStates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Easymap.Aggregation.UI.TypeEditors.Internal
{
	[ToolboxItem(false)]
	public class ExtendedDistrictLockStatesControl : UserControl
	{
		#region * members

		/// <summary>
		/// Set while check boxes are changed from code, so that their CheckedChanged handlers
		/// neither raise RequestClose nor cascade into each other.
		/// </summary>
		private bool m_bInitializing;

		private System.ComponentModel.IContainer components;

		#endregion * members

		#region ** ctor

		/// <summary />
		public ExtendedDistrictLockStatesControl()
			: base()
		{
			InitializeComponent();
		}

		#endregion ** ctor

		#region ** events

		/// <summary />
		public event EventHandler RequestClose;

		/// <summary />
		private void RaiseRequestClose()
		{
			if (RequestClose != null)
				RequestClose(this, EventArgs.Empty);
		}

		#endregion ** events

		#region ** properties

		/// <summary />
		public DistrictLockStates LockStates
		{
			get
			{
				// Starts from allow-all and copies only the three boxes, so any other setting of
				// DistrictLockStates keeps its allow-all value.
				var result = DistrictLockStates.NewAllowAll();
				result.PreventGrowing = cbPreventAdd.Checked;
				result.PreventShrinking = cbPreventRemove.Checked;
				result.PreventDelete = cbPreventDelete.Checked;

				return result;
			}
			set
			{
				this.m_bInitializing = true;

				cbPreventAdd.Checked = value.PreventGrowing;
				cbPreventRemove.Checked = value.PreventShrinking;
				cbPreventDelete.Checked = value.PreventDelete;

				// The "all" box summarises the three: all checked gives Checked, none checked
				// gives unchecked, and a mix gives Indeterminate.
				if (cbPreventAdd.Checked && cbPreventRemove.Checked && cbPreventDelete.Checked)
					cbAllowAll.CheckState = CheckState.Checked;
				else if (!cbPreventAdd.Checked && !cbPreventRemove.Checked && !cbPreventDelete.Checked)
					cbAllowAll.Checked = false;
				else
					cbAllowAll.CheckState = CheckState.Indeterminate;

				this.m_bInitializing = false;
			}
		}

		#endregion ** properties

		#region ** event handler

		private void cbAllowAll_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bInitializing) return;

			// The indeterminate state carries no single value, so it must not overwrite the three
			// boxes.
			if (cbAllowAll.CheckState == CheckState.Indeterminate) return;

			this.m_bInitializing = true;
			// The flag stays set here so that the three individual handlers do not each raise
			// RequestClose; it is raised once afterwards.
			cbPreventAdd.Checked = cbAllowAll.Checked;
			cbPreventRemove.Checked = cbAllowAll.Checked;
			cbPreventDelete.Checked = cbAllowAll.Checked;
			this.m_bInitializing = false;

			RaiseRequestClose();
		}

		private void cbPreventAdd_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bInitializing) return;

			RaiseRequestClose();
		}

		private void cbPreventRemove_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bInitializing) return;

			RaiseRequestClose();
		}

		private void cbPreventDelete_CheckedChanged(object sender, EventArgs e)
		{
			if (this.m_bInitializing) return;

			RaiseRequestClose();
		}

		private void SetDistrictLockMode_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				RaiseRequestClose();
			}
		}

		private void SetDistrictLockMode_MouseClick(object sender, MouseEventArgs e)
		{
			// Clicks that land outside the control's client rectangle count as leaving the editor.
			if (!this.ClientRectangle.Contains(e.X, e.Y))
			{
				RaiseRequestClose();
			}
		}

		#endregion ** event handler

		#region Disposing

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
				components.Dispose();

			// Drops the subscribers so that a disposed control no longer holds references to its
			// host's handlers.
			if (disposing)
				this.RequestClose = null;

			base.Dispose(disposing);
		}

		#endregion

		#region Vom Komponenten-Designer generierter Code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtendedDistrictLockStatesControl));
			this.cbPreventDelete = new System.Windows.Forms.CheckBox();
			this.cbPreventRemove = new System.Windows.Forms.CheckBox();
			this.cbPreventAdd = new System.Windows.Forms.CheckBox();
			this.cbAllowAll = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// cbPreventDelete
			// 
			resources.ApplyResources(this.cbPreventDelete, "cbPreventDelete");
			this.cbPreventDelete.Name = "cbPreventDelete";
			this.cbPreventDelete.UseVisualStyleBackColor = true;
			this.cbPreventDelete.CheckedChanged += new System.EventHandler(this.cbPreventDelete_CheckedChanged);
			// 
			// cbPreventRemove
			// 
			resources.ApplyResources(this.cbPreventRemove, "cbPreventRemove");
			this.cbPreventRemove.Name = "cbPreventRemove";
			this.cbPreventRemove.UseVisualStyleBackColor = true;
			this.cbPreventRemove.CheckedChanged += new System.EventHandler(this.cbPreventRemove_CheckedChanged);
			// 
			// cbPreventAdd
			// 
			resources.ApplyResources(this.cbPreventAdd, "cbPreventAdd");
			this.cbPreventAdd.Name = "cbPreventAdd";
			this.cbPreventAdd.UseVisualStyleBackColor = true;
			this.cbPreventAdd.CheckedChanged += new System.EventHandler(this.cbPreventAdd_CheckedChanged);
			// 
			// cbAllowAll
			// 
			resources.ApplyResources(this.cbAllowAll, "cbAllowAll");
			this.cbAllowAll.Name = "cbAllowAll";
			this.cbAllowAll.UseVisualStyleBackColor = true;
			this.cbAllowAll.CheckedChanged += new System.EventHandler(this.cbAllowAll_CheckedChanged);
			// 
			// ExtendedDistrictLockStatesControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbPreventDelete);
			this.Controls.Add(this.cbPreventRemove);
			this.Controls.Add(this.cbPreventAdd);
			this.Controls.Add(this.cbAllowAll);
			this.Name = "ExtendedDistrictLockStatesControl";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SetDistrictLockMode_KeyDown);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SetDistrictLockMode_MouseClick);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private CheckBox cbPreventDelete;

		private CheckBox cbPreventRemove;

		private CheckBox cbPreventAdd;

		private CheckBox cbAllowAll;
	}
}
