/*
 * Specializes the OData provider for Sharepoint lists. It swaps in Sharepoint title, description
 * and icon resources and points the service URL at the site's list data endpoint. Property pages
 * come from the base class and only get a Sharepoint caption image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.OData;
using BriveVik.Data.Providers.OData.Properties;

namespace BriveVik.Data.Providers.OData.Sharepoint
{
	#region OData

	public class SharepointDataProvider : ODataProvider
	{
		public SharepointDataProvider() { }

		public override string Title { get { return Resources.SharepointTitle; } }

		public override string Description { get { return Resources.SharepointDescription; } }

		public override string TableTitle { get { return Resources.SharepointTitle; } }


		public override BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
		{
            return XamlImage.GetBitmap(Resources.Sharepoint1, args.Size, args.BackColor, false);
		}

		protected override string GetUrl()
		{
			// Appends the endpoint to the configured site address and adds a slash if one is
			// missing: "a/b" and "a/b/" both become "a/b/_vti_bin/listdata.svc", while null or
			// empty is returned unchanged.
			var result = base.GetUrl();
			if (!string.IsNullOrEmpty(result))
			{
				if (result.EndsWith("/") == false)
					result = result + "/";
				return result + "_vti_bin/listdata.svc";
			}
			return result;
		}


		public override List<WizardPage> PropertyPages
		{
			get
			{
				var pages = base.PropertyPages;
				foreach (var page in pages)
					page.CaptionXamlImageDefinition = Resources.Sharepoint1;
				return pages;
			}
		}
	}

	#endregion
}
