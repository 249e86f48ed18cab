/*
 * File-choosing page for the XML provider. When the page activates and in InitProvider it shows
 * the provider's stored file name, and every Changed event writes the page's name back to the
 * provider. The handlers are attached in the constructor. When Provider is not an XMLDataProvider,
 * the handlers do nothing.
 */
using System;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.XMLDataProvider
{
	/// <summary>
	/// Page for choosing the XML file; the chosen name goes straight to the provider.
	/// </summary>
	public class XMLDataProviderPage1 : PageChooseFilename
	{
		public XMLDataProviderPage1()
		{
			FileFilter = Resources.XMLDataProviderFileDialogFilter;
			DefaultExtension = Resources.XMLDataProviderDefaultExtension;
			MruSubKey = MRUList.GetMRUSubkeyForExtension(DefaultExtension);
			PageActivating += new EventHandler(XMLDataProviderPage1_PageActivating);
			Changed += new EventHandler(XMLDataProviderPage1_Changed);
		}

		private XMLDataProvider XmlProvider
		{
			get { return Provider as XMLDataProvider; }
		}

		private void XMLDataProviderPage1_PageActivating(object sender, EventArgs e)
		{
			var p = XmlProvider;
			if (p != null && !string.IsNullOrEmpty(p.Filename))
				FileName = p.Filename;
		}

		private void XMLDataProviderPage1_Changed(object sender, EventArgs e)
		{
			var p = XmlProvider;
			// A new name makes the provider drop its data set and chosen table, so the next access
			// reads the new file.
			if (p != null)
				p.Filename = FileName;
		}

		protected override void InitProvider()
		{
			var p = XmlProvider;
			if (p != null && !string.IsNullOrEmpty(p.Filename))
				FileName = p.Filename;
		}
	}
}
