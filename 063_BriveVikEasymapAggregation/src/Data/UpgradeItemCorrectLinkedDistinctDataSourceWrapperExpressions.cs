/*
 * Upgrade step for documents up to version 10.3.2 that adds a non-null key filter to
 * LinkedDistinctDataSourceWrapper views that have none. For each aggregation or point structure it
 * finds the wrapper, and when its FilterExpression is empty it builds one with
 * GetNonNullFilterExpression restricted to the structure's key column. Wrappers that already have
 * a filter are left as they are, and failures are ignored.
 */
using System;
using System.Xml;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Aggregation.Data
{
    class UpgradeItemCorrectLinkedDistinctDataSourceWrapperExpressions 
        : UpgradeFixItem
    {
        public UpgradeItemCorrectLinkedDistinctDataSourceWrapperExpressions()
            : base(
                    docVersionMin: new Version(0, 0)
                    , docVersionMax: new Version(10, 3, 2)
            )
        { 
        }

        protected override void Run(System.Windows.Forms.IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            foreach(var ast in doc.AggregationStructureManager.Items) 
            { 
                // The two type checks are independent, so an item matching both is handled twice.
                if(ast is AggregationStructure) 
                {
                    KorrigiereFilterInLinkedDistinctDataSourceWrapper((AggregationStructure)ast);
                }
                if (ast is PointStructure)
                {
                    KorrigiereFilterInLinkedDistinctDataSourceWrapper((PointStructure)ast);
                }
            }
        }

        void KorrigiereFilterInLinkedDistinctDataSourceWrapper(AggregationStructure ast)
        {
            DataSourceBasedDistrictDataProvider propStore = ast.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
            // Only structures whose district data comes from a data-source-based provider with a
            // key column are handled.
            if (propStore == null || String.IsNullOrEmpty(propStore.KeyColumnName))
                return;

            var dds = propStore.DataSource as LinkedDistinctDataSourceWrapper;
            // A wrapper that already has a filter keeps it.
            if (dds == null || !String.IsNullOrEmpty(dds.FilterExpression))
                return;

            // If the expression cannot be set, the wrapper stays unfiltered and the upgrade
            // continues.
            try
            {
                // For a string key column Nr this sets not IsNull([Nr]) and [Nr]<>"".
                dds.FilterExpression = LinkedDistinctDataSourceWrapper.GetNonNullFilterExpression(
                    dds.InnerTypedList,
                    (s) => s == propStore.KeyColumnName
                );
            }
            catch  
            { 
            }
        }
        /// <summary>
        /// The wrapper and key are taken directly from the point structure; an empty KeyColumnName
        /// matches no property and produces an empty expression.
        /// </summary>
        void KorrigiereFilterInLinkedDistinctDataSourceWrapper(PointStructure ps)
        {
            var dds = ps.DataSource as LinkedDistinctDataSourceWrapper;
            if (dds == null || !String.IsNullOrEmpty(dds.FilterExpression))
                return;

            try
            {
                dds.FilterExpression = LinkedDistinctDataSourceWrapper.GetNonNullFilterExpression(
                    dds.InnerTypedList,
                    (s) => s == ps.KeyColumnName
                );
            }
            catch
            {
            }
        }
    }
}
