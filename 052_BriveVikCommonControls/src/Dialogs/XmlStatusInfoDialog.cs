/*
 * A resizable single-page dialog without a Cancel button that wraps one XmlStatusInfoPage and
 * exposes that page's status list.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;

namespace BriveVik.Common.Controls.Dialogs
{
	public partial class XmlStatusInfoDialog : SimpleDialog
	{
		public XmlStatusInfoDialog () : base ()
		{
			InitializeComponent();
			UsePageCaptionAsTitle = false;
			ShowCancelButton = false;
			AddPage(m_Page);
			FormBorderStyle = FormBorderStyle.Sizable;
		}

		/// <summary>
		/// The field initialiser runs before the constructor body, so AddPage receives an existing
		/// page.
		/// </summary>
		private XmlStatusInfoPage m_Page = new XmlStatusInfoPage();

		public List<XmlStatusInfo> XmlStatusInfoList
		{
			get
			{
				return m_Page.XmlStatusInfoList;
			}
		}

	}
}
