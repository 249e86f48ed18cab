/*
 * Builds a read-only view that groups a linked source's rows by selected columns. Create obtains
 * the wrapper from a factory, adds a row-index column and then one AggregatedColumn per used
 * property of the source's ITypedList: distinct columns group the rows, the others take the first
 * value of each group. A filter expression that drops rows with null or empty-string values in
 * chosen columns is attached. The filter is saved as an XML attribute and re-applied after the
 * base state is loaded, and the upgrade step below reuses GetNonNullFilterExpression to add it to
 * older documents.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.List;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.UpgradeWizard;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;


namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// Datenquelle, die aus einer Quell-Datenquelle die verschiedenen Attributwerte 
    /// der Datensätze anzeigt. Die Datenquelle wird mit <see cref="Create(object, Predicate{string}, Predicate{string}, Predicate{string})"/> erzeugt.
    /// </summary>
    /// <remarks>
    /// Die distinkten Spalten gruppieren die Zeilen, die übrigen verwendeten Spalten liefern
    /// den ersten Wert der Gruppe. Die Datenquelle ist nicht editierbar.
    /// </remarks>
    [HideNode]
    public class LinkedDistinctDataSourceWrapper : EMAggregatedDataSource, IAggregationStructuralDataSource
    {
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public LinkedDistinctDataSourceWrapper()
            : base()
        {
        }

        /// <summary>
        /// Erzeugt eine <see cref="LinkedDistinctDataSourceWrapper"/>.
        /// </summary>
        /// <param name="innerDataSource"><see cref="EMAggregatedDataSource"/>.</param>
        /// <param name="autogenerateColumns">Ableitung <see cref="EMAggregatedDataSource"/>.</param>
        public LinkedDistinctDataSourceWrapper(object innerDataSource, bool autogenerateColumns)
            : base(null, innerDataSource, autogenerateColumns)
        {
            // Sources that are not an ILTComponent keep the default caption.
            var cmp = innerDataSource as ILTComponent;
            if (cmp != null)
            {
                // "Zuordnung: {0} ({1})"
                this.Caption = string.Format("Zuordnung: {0} ({1})", cmp.Caption, "eindeutige Datensätze");
            }
            var dmp = innerDataSource as IDataManagerProperty;
            if (dmp != null)
            {
                // The DataManager is taken over only when the inner source exposes one.
                this.DataManager = dmp.DataManager;
            }
        }

        /// <summary>
        /// Liefert false.
        /// </summary>
        public override bool AllowEdit
        {
            get
            {
                // Rows are grouped results, so editing is always off regardless of the inner
                // source.
                return false;
            }
        }

        /// <summary>
        /// Erzeugt die Datenquelle.
        /// </summary>
        /// <param name="linkedDataSource">Wird in <see cref="EMAggregatedDataSource"/>
        /// verwendet.</param>
        /// <param name="usedColumns">Predicate für die verwendeten Spalten.</param>
        /// <param name="distinctColumns">Predicate für die verwendeten und distinkten
        /// Spalten.</param>
        /// <param name="columnsRemoveNullValues">Predicate für die verwendeten, distinkten
        /// und null- bzw emptyString-zu entfernenden Spalten.</param>
        /// <returns>Die Datenquelle.</returns>
        /// <remarks>Nicht verwendete Spalten bleiben unsichtbar.</remarks>
        public static LinkedDistinctDataSourceWrapper Create(
            object linkedDataSource,
            Predicate<string> usedColumns,
            Predicate<string> distinctColumns,
            Predicate<string> columnsRemoveNullValues)
        {
            // Passes autogenerateColumns as false, so the only columns are those added by the
            // overload below.
            return Create(linkedDataSource, usedColumns, distinctColumns, columnsRemoveNullValues,
                _lds => new LinkedDistinctDataSourceWrapper(_lds, false));
        }

        /// <summary>
        /// The factory gets linkedDataSource and decides the concrete type, which is how the
        /// point-structure subclass reuses this logic; it must not return null.
        /// </summary>
        internal static LinkedDistinctDataSourceWrapper Create(
            object linkedDataSource,
            Predicate<string> usedColumns,
            Predicate<string> distinctColumns,
            Predicate<string> columnsRemoveNullValues,
            Func<object, LinkedDistinctDataSourceWrapper> creationFunc
        )
        {
            if (creationFunc == null)
                throw new System.ArgumentNullException();

            // Erstes Argument stellt Verknüpfung zur Quelle sicher.
            var result = creationFunc(linkedDataSource);
            if (result == null)
                throw new InvalidOperationException("creationFunc liefert null");

            // The row-index column is added before any aggregated column.
            result.Columns.Add(new BriveVik.Data.Common.Columns.RowIndexColumn());

            // Properties come from the linked source, not from the wrapper.
            var tl = ListHelper.GetTypedList(linkedDataSource);
            if (tl == null)
                throw new ArgumentException("976582836: linkedDataSource kann keine ITypedList liefern.");

            foreach (PropertyDescriptor pd in tl.GetItemProperties(null))
            {
                // A null predicate selects every property.
                if (usedColumns == null || usedColumns(pd.Name) == true)
                {
                    bool isDistinctColumn = (distinctColumns == null || distinctColumns(pd.Name) == true);
                    // With used columns Nr and Name and distinctColumns = s => s == "Nr", Nr gets
                    // GroupByFlag|GroupByEnabledFlag and Name gets Aggregation_First; a null
                    // distinctColumns makes every used column a grouping column.
                    GroupByMode groupByMode = isDistinctColumn
                        ? GroupByMode.GroupByFlag | GroupByMode.GroupByEnabledFlag
                        : GroupByMode.Aggregation_First;

                    var col = new AggregatedColumn(pd, groupByMode);
                    result.Columns.Add(col);
                }
            }

            // The filter is built over all properties of the source and checks
            // columnsRemoveNullValues independently of usedColumns.
            var strFilter = GetNonNullFilterExpression(tl, columnsRemoveNullValues);

            // With no selected column the string is empty and FilterExpression is left as it was.
            if(!string.IsNullOrEmpty(strFilter))
                result.FilterExpression = strFilter;

            return result;
        }


        /// <summary>
        /// Joins one condition per selected property with " and "; string properties also exclude
        /// the empty string. For a string column Nr and an int column Id the result is not
        /// IsNull([Nr]) and [Nr]&lt;&gt;"" and not IsNull([Id]). A null predicate selects every
        /// property, and an empty string is returned when none is selected.
        /// </summary>
        internal static string GetNonNullFilterExpression(ITypedList tl, Predicate<string> columnsRemoveNullValues) 
        {
            var sb = new System.Text.StringBuilder();
            foreach (System.ComponentModel.PropertyDescriptor pd in tl.GetItemProperties(null))
            {
                if (columnsRemoveNullValues == null || columnsRemoveNullValues(pd.Name) == true)
                {
                    if (sb.Length > 0)
                        sb.Append(" and ");
                    sb.AppendFormat("not IsNull([{0}])", pd.Name);
                    if (pd.PropertyType == typeof(string))
                    {
                        sb.AppendFormat(" and [{0}]<>\"\"", pd.Name);
                    }
                }
            }
            return sb.ToString();
        }

        /// <param name="writer">Ausgabestelle.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);

            // The filter is written as an attribute before the base content so ReadXml can read it
            // first.
            w.WriteAttributeString("FilterExpression", FilterExpression);

            w.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));

        }

        /// <param name="reader">Eingabestelle.</param>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

            // The current FilterExpression is the default when the attribute is missing.
            string filterString = h.GetAttribute<string>("FilterExpression", FilterExpression);

            h.ReadElements(new XmlReaderDelegate(base.ReadXml));

            // The filter is applied only after the base state, including the columns, has been
            // read; if setting it fails, a warning is recorded and loading continues.
            try
            {
                FilterExpression = filterString;
            }
            catch(Exception)
            {
                h.AddStatusInfo(XmlStatusInfoType.Warning
                    , "Verknüpfte Distriktdaten"
                    , "Filter zur Ausfilterung von Datenzeilen ohne Nummer kann nicht gesetzt werden.");
            }
        }
    }
}
