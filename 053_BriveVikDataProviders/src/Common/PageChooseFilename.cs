/*
 * Wizard page that lets the user pick an existing file for a data provider by typing a name,
 * choosing from a recent-files list or browsing. On load the combo box is filled from the MRU
 * list, and Browse writes the normalized path of the chosen file back before validating. The
 * ValidatingPage handler asks the file manager whether the file exists and cancels with a message
 * when it does not. Next and Finish both validate, then ask the provider to retrieve data unless a
 * subclass turns that off, and only a successful step adds the file to the MRU list.
 */
#region Using Directives
using System.Threading.Tasks;

using System;
using System.Windows.Forms;
using System.ComponentModel;

using BriveVik.Data.Providers;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Common.IO;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;

#endregion
namespace BriveVik.Data.Providers.Common
{
	/// <summary>
	/// Summary description for PageChooseFilename.
	/// </summary>
	public class PageChooseFilename : BriveVik.Common.Controls.Wizard.WizardPage
	{
		
		#region Designer Fields

		private System.Windows.Forms.Label label1;
		private XamlImageButton btnBrowse;
		private ComboBoxPlus txtFilename;
		private System.ComponentModel.IContainer components = null;
		private MRUList mruList1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

		#endregion

		private IDataProvider provider;

		#region FileDialogControlStates
		public PageChooseFilename()
		{
			InitializeComponent();

			openFileDialog.AddExtension = true;
			openFileDialog.CheckFileExists = true;
			openFileDialog.CheckPathExists = true;
			openFileDialog.DereferenceLinks = true;
			openFileDialog.Multiselect = false;
			openFileDialog.RestoreDirectory = true;
			openFileDialog.SupportMultiDottedExtensions = true;
			// The dialog records picks in the same MRU list that fills the combo box.
			openFileDialog.MRUList = mruList1;
		}

		/// <summary>
		/// Created once per page and configured in the constructor, so the filter, index and
		/// extension that subclasses set through the properties below persist between Browse
		/// clicks.
		/// </summary>
		BriveVik.Common.Controls.FileDialogs.OpenFileDialogArgs openFileDialog = new BriveVik.Common.Controls.FileDialogs.OpenFileDialogArgs();

