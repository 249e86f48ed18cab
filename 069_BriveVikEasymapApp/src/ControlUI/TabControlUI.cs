using System.Windows.Forms;
using BriveVik.Easymap.Controls.Controls;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Base of the control UIs whose component is shown as a page of the main form's tab control
	/// (the map views). The page is created in PrepareUI under the component's name and taken out
	/// again when the component is deleted or the UI removed.
	/// </summary>
	public abstract class TabControlUI : BaseControlUI
	{
		/// <summary>
		/// The tab page holding the bound control; null while none exists.
		/// </summary>
		protected ITabPage m_TabPage;

		protected TabControlUI()
			: base()
		{
		}

		/// <summary>
		/// When true, the page shows the icon of the bound control.
		/// </summary>
		protected virtual bool InsertTabImages()
		{
			return true;
		}

		private ITabControl TabControl
		{
			get { return this.Document?.MainForm?.TabControl; }
		}

		/// <summary>
		/// Creates the tab page for the bound control if it is missing (also after RemoveUI).
		/// </summary>
		public override void PrepareUI()
		{
			base.PrepareUI();

			if (this.Deleted)
				return;

			ITabControl tc = this.TabControl;
			Control ctrl = this.Control as Control;
			if (tc == null || ctrl == null)
				return;

			ITabPage page = tc.TabPages[this.ControlName];
			if (page == null)
			{
				page = tc.CreatePage();
				page.Name = this.ControlName;
				page.Title = this.Control.Caption;
				page.Control = ctrl;
				tc.TabPages.Add(page);
			}
			m_TabPage = page;
		}

		/// <summary>
		/// Takes the page out of the tab control; the control and this UI stay. PrepareUI brings
		/// it back.
		/// </summary>
		public override void RemoveUI()
		{
			base.RemoveUI();
			this.RemoveTabPage();
		}

		private void RemoveTabPage()
		{
			ITabPage page = m_TabPage;
			m_TabPage = null;
			if (page == null)
				return;
			ITabControl tc = this.TabControl;
			if (tc != null && tc.TabPages.Contains(page))
				tc.TabPages.Remove(page);
			// The page no longer owns the control; the control lives on with its component.
			page.Control = null;
			page.Dispose();
		}

		protected override void DeleteControl()
		{
			base.DeleteControl();
			ITabControl tc = this.TabControl;
			if (tc != null && m_TabPage != null && tc.TabPages.Contains(m_TabPage))
				tc.TabPages.Remove(m_TabPage);
		}

		protected override void UndeleteControl()
		{
			base.UndeleteControl();
			ITabControl tc = this.TabControl;
			if (tc == null)
				return;
			if (m_TabPage == null)
				this.PrepareUI();
			else if (!tc.TabPages.Contains(m_TabPage))
				tc.TabPages.Add(m_TabPage);
		}

		/// <summary>
		/// Selects the page of the control.
		/// </summary>
		public override bool ActivateControl()
		{
			ITabControl tc = this.TabControl;
			if (tc != null && m_TabPage != null && tc.TabPages.Contains(m_TabPage))
				tc.SelectedTab = m_TabPage;
			return base.ActivateControl();
		}

		/// <summary>
		/// Logs that help was requested (F1) in a view.
		/// </summary>
		public static void LogHelpRequested()
		{
			DockingControlUI.LogHelpRequested();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.RemoveTabPage();
			base.Dispose(disposing);
		}
	}
}
