/*
 * Wizard page that asks for a WMS service URL. It adds an information panel (icon plus rich-text
 * hint) to the inherited input box, and takes its caption from CommandAppendWMSLayers.DefaultText.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.UI
{
	public class PageInputWMSServiceUrl : Common.Controls.Wizard.Special.PageInputBox
	{
		private IContainer components;
		private Panel panelHinweis;
		private BriveVik.Common.Controls.Textfields.RtfLabel hinweisText;
		private BriveVik.Common.Controls.Boxes.SystemIconBox hinweisIcon;

		public PageInputWMSServiceUrl()
		{
			InitializeComponent();
			Caption = CommandAppendWMSLayers.DefaultText;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// SetChildIndex 0 brings the hint panel to the front of the inherited input controls.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(PageInputWMSServiceUrl));
			panelHinweis = new System.Windows.Forms.Panel();
			hinweisText = new Common.Controls.Textfields.RtfLabel();
			hinweisIcon = new Common.Controls.Boxes.SystemIconBox();
			panelHinweis.SuspendLayout();
			SuspendLayout();
			// 
			// panelHinweis
			// 
			resources.ApplyResources(panelHinweis, "panelHinweis");
			panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
			panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			panelHinweis.Controls.Add(hinweisText);
			panelHinweis.Controls.Add(hinweisIcon);
			panelHinweis.Name = "panelHinweis";
			// 
			// hinweisText
			// 
			resources.ApplyResources(hinweisText, "hinweisText");
			hinweisText.ConvertSimpleHtmlTags = true;
			hinweisText.Name = "hinweisText";
			// 
			// hinweisIcon
			// 
			resources.ApplyResources(hinweisIcon, "hinweisIcon");
			hinweisIcon.IconType = System.Windows.Forms.MessageBoxIcon.Asterisk;
			hinweisIcon.Name = "hinweisIcon";
			// 
			// PageInputWMSServiceUrl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(panelHinweis);
			Name = "PageInputWMSServiceUrl";
			Question = "URL des WMS-Dienstes";
			Controls.SetChildIndex(panelHinweis, 0);
			panelHinweis.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();

		}
	}
}
