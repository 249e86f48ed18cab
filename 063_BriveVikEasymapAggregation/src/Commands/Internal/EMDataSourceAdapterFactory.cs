/*
 * Builds a DataSourceAdapter for the aggregation algorithms. It collects the distinct non-null
 * keys of the geographic structure as strings in a unique-key table. Each visible property of
 * DataSource is added as a reference column that looks values up by key and aggregates repeated
 * keys with AggregationMode. Two constant expression columns follow: a zero column and a column of
 * ones for counting elements. The adapter's value column is ValueColumnName, renamed when it
 * collides with the key name, and creation throws if that column does not exist in the built
 * table. DataHash and DescriptionOptimierungsziel describe an adapter or a configuration as a
 * string.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Reference;
using BriveVik.Data.FormatSettings;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.Aggregation.UI.TypeConverters;
using BriveVik.Easymap.Aggregation.Data.CalculatedData;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Common.Conversion;
using System;
using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Common.Comparison;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers;


namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    // Zur Transformation des von außerhalb kommenden DataSource-Objektes in die Form,
    // die von BriveVik.Maps.Aggregation.Algortihms.DataSourceAdapter erwartet wird.
    [Description("Liefert einen Adapter, der als Datenzugriff in BriveVik.Maps.Aggregation.Algortihms verwendet werden kann.")]
    public class EMDataSourceAdapterFactory
    {
        /// <summary>
        /// These names are also the column names of the constant expression columns in the built
        /// table, and they are compared against ValueColumnName.
        /// </summary>
        public const string AnzahlBausteine = "_ANZ_BST_";  // Wert wird berechnet
        public const string NullDaten = "_ALLES_NULL_";    // konstanter Wert 0

        public EMDataSourceAdapterFactory()
        {
            // Repeated keys are summed unless the caller picks another mode.
            AggregationMode = AggregationMode.Sum;
        }


        // Schlüssel, TypeConverter, DataType, etc. wird durch Einlesen festgelegt
        [Description("Datenquelle, aus der die Werte bezogen werden")]
        public ITypedList DataSource { get; set; }

        [Description("Name der Schlüsselspalte")]
        public string KeyColumnName { get; set; }

        [Description("Geographiestruktur, zu der die Tabelle erstellt werden soll.")]
        public IGeographicStructure GeographicStructure { get; set; }

        [Description("Name der Wertespalte; Wenn _ANZ_BST_, wird ein Einheitswert 1.0 verwendet")]
        public string ValueColumnName { get; set; }

        [Description("Aggregationsverfahren, um zu mehreren Vorkommen des Schlüssel einen Aggregatwert zu berechnen")]
        public AggregationMode AggregationMode { get; set; }

        [Description("Verfahren, wie eine Optimierung nach 'Anzahl Bausteine'")]
        public AnzahlBausteineModes AnzahlBausteineMode { get; set; }
        
        /// <summary>
        /// Each access builds a new LogicalLayerDataSource over the structure and generates its
        /// columns again, so the descriptors are rebuilt every time the property is read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> SrcPropertyDescriptors
        {
            get
            {
                if (GeographicStructure == null)
                {
                    throw new Exception("DataSource nicht gesetzt");
                }
                LogicalLayerDataSource ldsGeographicStructure = new LogicalLayerDataSource(GeographicStructure);
                ldsGeographicStructure.AutoGenerateColumns();

                return ldsGeographicStructure.Columns.Cast<Column>().Select(c => c.PropertyDescriptor);
            }
        }

        public enum AnzahlBausteineModes
        {
            AnzahlBausteine, AnzahlGrundbausteine
        }

        /// <summary>
        /// Only a ColumnPropertyDescriptor whose Hidden flag is set counts as hidden. Any other
        /// descriptor type is treated as visible.
        /// </summary>
        public static bool IsHiddenProperty(PropertyDescriptor pd)
        {
            ColumnPropertyDescriptor cpd = pd as ColumnPropertyDescriptor;

            return cpd != null && cpd.Hidden;
        }

        public DataSourceAdapter CreateDataSourceAdapter()
        {
            if (GeographicStructure == null)
            {
                throw new Exception("GeographicStructure nicht gesetzt");
            }

            // Reference columns are added only when DataSource is also an IBindingList. Otherwise
            // the table holds just the key column and the two constant columns.
            IBindingList ibl = DataSource as IBindingList;
            LogicalLayerDataSource dsGeographicStructure = new LogicalLayerDataSource(GeographicStructure);
            dsGeographicStructure.AutoGenerateColumns();

            if (!SrcPropertyDescriptors.Select(pd => pd.Name).Contains(dsGeographicStructure.KeyColumnName))
            {
                throw new Exception("KeyColumnName ist ungültig");
            }

            string strValueColumnName = ValueColumnName;

            System.Data.DataTable dt = new System.Data.DataTable();

            PropertyDescriptor pdSchluessel = SrcPropertyDescriptors.Where(pd => pd.Name == dsGeographicStructure.KeyColumnName).FirstOrDefault();
            
            // The key column is typed as string and unique, and every key is converted to a string
            // before it is added.
            System.Data.DataColumn col = dt.Columns.Add(pdSchluessel.Name, typeof(string));
            col.Unique = true;

            BST<object> bstSchluessel = new BST<object>();
            WirbelEnumerator<object> we = new WirbelEnumerator<object>(dsGeographicStructure.Cast<object>());
            foreach (var row in we)
            {
                try
                {
                    // Rows with a null or DBNull key are skipped. Duplicate keys are skipped
                    // through the BST, so each key gets exactly one row.
                    object schluessel = pdSchluessel.GetValue(row);
                    if (schluessel == null || schluessel is DBNull)
                    {
                        continue;
                    }

                    schluessel = Convert.ChangeType(schluessel, typeof(string));

                    // Einzigartigkeit herstellen
                    if (bstSchluessel.Contains(schluessel))
                    {
                        continue;
                    }

                    dt.Rows.Add(new object[] { schluessel });
                    bstSchluessel.Add(schluessel);
                }

                catch (System.Data.ConstraintException)
                {
                    // The table ignores case, so a key differing from an earlier one only in case
                    // already has its row.
                }
                catch (Exception ex)
                {
                    // Any failure other than the constraint case is wrapped, and the rest of the
                    // read is aborted.
                    throw new Exception("Fehler beim Einlesen der Schlüssel", ex);
                }
            }

            KeyComparerDataSource dsKeyComparer = 
                new KeyComparerDataSource(dt, true);
            dsKeyComparer.Columns[0].Caption = Commands_Internal_Resources.EindeutigerSchluessel;
            // The key column stays in the table for lookups but is hidden from display.
            dsKeyComparer.Columns[0].Hidden = true;

            DataSourceAdapter dsa = new DataSourceAdapter();

            if (DataSource != null && ibl != null)
            {
                foreach (PropertyDescriptor pd in DataSource.GetItemProperties(null))
                {
                    if (!IsHiddenProperty(pd))
                    {
                        TmpReferenceColumn cRef = new TmpReferenceColumn(ibl);
                        cRef.Name = pd.Name;

                        // A source column with the same name as the key gets the suffix "_Agg", so
                        // a key named PLZ yields a reference column PLZ_Agg. If that column was
                        // the chosen value column, the adapter's value name follows the rename.
                        if (cRef.Name == pdSchluessel.Name)
                        {
                            cRef.Name = cRef.Name + "_Agg";
                            if (ValueColumnName == pdSchluessel.Name)
                            {
                                strValueColumnName = ValueColumnName + "_Agg";
                            }
                        }

                        cRef.Caption = pd.DisplayName;
                        // Each row's local key is matched against the KeyColumnName column of
                        // DataSource. When that source holds several rows with the key, their
                        // values are combined with AggregationMode.
                        cRef.LocalKeyColumnName = dsKeyComparer.Columns[0].Name;
                        cRef.ForeignKeyColumnName = KeyColumnName;
                        cRef.ForeignValueColumnName = pd.Name;
                        cRef.AggregationMode = AggregationMode;
                        cRef.LookupDBNull = false;
                        cRef.SetErrorIfMismatch = false;

                        // The column type is the result type of the aggregation mode for the
                        // source property type, not the source type itself.
                        cRef.DataType = AggregationModeProvider.GetAggregationModeObject(AggregationMode).ResultType(pd.PropertyType);
                        if (pd.Converter.ConvertsToGanzzahl() || cRef.DataType == typeof(int))
                        {
                            cRef.TypeConverter = VonBisDoubleConverter.Instance;
                        }
                        dsKeyComparer.Columns.Add(cRef);

                        // Setting Dezimalstellen assigns to fs, the same object as the column's
                        // TypeConverter. GetSum reads rows through the column's DataSource, and
                        // the call comes after the column is added to dsKeyComparer.
                        if (cRef.TypeConverter is FliesskommazahllFormatSetting fs &&
                            cRef.DataType == typeof(double))
                        {
                            double dh = GetSum(cRef);
                            if (dh > 0)
                            {
                                // The decimal count shrinks as the column's absolute total grows.
                                // A sum of 12.5 gives -round(1.097 - 3) = 2, and a sum of 0.5
                                // gives 3. The result is kept only if it is lower than the current
                                // setting.
                                fs.Dezimalstellen = Math.Min(
                                   fs.Dezimalstellen,
                                   (int)(-Math.Round(Math.Log10(dh) - 3)));
                            }
                        }

                    }
                }
            }

            // A hidden constant column of 0.0. DescriptionOptimierungsziel reports it as the
            // Voronoi assignment with no optimization target.
            ExpressionColumn expNull = new ExpressionColumn();
            expNull.Expression = "0.0";
            expNull.Caption = Commands_Internal_Resources.NullWert;
            expNull.Hidden = true;
            expNull.DataType = typeof(double);
            expNull.Name = NullDaten;
            expNull.TypeConverter = VonBisDoubleConverter.Instance;

            dsKeyComparer.Columns.Add(expNull);

            // A column of constant 1.0 per key, so summing it counts elements. Its caption changes
            // when it is the chosen value column.
            ExpressionColumn expGB = new ExpressionColumn();
            expGB.Expression = "1.0";
            expGB.Caption = Commands_Internal_Resources.AnzahlGrundbausteine;
            expGB.DataType = typeof(double);
            expGB.Name = AnzahlBausteine;
            expGB.TypeConverter = VonBisDoubleConverter.Instance;
            if (ValueColumnName == AnzahlBausteine)
            {
                expGB.Caption = Commands_Internal_Resources.AnzahlBausteine;
            }

            dsKeyComparer.Columns.Add(expGB);



            dsa.MatchingStructure = GeographicStructure;
            dsa.DataTable = dsKeyComparer;
            dsa.KeyColumnName = dsKeyComparer.Columns[0].Name;
            // The check fails when ValueColumnName names a hidden, unknown or absent property, or
            // when no reference columns were built for it.
            if (!dsKeyComparer.Columns.Contains(strValueColumnName))
            {
                throw new Exception("Fehler beim Erzeugen des DataSourceAdapter");
            }
            dsa.ValueColumnName = strValueColumnName;
            // Choosing the count column also switches the adapter's aggregation mode to
            // AnzahlBausteine.
            if (ValueColumnName == AnzahlBausteine)
            {
                dsa.ValueColumnAggregationMode = BriveVik.Maps.Aggregation.Algorithms.DataSourceAdapterAggregationModes.AnzahlBausteine;
            }

            return dsa;
        }

        /// <summary>
        /// The two constant column names map to resource texts. Any other name is looked up as a
        /// property of the adapter's table, and its display name is returned.
        /// </summary>
        public static string DescriptionOptimierungsziel(DataSourceAdapter dsa)
        {
            if (dsa.ValueColumnName == AnzahlBausteine)
            {
                return Commands_Internal_Resources.AnzahlBausteine;
            }

            if (dsa.ValueColumnName == NullDaten)
            {
                return Commands_Internal_Resources.KeinOptimierungszielVoronoizuordnung;
            }

            return dsa.DataTable.GetItemProperties(null)[dsa.ValueColumnName].DisplayName;
        }

        private static double GetSum(Column c)
        {
            double dblSum = 0;

            var pd = c.PropertyDescriptor;

            foreach (object row in c.DataSource.Rows)
            {
                dblSum += System.Math.Abs(pd.GetValue(row).ToDoubleOrDefault());
            }

            return dblSum;
        }

        public string DataHash
        {
            get
            {
                // Without a DataSource, or when it has no name, "*" stands in. A source named
                // Kunden with value column Umsatz and mode Sum gives "Kunden\tUmsatz\tSum".
                IDataSource dataSource = DataSource == null ? null : DataSource.ToDataSource();
                string dh = dataSource?.Name ?? "*";

                return string.Format("{0}\t{1}\t{2}", dh, ValueColumnName, AggregationMode.ToString());
            }
        }
    }


}
