/*
 * A tool strip drop-down button that shows the generated feed page in a FeedBrowser inside its
 * drop-down. A new browser is created each time the drop-down opens and is disposed when it
 * closes. The icon follows FeedHelper.Current.FeedModified and is refreshed on FeedChanged, which
 * may arrive from a worker thread, and the drop-down opens by itself when the helper requests it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Web;
using BriveVik.Services.WinForms.UpdateClient;
using BriveVik.Theming.Winforms;
using static System.Windows.Forms.Application;

namespace BriveVik.Easymap.App.Feed
{
	public class ShowFeedToolStripItem : XamlToolStripDropDownButton
	{
		private ToolStripControlHost _Host;
		private Panel _HostPanel;

		public ShowFeedToolStripItem()
		{
			// Shows the "changed" icon when the helper has already reported new content.
			XamlImageDefinition = ((FeedHelper.Current.FeedModified) ? Common.Resources.Feed_changed: Common.Resources.Feed);
			Text = "Feed";

			DropDownDirection = ToolStripDropDownDirection.BelowLeft;
			ShowDropDownArrow = false;
			DropDownOpening += ShowFeedToolStripItem_DropDownOpening;
			DropDownClosed += ShowFeedToolStripItem_DropDownClosed;
			((ToolStripDropDownMenu)DropDown).ShowCheckMargin = false;
			((ToolStripDropDownMenu)DropDown).ShowImageMargin = false;

			// Placeholder size only; each opening resizes panel and host to the scaled browser.
			_HostPanel = new Panel();
			_HostPanel.Size = new Size(500, 800);
			_HostPanel.Padding = new Padding(0, 5, 0, 5);
			_Host = new ToolStripControlHost(_HostPanel);
			_Host.Size = _HostPanel.Size;
			_Host.AutoSize = false;
			DropDownItems.Add(_Host);

			// The singleton holds this handler until Dispose removes it.
			FeedHelper.Current.FeedChanged += FeedChanged;
		}

		/// <summary>
		/// Hidden from the designer so the icon set at runtime is not serialized.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string XamlImageDefinition
		{
			get { return base.XamlImageDefinition; }
			set { base.XamlImageDefinition = value; }
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			FeedHelper.Current.FeedChanged -= FeedChanged;
			_Host.Dispose();
			_HostPanel.Dispose();
		}

		private void ShowFeedToolStripItem_DropDownClosed(object sender, EventArgs e)
		{
			// The controls are copied before Clear so they can still be disposed after they are
			// removed from the panel.
			IDisposable[] toBeDisposed = _HostPanel.Controls.OfType<IDisposable>().ToArray();
			_HostPanel.Controls.Clear();
			toBeDisposed.Foreach(i => i.Dispose());
		}

		private void ShowFeedToolStripItem_DropDownOpening(object sender, EventArgs e)
		{
			var window = this.GetWindowFromSender();
			ToolStrip strip = this.GetToolStrip();
			var factor = strip.GetAutoScaleFactor();

			Color backColor = BackColor;
			Color foreColor = ForeColor;
			// With a themed renderer, the tool strip panel color replaces the item's own back
			// color.
			if (strip?.Renderer is ThemedToolstripRenderer renderer)
			{
				backColor = ((ThemedToolstripColorTable)renderer.ColorTable).ColorToolStripPanel;
			}

			FeedBrowser browser = new FeedBrowser();
			browser.ForeColor = foreColor;
			browser.BackColor = backColor;
			// Size and minimum size are multiplied by the strip's auto-scale factor so the browser
			// keeps its proportions at higher DPI.
			browser.Size = new Size(500, 800).Scale(factor);
			browser.MinimumSize = new Size(300, 300).Scale(factor);
			browser.Dock = DockStyle.Fill;

			_HostPanel.Controls.Add(browser);
			// Panel and host take the browser's size so the drop-down fits it.
			_HostPanel.Size = browser.Size;
			_HostPanel.ForeColor = foreColor;
			_HostPanel.BackColor = backColor;
			_Host.Size = browser.Size;
			browser.NavigateToFeed();
		}

		private void FeedChanged(object sender, EventArgs e)
		{
			// Ignored after disposal or while the item is on no tool strip.
			if (IsDisposed) { return; }

			ToolStrip strip = this.GetToolStrip();
			if (strip == null) { return; }

			// FeedChanged comes from a pool thread, so the handler re-posts itself to the strip's
			// UI thread.
			if (strip.InvokeRequired)
			{
				strip.BeginInvoke(new EventHandler(FeedChanged), sender, e);
				return;
			}

			XamlImageDefinition = FeedHelper.Current.FeedModified ? Common.Resources.Feed_changed : Common.Resources.Feed;

			// Opens only when the run was forced or automatic display is on, and only if the
			// helper requested it. ShowFeed is reset so one request opens the drop-down once.
			if (((FeedChangedArgs)e).Force || FeedHelper.Current.AutoShowFeed)
			{
				if (FeedHelper.Current.ShowFeed)
				{
					FeedHelper.Current.ShowFeed = false;
					Deferrer.EnqueueDeferredAction(ShowDropDown, Deferrer.Priority.High);
				}
			}
		}
	}
}
