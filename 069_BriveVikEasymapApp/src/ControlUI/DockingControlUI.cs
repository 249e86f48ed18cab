using System;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Theming.Winforms;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Base of the control UIs whose component is shown as a docking panel of the main form
	/// (explorers, toolbox, tables, property view). The panel is created in PrepareUI under the
	/// component's name, so saved docking layouts find it by that name; the subclasses say where
	/// it docks by default.
	/// </summary>
	public abstract class DockingControlUI : BaseControlUI
	{
		/// <summary>
		/// The docking panel holding the bound control; null while none exists.
		/// </summary>
		protected IDockingContent dockingContent;

		protected DockingControlUI()
			: base()
		{
		}

		#region Docking defaults

		/// <summary>Types of controls whose window gets this panel as an extra tab.</summary>
		public abstract Type[] DockingFindWindow { get; }

		/// <summary>Types of controls whose zone takes this panel when no window is used.</summary>
		public abstract Type[] DockingFindZone { get; }

		/// <summary>Zone states that are never used for this panel.</summary>
		public abstract Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates { get; }

		/// <summary>Docking state used when no matching zone exists.</summary>
		public abstract Crownwood.DotNetMagic.Docking.State DockingState { get; }

		/// <summary>True if the panel starts auto-hidden in the standard layout.</summary>
		public abstract bool DockingAutoHiddenDefault { get; }

		/// <summary>True if the panel is added as a tab to a matching window.</summary>
		public virtual bool DockingUseTabs
		{
			get { return true; }
		}

		/// <summary>
		/// When true, activating the control of an auto-hidden panel slides the panel out.
		/// </summary>
		protected virtual bool ActivateControlForceAutoMaximize
		{
			get { return true; }
		}

		/// <summary>
		/// When true, the panel's tab shows the icon of the bound control.
		/// </summary>
		protected virtual bool InsertTabImages()
		{
			return true;
		}

		#endregion

		/// <summary>
		/// True while the panel exists, is shown and the control is not deleted.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return !this.Deleted && this.dockingContent != null && this.dockingContent.Visible;
			}
		}

		private IEMMainForm MainForm
		{
			get { return this.Document?.MainForm; }
		}

		/// <summary>
		/// Creates the docking panel for the bound control if it is missing (also after RemoveUI)
		/// and places it by the docking defaults.
		/// </summary>
		public override void PrepareUI()
		{
			base.PrepareUI();

			if (this.Deleted)
				return;

			IEMMainForm frm = this.MainForm;
			Control ctrl = this.Control as Control;
			if (frm == null || frm.DockingManager == null || ctrl == null)
				return;

			IDockingContent ct = frm.DockingManager.Contents.FindUniqueName(this.ControlName);
			if (ct == null)
			{
				ct = DockingHelper.CreateDockingContent(frm, ctrl, this.ControlName, this.Control.Caption);
				if (ct == null)
					return;
				this.dockingContent = ct;
				if (!this.InsertTabImages())
					DockingHelper.DisposeDockingContentIcon(ct);
				DockingHelper.AddContent(frm, ct, this.DockingState, this.DockingUseTabs, this.DockingFindWindow, this.DockingFindZone, this.DockingFindZoneExcludeStates);
			}
			else
			{
				this.dockingContent = ct;
			}
		}

		/// <summary>
		/// Takes the panel out of the main form; the control and this UI stay. PrepareUI brings it
		/// back.
		/// </summary>
		public override void RemoveUI()
		{
			base.RemoveUI();
			this.RemoveDockingContent();
		}

		private void RemoveDockingContent()
		{
			IDockingContent ct = this.dockingContent;
			this.dockingContent = null;
			if (ct == null)
				return;

			IEMMainForm frm = this.MainForm;
			bool ignore = false;
			if (frm != null)
			{
				ignore = frm.IgnoreContentClose;
				frm.IgnoreContentClose = true;
			}
			try
			{
				if (frm != null && frm.DockingManager != null && frm.DockingManager.Contents.Contains(ct))
				{
					if (ct.Visible)
						frm.DockingManager.HideContent(ct, false, true, true);
					frm.DockingManager.Contents.Remove(ct);
				}
				DockingHelper.DisposeDockingContent(ct);
			}
			finally
			{
				if (frm != null)
					frm.IgnoreContentClose = ignore;
			}
		}

		/// <summary>
		/// Takes the panel out of the main form; UndeleteControl makes it anew.
		/// </summary>
		protected override void DeleteControl()
		{
			base.DeleteControl();
			this.RemoveDockingContent();
		}

		protected override void UndeleteControl()
		{
			base.UndeleteControl();

			IEMMainForm frm = this.MainForm;
			if (frm == null || frm.DockingManager == null)
				return;

			if (this.dockingContent == null || !frm.DockingManager.Contents.Contains(this.dockingContent))
			{
				this.dockingContent = null;
				this.PrepareUI();
			}
			else if (!this.dockingContent.Visible)
			{
				frm.DockingManager.ShowContent(this.dockingContent);
			}
		}

		/// <summary>
		/// Brings the panel to the front (sliding it out when auto-hidden and allowed) and selects
		/// the control.
		/// </summary>
		public override bool ActivateControl()
		{
			IEMMainForm frm = this.MainForm;
			if (frm != null && frm.DockingManager != null && this.dockingContent != null)
			{
				if (!this.dockingContent.Visible)
					frm.DockingManager.ShowContent(this.dockingContent);
				if (this.dockingContent.IsAutoHidden && this.ActivateControlForceAutoMaximize)
					frm.DockingManager.ToggleContentAutoHide(this.dockingContent);
				this.dockingContent.BringToFront();
			}
			return base.ActivateControl();
		}

		#region Notifications from document and main form

		/// <summary>
		/// Called after a docking layout was applied: the layout may have replaced the panel, so
		/// it is looked up again by name and its icon set anew.
		/// </summary>
		public virtual void NotifyDockingConfigApplied()
		{
			IEMMainForm frm = this.MainForm;
			if (frm == null || frm.DockingManager == null || this.Deleted)
				return;

			IDockingContent ct = frm.DockingManager.Contents.FindUniqueName(this.ControlName);
			if (ct == null)
				return;
			this.dockingContent = ct;
			if (this.InsertTabImages())
				DockingHelper.InitDockingContentIcon(ct);
		}

		/// <summary>
		/// Called when an auto-hidden panel slides out; only this UI's own panel is handled.
		/// </summary>
		public virtual void NotifyAutoHideOpening(IDockingContent content)
		{
			if (content == null || !Equals(content, this.dockingContent))
				return;
			if (!this.Activated)
				this.Activate();
		}

		/// <summary>
		/// Called when an auto-hidden panel slides back in; only this UI's own panel is handled.
		/// </summary>
		public virtual void NotifyAutoHideClosed(IDockingContent content)
		{
			if (content == null || !Equals(content, this.dockingContent))
				return;
			if (this.Activated)
				this.Deactivate();
		}

		#endregion

		#region Theming

		/// <summary>
		/// Applies the colour scheme to the bound control.
		/// </summary>
		public virtual void ApplyControlUIColorScheme(ApplyColorSchemeArgs args)
		{
			Control ctrl = this.Control as Control;
			if (ctrl == null || ctrl.IsDisposed)
				return;
			AmbientColorTheming.ApplyColorScheme(ctrl, args);
		}

		#endregion

		#region Help

		/// <summary>
		/// Logs that help was requested (F1) in a view.
		/// </summary>
		public static void LogHelpRequested()
		{
			BriveVik.Services.Telemetry.LogAction("Hilfe");
			BriveVik.Services.Telemetry.LogAction("Hilfe_F1");
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.dockingContent != null)
				{
					DockingHelper.DisposeDockingContent(this.dockingContent);
					this.dockingContent = null;
				}
			}
			base.Dispose(disposing);
		}
	}
}
