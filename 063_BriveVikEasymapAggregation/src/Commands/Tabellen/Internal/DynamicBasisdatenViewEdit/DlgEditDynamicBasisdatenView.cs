/*
 * Shows a finish-only wizard dialog with a single page that edits a
 * BasisdatenViewFactoryProperties object, and adds a preview button to the dialog's bottom panel.
 * The constructor hands the page its tables, document and properties before adding it. The preview
 * asks the page for a data source, shows it in a separate dialog and disposes it afterwards.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Common.Help;

using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenViewEdit
	{
	[LTHelp("Dialog_Distriktarbeitstabellen")]
	public partial class DlgEditDynamicBasisdatenView : WizardDialog
		{
		PageEditDynamicBasisdatenView m_page;

		public DlgEditDynamicBasisdatenView(string title, EMDocument doc, BasisdatenViewFactoryProperties properties, IEnumerable<ILTComponent> dataSources)
			{
			// The page is created before InitializeComponent, and the constructor then configures
			// it.
			m_page = new PageEditDynamicBasisdatenView();

			InitializeComponent();

			m_page.AvailableTables = dataSources;
			m_page.Document = doc;
			m_page.Properties = properties;

			Title = title;
			Caption = title;
			ApplyPageCaption = false;

			this.WizardMode = WizardModes.FinishOnly;

			this.Pages.Add(m_page);

			btnVorschau.Text = DynamicBasisdatenView_Resources.Vorschau;
			this.PanelBottom.Controls.Add(btnVorschau);
			// The button is moved into PanelBottom after the designer layout, so it is scaled by
			// hand using the ratio of current to design-time scale dimensions.
			btnVorschau.Scale(new System.Drawing.SizeF(
				CurrentAutoScaleDimensions.Width / AutoScaleDimensions.Width,
				CurrentAutoScaleDimensions.Height / AutoScaleDimensions.Height
				));

			Commands.Internal.DynamicBasisdatenView im = new Commands.Internal.DynamicBasisdatenView();
			this.CaptionImageIconProvider = im;
			}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PageEditDynamicBasisdatenView PageEdit
			{
			get { return m_page; }
			}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BasisdatenViewFactoryProperties Properties
			{
			get
				{
				// Returns the page's properties, which can be read after the dialog closes.
				return m_page.Properties;
				}
			}

		private void btnVorschau_Click(object sender, EventArgs e)
			{
			using (BriveVik.Data.Common.Views.Editors.PreviewDialog dlg = new BriveVik.Data.Common.Views.Editors.PreviewDialog())
				{
				try
					{
					dlg.Width = this.Width;
					dlg.DataSource = m_page.GetPreviewDataSource();
					dlg.ShowDialog(this);
					}
				catch (Exception ex)
					{
					TraceHelper.DisplayError(this.ToIWindow(), ex, true);
					}
				finally
					{
					// Runs even when building or showing the preview throws, so a disposable
					// preview source is always released.
					IDisposable disp = dlg.DataSource as IDisposable;
					if (disp != null)
						{
						disp.Dispose();
						}

					dlg.DataSource = null;
					}
				}
			}
		}
	}
