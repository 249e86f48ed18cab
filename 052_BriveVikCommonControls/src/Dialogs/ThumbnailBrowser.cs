/*
 * Hosts a single thumbnail-browsing page in a tabbed wizard form that has no caption bar, so the
 * wizard can be used as a plain dialog. The Folder, Filter and SelectedFile properties pass
 * straight through to that page. Closing the form ends the page's display before the base class
 * handles the close.
 */
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs
{
	public class ThumbnailBrowser:Wizard.WizardDialog
	{
		PageThumbnailBrowser page = null;

		public ThumbnailBrowser() : base()
		{
			WizardMode = Wizard.WizardModes.Tabbed;
			ShowCaptionBar = false;
			Title = "";
			UsePageCaptionAsTitle = false;
			this.AutoFillCaption = true;

			this.page = CreatePageThumbnailBrowser();
			this.Size = new System.Drawing.Size(814, 421);
			this.page.Dock = DockStyle.Fill;

			Pages.Add(page);
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
		}

		/// <summary>
		/// Subclasses can override this to supply a derived page. It runs inside the constructor,
		/// before the page is docked and added to Pages.
		/// </summary>
		protected virtual PageThumbnailBrowser CreatePageThumbnailBrowser()
		{
			return new PageThumbnailBrowser();
		}

		public string Folder
		{
			get
			{
				return page.Folder;
			}
			set
			{
				page.Folder = value;
			}
		}

		public string Filter
		{
			get
			{
				return page.Filter;
			}
			set
			{
				page.Filter = value;
			}
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		public string SelectedFile
		{
			get
			{
				return page.SelectedFile;
			}
			set
			{
				page.SelectedFile = value;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The page's display is ended before base.OnFormClosing runs.
			if (page != null)
				page.EndShowPage();
			base.OnFormClosing(e);
		}
	}
}
