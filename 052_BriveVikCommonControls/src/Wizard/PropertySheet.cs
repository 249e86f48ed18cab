using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Wizard
{
	/// <summary>
	/// Description of PropertySheet.
	/// </summary>
	public class PropertySheet : WizardDialog
	{
		public PropertySheet()
		{
			WizardMode = WizardModes.Tabbed;
			AutoFillCaption = false;
			ConstantHeader = true;
		}
		
		/// <summary>
		/// A WizardPage is added as is; any other control is wrapped in a ControlHostingPage.
		/// </summary>
		public void AddPage(Control uc)
		{
			if (uc is WizardPage)
				Pages.Add((WizardPage)uc);
			else
			{			
				Pages.Add(new ControlHostingPage(uc));
			}
		}
	}
	
	public class SimpleDialog : WizardDialog
	{
		/// <summary>
		///     Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		public SimpleDialog()
		{
			InitializeComponent();
			WizardMode=WizardModes.Tabbed;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			UsePageCaptionAsTitle = false;
			AutoFillCaption = false;
			ShowCaptionBar = false;
			Text="";
		}
		
		public SimpleDialog(Control c)
			: this()
		{
			// Set again after the chained constructor so adding the first page keeps the page
			// caption out of the window title.
			UsePageCaptionAsTitle = false;
			AddPage(c);
		}
		
		/// <summary>
		/// Wenn der User ein Control übergibt, in eine neue ControlHostingPage stecken.
		/// </summary>
		public void AddPage(Control c)
		{
			if (c is WizardPage)
			{
				base.AddPage((WizardPage)c);
				return;
			}
			ControlHostingPage chp = new ControlHostingPage(c);
			base.AddPage(chp);
		}
		
		public void RemovePage(Control c)
		{
			if (c is WizardPage)
			{
				base.RemovePage((WizardPage)c);
				return;
			}
			// A plain control matches only the hosting page that wraps it, found by reference.
			foreach (WizardPage wp in Pages)
			{
				if (wp is ControlHostingPage && ((ControlHostingPage)wp).Control == c)
					base.RemovePage(wp);
			}
		}
		
		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
