/*
 * Rewrites the XML of documents from 9.2.1 to 10.0.0, with 10.0.1 given to the base as the
 * upgraded version. Type names that point at the ImportExport assembly are redirected, and the
 * column list of each EMDataSource is lifted out of a nested Items wrapper.
 */
namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM100
{
    using System.Xml;
    using System.Xml.XPath;

    internal class Upgrade92_nach_100 : XmlDocUpgradeItem
    {
        public Upgrade92_nach_100()
            : base(
                new System.Version(9, 2, 1) /*m_DocVersionMin*/ ,
                new System.Version(10, 0, 0) /*m_DocVersionMax*/ ,
                new System.Version(10, 0, 1) /*m_DocVersionMaxUpgraded*/)
        {
        }

        protected override UpgradeResult UpgradeXMLDoc(System.Windows.Forms.IWin32Window wnd, XmlDocument doc)
        {
            XPathNavigator nav = doc.CreateNavigator();
            XPathNodeIterator iter;
            iter = nav.Select("//*[contains(@Type,\", BriveVik.ImportExport\")]");
            foreach (XPathNavigator sub in iter)
            {
                if (sub.MoveToAttribute("Type", string.Empty))
                {
                    string value = sub.Value;
                    // Replace changes every occurrence in the value, so assembly names inside
                    // generic arguments move too; for example, "X, BriveVik.ImportExport" becomes
                    // "X, BriveVik.WindowlessComponents.Special".
                    value = value.Replace(", BriveVik.ImportExport", ", BriveVik.WindowlessComponents.Special");
                    sub.SetValue(value);
                }
            }

            // Fix doppelter IndexedList weil wir DataProviderAttributes statische Konstruktoren probieren wollen.
            iter = nav.Select("/EMDocument/DataManager/Items/Items/*[@Type='BriveVik.Easymap.App.DataManager.EMDataSource, BriveVik.Easymap.App']/Columns/Items[@Type='BriveVik.Common.Serialization.SerializableList`1[[BriveVik.Data.Common.Column, BriveVik.Data.Common]], BriveVik.Common']");
            foreach (XPathNavigator sub in iter)
            {
                string inner = sub.InnerXml;
                if (sub.MoveToParent())
                {
                    // The parent's whole content is replaced with the wrapper's inner XML, so the
                    // Items element and any siblings under that parent disappear, and the
                    // wrapper's children move one level up.
                    sub.InnerXml = inner;
                }
            }

            return UpgradeResult.UpgradeOK;
        }
    }
}
