/*
 * Rewrites the XML of documents from 10.0.0 to 10.0.3, with 10.0.4 given to the base as the
 * upgraded version. Three XPath passes run in order. First, basis data views in the view manager
 * get new view, data source and column type names plus a MustConvert flag. Second, Key columns in
 * the aggregation structure manager change from Object to String and get a key type converter.
 * Third, two location columns change from Object to String. The method returns UpgradeOK in every
 * case.
 */
namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM100
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.XPath;

    using BriveVik.Easymap.App.DataBinding;

    /// <summary>
    /// Unterstützung der Umstellung von ColumnInfo auf Column bei geometrischen und anderen
    /// Aggregatsbasisdaten.
    /// </summary>
    internal class Upgrade6_10_0_3_nach_10_0_4 : XmlDocUpgradeItem
    {
        /// <inheritdoc cref="Upgrade6_10_0_3_nach_10_0_4"/>
        public Upgrade6_10_0_3_nach_10_0_4()
            : base(
                new System.Version(10, 0, 0) /*m_DocVersionMin*/ ,
                new System.Version(10, 0, 3) /*m_DocVersionMax*/ ,
                new System.Version(10, 0, 4) /*m_DocVersionMaxUpgraded*/)
        {
        }

        /// <inheritdoc />
        protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
        {
            List<string> logLayers = new List<string>();

            XPathNavigator nav = doc.CreateNavigator();

            // Container für Layout-Views
            XPathNodeIterator iter = nav.Select("/EMDocument/ViewManager/Items/*[@Type='BriveVik.Easymap.Aggregation.Commands.Internal.BasisdatenView, BriveVik.Easymap.Aggregation']");

            // BasisdatenView mit Aggregation.Commands.Internal Referenzen
            while (iter.MoveNext())
            {
                // Each rewrite moves the navigator onto an attribute, sets its value and then
                // returns to the owning element with MoveToParent before the next attribute is
                // handled.
                if (iter.Current.MoveToAttribute("Type", string.Empty))
                {
                    iter.Current.SetValue("BriveVik.Easymap.Aggregation.Commands.Internal.DynamicBasisdatenView, BriveVik.Easymap.Aggregation");
                }

                iter.Current.MoveToParent();
                if (iter.Current.MoveToAttribute("ViewMode", string.Empty))
                {
                    iter.Current.SetValue("Default");
                    iter.Current.MoveToParent();
                }

                // MustConvert="true" is added to the view element itself, after the navigator has
                // come back from its attributes.
                iter.Current.CreateAttribute(string.Empty, "MustConvert", string.Empty, "true");

                // Only DataSource children of ViewItem that carry the old aggregated data source
                // type are taken, and each one becomes AggregatedViewDataSource.
                XPathNodeIterator subIter = iter.Current.Select("ViewItem/DataSource[@Type='BriveVik.Easymap.Aggregation.Commands.Internal.BasisdatenAggregatedViewDataSource, BriveVik.Easymap.Aggregation']");

                while (subIter.MoveNext())
                {
                    if (subIter.Current.MoveToAttribute("Type", string.Empty))
                    {
                        subIter.Current.SetValue("BriveVik.Data.Common.Views.AggregatedViewDataSource, BriveVik.Data.Common");
                    }

                    subIter.Current.MoveToParent();
                    // The leading // makes this query search the whole document, not just this
                    // data source, so every DefaultAggregationColumn element gets the
                    // AggregatedColumn type.
                    XPathNodeIterator subIter1 = subIter.Current.Select("//*[@Type='BriveVik.Easymap.Aggregation.Commands.Internal.DefaultAggregationColumn, BriveVik.Easymap.Aggregation']");
                    while (subIter1.MoveNext())
                    {
                        if (subIter1.Current.MoveToAttribute("Type", string.Empty))
                        {
                            subIter1.Current.SetValue("BriveVik.Data.Common.Specialized.AggregatedColumn, BriveVik.Data.Common");
                        }
                    }

                    // Writable aggregation columns are mapped to the same AggregatedColumn type,
                    // so both old column kinds end up with one type.
                    subIter1 = subIter.Current.Select("//*[@Type='BriveVik.Easymap.Aggregation.Commands.Internal.WritableAggregationColumn, BriveVik.Easymap.Aggregation']");
                    while (subIter1.MoveNext())
                    {
                        if (subIter1.Current.MoveToAttribute("Type", string.Empty))
                        {
                            subIter1.Current.SetValue("BriveVik.Data.Common.Specialized.AggregatedColumn, BriveVik.Data.Common");
                        }
                    }
                }
            }

            // AggregationStructureManager mit Key in Materialisierter Sicht
            iter = nav.Select("/EMDocument/AggregationStructureManager/Items/*/DataSource/Columns/*[@Name='Key']");
            while (iter.MoveNext())
            {
                // Columns without a DataType attribute are left alone, and so is their
                // TypeConverterName.
                if (iter.Current.MoveToAttribute("DataType", string.Empty))
                {
                    if (iter.Current.Value == "Object")
                    {
                        iter.Current.SetValue("String");
                    }

                    iter.Current.MoveToParent();
                    // Example: DataType="Object" with TypeConverterName="Object" becomes
                    // DataType="String" with the aggregate key type converter; all other values
                    // stay as they are.
                    if (iter.Current.MoveToAttribute("TypeConverterName", string.Empty))
                    {
                        if (iter.Current.Value == "Object")
                        {
                            iter.Current.SetValue("BriveVik.Maps.Aggregation.UI.TypeConverters.AggregateKeyTypeConverter, BriveVik.Maps.Aggregation");
                        }
                    }
                }
            }

            // AggregationStructureManager mit GrundbausteinLocationProperty und LocationBaseAggregate in Materialisierter Sicht
            iter = nav.Select("/EMDocument/AggregationStructureManager/Items/*/DataSource/Columns/*[@Name='GrundbausteinLocationProperty' or @Name='LocationBaseAggregate']");
            while (iter.MoveNext())
            {
                // Only DataType is touched here, so any type converter on these columns is kept.
                if (iter.Current.MoveToAttribute("DataType", string.Empty))
                {
                    if (iter.Current.Value == "Object")
                    {
                        iter.Current.SetValue("String");
                    }
                }
            }

            return UpgradeResult.UpgradeOK;
        }
    }
}