		/// <summary>
		/// Key the MRU list loads and saves under; setting it replaces the designer default and
		/// must happen before Load reads the list.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string MruSubKey
		{
			get
			{
				return mruList1.SubKey;
			}
			set
			{
				mruList1.SubKey = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string FileFilter
		{
			get
			{
				return openFileDialog.Filter;
			}
			set
			{
				openFileDialog.Filter = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected int FileFilterIndex
		{
			get
			{
				return openFileDialog.FilterIndex;
			}
			set
			{
				openFileDialog.FilterIndex = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string DefaultExtension
		{
			get
			{
				return openFileDialog.DefaultExtension;
			}
			set
			{
				openFileDialog.DefaultExtension = value;
			}
		}
		#endregion

		private void PageChooseFilename_Load(object sender, System.EventArgs e)
		{
			// Reload the stored list on every load and clear the box first, so a second load does
			// not duplicate entries.
			mruList1.Load();
			this.txtFilename.Items.Clear();
			foreach(BriveVik.Common.Utilities.IMRUItem item in mruList1.Items)
			{
				this.txtFilename.Items.Add(item.Filename);
			}
			if(this.txtFilename.Items.Count > 0)
			{
				this.txtFilename.SelectedItem = this.txtFilename.Items[0];
			}
		}

		public IDataProvider Provider
		{
			get
			{
				return provider;
			}
			set
			{
				provider = value;
				// InitProvider is a subclass hook that runs only for a non-null provider, so
				// clearing Provider never calls it.
				if(provider != null)
				{
					InitProvider();
				}
			}
		}

		virtual protected void InitProvider()
		{

		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Seed the dialog with whatever the user has typed.
			openFileDialog.InitializeWithFilename(this.txtFilename.Text);
			openFileDialog.Parent = this;

			try
			{
				if(DialogResult.OK == BriveVik.Common.Controls.FileDialogs.FileDialog.ShowOpenFileDialog(openFileDialog, false))
				{
					var filename = openFileDialog.Filename;
					txtFilename.Text = UrlPath.GetNormalized(filename);
					// Validate at once, so a bad pick is reported right away.
					ValidatePage(true);
				}
			}
			catch(Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex, true);
			}
		}

		private void txtFilename_TextChanged(object sender, System.EventArgs e)
		{
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected string FileName
		{
			get
			{
				// Validation and the MRU entry use this trimmed text, while the not-found message
				// shows the raw text.
				return BriveVik.Common.Strings.FilenameHelper.TrimFilename(txtFilename.Text);
			}
			set
			{
				txtFilename.Text = value;
			}
		}

		private void PageChooseFilename_ValidatingPage(object sender, System.ComponentModel.CancelEventArgs e)
		{
			using(new BriveVik.Common.WaitCursor())
			{
				try
				{
					// Progress reporting is optional: a null provider gives a null progress, and
					// the check then runs without a progress operation.
					var progress = ((BriveVik.Common.ComponentModel.IServiceProviderSite)Provider)?.ServiceProvider.GetService<BriveVik.Common.Interfaces.IProgress>();
					using(var progressOperation = progress?.BeginOperation(FileName))
					{
                        BriveVik.Common.IO.FileProviderArgs fileProviderArgs = new FileProviderArgs(FileName, this.ToIWindow()) { Progress = progressOperation };
                        // WaitModal lets the async check finish before Result is read, so e.Cancel
                        // is set before the handler returns; any exception from the lookup or the
                        // check counts as a missing file.
                        var result = FileManager.Instance.FileExistsAsync(fileProviderArgs).WaitModal().Result;
						e.Cancel = !result;
					}
				}
				catch
				{
					e.Cancel = true;
				}
			}
			if(e.Cancel)
			{
				MessageBox.Show(this
					, string.Format(Properties.Resources.File0NotFound2, txtFilename.Text)
					, Application.ProductName
					, MessageBoxButtons.OK
					, MessageBoxIcon.Stop);
			}
			else
			{
				// Change is signalled only when the file exists.
				FireChanged();
			}
		}

		/// <summary>
		/// Subclasses return false to skip TryRetrieveData on Next.
		/// </summary>
		virtual protected bool CheckRetrieveData
		{
			get
			{
                return true;
            }
		}
		
		private void PageChooseFilename_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
		    if(!ValidatePage(true))
			{
				e.Cancel = true;
			}
			else
			{
				try
				{
					if(CheckRetrieveData)
					{
						Provider.TryRetrieveData();
					}
				}
                catch(BriveVik.Data.Providers.AccessDataProvider.AccessDatabaseEngineNotInstalledException)
				{
					// A missing Access database engine keeps the wizard on this page and offers
					// the help topic looked up as AccessDatabaseEngine.
					e.Cancel = true;
					DialogResult result = MessageBox.Show(this
						, Properties.Resources.ErrAccessDatabaseEngine 
						, Application.ProductName
						, MessageBoxButtons.YesNo
						, MessageBoxIcon.Stop);
					if(result == DialogResult.Yes)
					{
						BriveVik.Common.Help.LTHelpProvider.ShowHelp(this
							, LTHelpLookupTable.LookupTopic("AccessDatabaseEngine")
							);
					}
					// Returning here skips the MRU update, so only files that were read without
					// error are remembered.
					return;
				}
				catch(Exception ex)
				{
					BriveVik.Common.Logging.TraceHelper.DisplayError(this.ToIWindow(), ex, Properties.Resources.ErrReadFile, true);
					e.Cancel = true;
					return;
				}
				mruList1.AddFile(FileName, false);
			}
			
		}

		private void txtFilename_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.txtFilename_TextChanged(sender, e);
		}

		private void PageChooseFilename_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Finish runs the same validation and retrieval as Next.
			PageChooseFilename_NextPressed(sender, e);
		}

		private void PageChooseFilename_PageActivating(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Designer setup: the MRU list holds at most 7 entries under a default key, the page's
		/// Load, Next, Finish and ValidatingPage events go to the handlers above, and CanFinish
		/// starts false.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageChooseFilename));
			this.btnBrowse = new XamlImageButton();
			this.label1 = new System.Windows.Forms.Label();
			this.txtFilename = new ComboBoxPlus();
			this.mruList1 = new MRUList(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.XamlImageDefinition = BriveVik.Common.Resources.OpenFile;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtFilename
			// 
			this.txtFilename.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.txtFilename.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			resources.ApplyResources(this.txtFilename, "txtFilename");
			this.txtFilename.FormattingEnabled = true;
			this.txtFilename.Name = "txtFilename";
			this.txtFilename.SelectedIndexChanged += new System.EventHandler(this.txtFilename_SelectedIndexChanged);
			this.txtFilename.TextUpdate += new System.EventHandler(this.txtFilename_TextChanged);
			// 
			// mruList1
			// 
			this.mruList1.MaxItems = 7;
			this.mruList1.SubKey = "MRU\\ImportMRU";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.btnBrowse, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.txtFilename, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// PageChooseFilename
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.CanFinish = false;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.label1);
			this.Name = "PageChooseFilename";
			this.PageActivating += new System.EventHandler(this.PageChooseFilename_PageActivating);
			this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageChooseFilename_NextPressed);
			this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageChooseFilename_FinishPressed);
			this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.PageChooseFilename_ValidatingPage);
			this.Load += new System.EventHandler(this.PageChooseFilename_Load);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
