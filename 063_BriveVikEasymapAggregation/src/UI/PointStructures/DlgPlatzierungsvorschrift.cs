/*
 * A one-page wizard dialog for the placement settings page, with all pages visible, sized to its
 * minimum and titled with the page's caption.
 */
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	public class DlgPlatzierungsvorschrift : WizardDialog
	{
		public DlgPlatzierungsvorschrift() : base()
		{
			var page = new PagePlatzierungsvorschrift();
			this.Pages.Add(page);
			this.WizardMode = WizardModes.AllPagesVisible;

			this.Size = this.MinimumSize;

			this.Text = page.Caption;
		}

		/// <summary />
		public PagePlatzierungsvorschrift PagePlatzierungsvorschrift
		{
			get
			{
				// The constructor adds only this page, so it is always at index 0.
				return this.Pages[0] as PagePlatzierungsvorschrift;
			}
		}
	}

}
