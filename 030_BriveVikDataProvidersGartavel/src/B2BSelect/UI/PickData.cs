/*
 * Shows the provider's existing cart entries on a wizard page, grouped by local creation date, and
 * lets the user pick one. Picking an entry fills the provider's CartID, SelectionID and TableName
 * and enables Next and Finish. The list reloads whenever the page activates and when the retry
 * button is clicked. While the list loads, a waiting message shows; on a failure or an empty
 * result, the message shows together with the retry button. The acquire button runs
 * CommandStartB2BSelect with a context that asks the provider's service provider first, then
 * reloads the list unless the command was cancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.B2BSelect.Models;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.Gartavel.B2BSelect.Commands;

namespace BriveVik.Data.Providers.Gartavel.B2BSelect.UI
{
	public partial class PickData : WizardPage
	{
		private B2BSelectDataProvider _provider;
		/// <summary>
		/// Marks date group nodes; BeforeSelect cancels selecting them, so AfterSelect can assume
		/// any selected node holds an EntryWrapper.
		/// </summary>
		private readonly string _unselectable;

		public PickData()
		{
			_unselectable = "unselectable";
			InitializeComponent();
			// CanBack and CanApply copy CanCancel's current value; Next and Finish stay off until
			// an entry is chosen.
			CanBack = CanApply = CanCancel;
			CanFinish = CanNext = false;
			Caption = Properties.Resources.CaptionDialog;
			Description = Properties.Resources.DetailsDialog;
			CaptionXamlImageDefinition = Providers.Gartavel.Properties.Resources.Icon;
			btnDatenErwerben.XamlImageDefinition = Providers.Gartavel.Properties.Resources.icon_shop;
		}

		async private Task FillList()
		{
			try
			{
				// The wait cursor stays on across the await and ends when the block is left,
				// including on an exception.
				using (new WaitCursor(ParentWizard))
				{
					ErrorPanel.Visible = true;
					Nochmal.Visible = false;
					treeView.Nodes.Clear();
					ErrorText.Text = Properties.Resources.Waiting;
					// Provider must be set before the page activates; a null provider throws here,
					// and the error is shown in the panel.
					var verfuegbareDaten = await Provider.AllDataAvailable();

					// Groups on the short date string of CreateDate converted from UTC to local
					// time, the same conversion EntryWrapper uses for display.
					var source = verfuegbareDaten.GroupBy(entry => TimeZoneInfo.ConvertTimeFromUtc(entry.CreateDate, TimeZoneInfo.Local).ToShortDateString()).ToList();
					// An empty result keeps the panel visible and shows the no-data text with the
					// retry button.
					if (source.Any())
					{
						ErrorPanel.Visible = false;
						foreach (var grouping in source)
						{
							var node = new TreeNode(grouping.Key) { Tag = _unselectable };
							foreach (var entry in grouping)
							{
								var wrapper = new EntryWrapper(entry);
								var node2 = new TreeNode { Tag = wrapper, Text = wrapper.ToString() };
								node.Nodes.Add(node2);
							}
							treeView.Nodes.Add(node);
						}
					}
					else
						ShowErrorText(Properties.Resources.NoData);
				}
			}
			catch (Exception e)
			{
				// Shows the message of the exception and of each inner exception on its own line,
				// followed by the tips text, and traces the exception.
				ShowErrorText(ConcatMessage(e)
				              + Environment.NewLine
				              + Properties.Resources.ErrorTips);
				TraceHelper.TraceError(e);
			}
		}

		/// <summary>
		/// Recursive: an outer "A" with an inner "B" yields "A", a newline, "B" and a newline.
		/// </summary>
		private static string ConcatMessage(Exception e, string msg = null)
		{
			if (msg == null)
				msg = "";
			if (e != null)
			{
				if (e.Message != null)
					msg = msg + e.Message + Environment.NewLine;
				if (e.InnerException != null)
					msg = ConcatMessage(e.InnerException, msg);
			}
			return msg;
		}

		private void ShowErrorText(string text)
		{
			ErrorText.Text = text;
			Nochmal.Visible = ErrorPanel.Visible = true;
		}

		public B2BSelectDataProvider Provider
		{
			set { _provider = value; }
			get { return _provider; }
		}

		private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			var tag = e.Node.Tag as string;
			if (tag != null)
				if (tag == _unselectable)
					e.Cancel = true;
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			bool canunhold = treeView.SelectedNode != null;

			this.CanFinish = CanNext = canunhold;
			if (canunhold)
			{
				// The tag cast holds because group nodes cannot be selected.
				var ce = ((EntryWrapper)treeView.SelectedNode.Tag).CartEntry;
				Provider.CartID = ce.CartID;
				Provider.SelectionID = ce.SelectionID;
				Provider.TableName = ce.SelectionDescription;
			}
		}

		async private void NochmalClick(object sender, EventArgs e)
		{
			await FillList();
		}

		private void ErrorPanel_Resize(object sender, EventArgs e)
		{
			Center(ErrorText, ErrorPanel);
			Center(Nochmal, ErrorPanel);
			// The retry button sits 6 pixels below the label's preferred height.
			Nochmal.Top = ErrorText.Top + ErrorText.PreferredHeight + 6;
		}

		private static void Center(Control control, Control parent)
		{
			int tw = control.Width;
			Label l = control as Label;
			if (l != null)
			{
				// A label is measured by its text rather than its control width, so the visible
				// text is what gets centred.
				using (var g = l.CreateGraphics())
					tw = (int)g.MeasureString(l.Text, l.Font).Width;
			}
			// For a 300-pixel panel and 100-pixel text, Left is (300 - 100) / 2 = 100.
			control.Left = (parent.Width - tw) / 2;
		}

		/// <summary>
		/// New text changes the measured size, so the message is centred again and Nochmal placed below it.
		/// </summary>
		private void ErrorText_TextChanged(object sender, EventArgs e)
		{
			ErrorPanel_Resize(sender, e);
		}

		async private void PickData_PageActivating(object sender, EventArgs e)
		{
			await FillList();
		}

		async private void btnDatenErwerben_Click(object sender, EventArgs e)
		{
			var cmd = new CommandStartB2BSelect();
			var ctx = new PickDataExecutionContext(this);
			// Update computes Enabled from the license and the host; a disabled command is
			// unexpected here, so it is asserted and skipped.
			cmd.Update(ctx);
			if (!cmd.Enabled)
			{
				TraceHelper.Assert(false);
				return;
			}

			// The page stays disabled through the command and the reload; finally re-enables it on
			// success, cancel or error.
			this.Enabled = false;
			try
			{
				await cmd.ExecuteAsync(ctx);
				await FillList();
			}
			catch (OperationCanceledException)
			{
				// A cancelled command skips the reload.
				return;
			}
			finally
			{
				this.Enabled = true;
			}
		}

		private class PickDataExecutionContext : IExecutionContext
		{
			private WinformsExecutionContext _innerContext;

			public PickDataExecutionContext(PickData pickData)
			{
				PickData = pickData;
				_innerContext = new WinformsExecutionContext(pickData);
			}

			public PickData PickData { get; private set; }

			public BriveVik.Common.UIElements.IWindow GetCallingWindow()
			{
				return _innerContext.GetCallingWindow();
			}

			public object GetService(Type serviceType)
			{
				// The provider's service provider takes precedence; a null anywhere in that chain
				// falls back to the Winforms context.
				var service = PickData?.Provider?.ServiceProvider?.GetService(serviceType);
				if (service != null)
					return service;
				return _innerContext.GetService(serviceType);
			}
		}

		internal class EntryWrapper
		{
			internal readonly CartEntry CartEntry;

			public EntryWrapper(CartEntry cartEntry)
			{
				CartEntry = cartEntry;
			}

			public override string ToString()
			{
				DateTime ct = TimeZoneInfo.ConvertTimeFromUtc(CartEntry.CreateDate, TimeZoneInfo.Local);
				var cnt = CartEntry.AddressCount;
				// Only counts above 1 take the plural text, so 0 and 1 both use the singular.
				var p = cnt > 1
					        ? Properties.Resources.Addresses
					        : Properties.Resources.Address;
				return string.Format("{0} ({1} - {2} {3})", CartEntry.SelectionDescription, ct.ToShortTimeString(), cnt, p);
			}
		}
	}
}
