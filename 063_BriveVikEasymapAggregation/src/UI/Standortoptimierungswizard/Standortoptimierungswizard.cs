/*
 * Two-page wizard dialog, PageAskMethod then PageAskDatenKriterium. The pages are added after the
 * designer setup and do not use page images. Options, Document and OptimizedStructure are plain
 * get/set properties with no change handling, held for the pages and the caller.
 */
using System.Linq.Expressions;
using System.ComponentModel;
using System.Windows.Forms;
using Evnetro = BriveVik;
using WizardPage = BriveVik.Common.Controls.Wizard.WizardPage;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard
{
	public class Standortoptimierungswizard : Evnetro.Common.Controls.Wizard.WizardDialog
	{
		public Standortoptimierungswizard()
			: base()
		{
			this.InitializeComponent();

			this.Pages.Add(m_pageAskMethod);
			this.Pages.Add(m_pageAskDaten);

			this.ApplyPageImage = false;
			// The caption image comes from the command's resources, not from the pages.
			this.CaptionXamlImageDefinition = Evnetro.Easymap.Aggregation.Commands.Command_Resources.StandorteOptimieren;
		}

		private Evnetro.Maps.Aggregation.Algorithms.Standortoptimierungsoptionen m_optionen;
		public Evnetro.Maps.Aggregation.Algorithms.Standortoptimierungsoptionen Optionen
		{
			get { return m_optionen; }
			set { m_optionen = value; }
		}

		private Evnetro.Easymap.App.Doc.EMDocument m_document;
		public Evnetro.Easymap.App.Doc.EMDocument Document
		{
			get { return m_document; }
			set { m_document = value; }
		}

		public Evnetro.Maps.Aggregation.Physical.AggregationStructure OptimizedStructure { get; set; }

		/// <summary>
		/// Field initializers run before the constructor body, so both pages already exist when
		/// they are added to Pages.
		/// </summary>
		private PageAskMethod m_pageAskMethod = new PageAskMethod();
		private PageAskDatenKriterium m_pageAskDaten = new PageAskDatenKriterium();

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Designer-generated setup: applies the resources and sets font auto-scaling.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Standortoptimierungswizard));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Standortoptimierungswizard";
            this.ResumeLayout(false);

        }

		private System.ComponentModel.IContainer components;
	}
}
