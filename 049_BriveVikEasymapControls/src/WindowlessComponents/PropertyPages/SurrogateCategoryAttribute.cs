/*
 * Category attribute whose name is prefixed with the given number of tab characters, e.g. name
 * "Text" with 2 becomes "\t\tText". LeadingTabs keeps that count.
 */
using System.ComponentModel;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	internal class SurrogateCategoryAttribute : CategoryAttribute
	{
		static string BuildString (string name, int nLeadingTabs)
		{
			return new string ('\t', nLeadingTabs) + name;
		}

		public SurrogateCategoryAttribute (string name, int nLeadingTabs)
			: base(BuildString (name, nLeadingTabs))
		{
			this.LeadingTabs = nLeadingTabs;
		}

		public int LeadingTabs { get; private set; }
	}
}
