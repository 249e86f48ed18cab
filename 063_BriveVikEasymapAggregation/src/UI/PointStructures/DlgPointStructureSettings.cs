/*
 * Builds a four-page wizard dialog for point-structure settings and gives callers a read-only
 * property for each page, so they can reach the pages before and after the dialog runs. The pages
 * are added in a fixed order: settings, Basisdaten, Platzierung, then the page that asks which
 * maps to insert into.
 */
using System.Drawing;
using System.Windows.Forms;
using Evnetro = BriveVik;
using WizardPage = BriveVik.Common.Controls.Wizard.WizardPage;
using WizardDialog = BriveVik.Common.Controls.Wizard.WizardDialog;
using WizardModes = BriveVik.Common.Controls.Wizard.WizardModes;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	internal class DlgPointStructureSettings : WizardDialog
	{
		PagePointStructureSettings m_prs;
		PagePointStructureBasisdaten m_prbd;
		PagePointStructurePlatzierung m_pspl;
		PagePointStructureAskInsertLayers m_prins;

		public DlgPointStructureSettings()
			: base()
		{
			// Each page supplies the wizard's caption and description, but not its image.
			this.ApplyPageCaption = true;
			this.ApplyPageDescription = true;
			this.ApplyPageImage = false;

			m_prs = new PagePointStructureSettings();
			this.Pages.Add(m_prs);

			m_prbd = new PagePointStructureBasisdaten();
			this.Pages.Add(m_prbd);

			m_pspl = new PagePointStructurePlatzierung();
			this.Pages.Add(m_pspl);

			m_prins = new PagePointStructureAskInsertLayers();
			this.Pages.Add(m_prins);

			// The stateful mode is set only after all four pages are in the collection.
			this.WizardMode = Common.Controls.Wizard.WizardModes.Stateful;
			this.Size = new System.Drawing.Size(800, 600);
			// The window title is the settings page's caption, so that page must already exist at
			// this point.
			this.Text = m_prs.Caption;
		}

		public PagePointStructureSettings PagePointStructureSettings
		{
			get { return m_prs; }
		}

		public PagePointStructureBasisdaten PagePointStructureBasisdaten
		{
			get { return m_prbd; }
		}

		public PagePointStructurePlatzierung PagePointStructurePlatzierung
		{
			get { return m_pspl; }
		}

		public PagePointStructureAskInsertLayers PagePointStructureAskInsertLayers
		{
			get { return m_prins; }
		}
	}
}
