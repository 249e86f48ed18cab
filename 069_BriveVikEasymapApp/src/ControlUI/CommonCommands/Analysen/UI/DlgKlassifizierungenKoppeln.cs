/*
 * A one-page wizard dialog that lets the user pick one option from a drop-down list. Each option
 * pairs its display text with a result object kept in a parallel list, and SelectedResult maps the
 * chosen combo index back to that object. The dialog only forwards to its page.
 * CommandUnivariatSetzen uses it to choose the master classification.
 */
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Wizard;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.UI
{
	public class PageKlassifizierungenKoppeln : WizardPage
	{
		string _originalDescription;

		public PageKlassifizierungenKoppeln()
		{
			this.InitializeComponent();
			_originalDescription = Description;
		}

		/// <summary>
		/// Kept parallel to comboBox1.Items, so entries at the same index belong together; both are
		/// cleared together.
		/// </summary>
		List<object> _results = new List<object>();
		public void AddOption(object result, string text, bool select)
		{
			this.comboBox1.Items.Add(text);
			_results.Add(result);
			// The non-short-circuit | evaluates both sides. The first option is always selected,
			// and later ones only when select is true, so the last option added with select true
			// wins. Example: adding (false, true, false, true) selects index 3.
			if(comboBox1.SelectedIndex < 0 | select)
			{
				comboBox1.SelectedIndex = this.comboBox1.Items.Count - 1;
			}
		}

		public void ClearOptions()
		{
			this.comboBox1.Items.Clear();
			_results.Clear();
		}

		public object SelectedResult
		{
			get
			{
				// Null when nothing is selected, e.g. when no options have been added.
				if(comboBox1.SelectedIndex < 0)
				{
					return null;
				}
				return _results[comboBox1.SelectedIndex];
			}
		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private TypeConverterComboBox comboBox1;
		private StackPanel flowLayoutPanel1;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageKlassifizierungenKoppeln));
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox1 = new TypeConverterComboBox();
			this.flowLayoutPanel1 = new StackPanel();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// comboBox1
			// 
			resources.ApplyResources(this.comboBox1, "comboBox1");
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.ShowImageTextSeparator = true;
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.label1);
			this.flowLayoutPanel1.Controls.Add(this.comboBox1);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// PageKlassifizierungenKoppeln
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "PageKlassifizierungenKoppeln";
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}
	}
	public class DlgKlassifizierungenKoppeln : WizardDialog
	{
		PageKlassifizierungenKoppeln _page;
		public DlgKlassifizierungenKoppeln()
		{
			// The page's description is shown, but not its caption or image; the title is taken
			// from the dialog caption. Help is keyed by the CommandUnivariatSetzen type name.
			ApplyPageDescription = true;
			ApplyPageCaption = false;
			ApplyPageImage = false;
			Title = Caption;

			SetHelpProvider(typeof(Easymap.App.ControlUI.CommonCommands.Analysen.CommandUnivariatSetzen).Name);

			this._page = new PageKlassifizierungenKoppeln();
			Pages.Add(_page);
		}

		public void AddOption(object result, string text, bool select)
		{
			_page.AddOption(result, text, select);
		}

		public void ClearOptions()
		{
			_page.ClearOptions();
		}

		public object SelectedResult
		{
			get
			{
				return _page.SelectedResult;
			}
		}
	}
}
