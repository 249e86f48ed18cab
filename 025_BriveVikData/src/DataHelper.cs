/*
 * Copies records from an IDataReader into a DataTable whose column names and types may differ from
 * the source. BuildColumnMapping pairs target and source columns once per schema. ReadRow then
 * turns one reader record into a new row: it converts each mapped value to the target column's
 * type and records failures as column errors instead of throwing. On request, ReadRow also tracks
 * in each column's ExtendedProperties whether every number seen so far was whole. GetMergedSchema
 * builds a table shaped like the source but carrying the target's captions, types and format
 * settings through FormatSettingsProvider.Current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using BriveVik.Data;

namespace BriveVik.Data
{

    public static class DataHelper
    {
        public static readonly string DefaultColumn = "DefaultColumn";

        /// <summary>
        /// One target-to-source column pair. BuildColumnMapping fills only the two indexes. ReadRow
        /// fills TargetColumn and TypeConverter on first use and reuses them after that, so a
        /// mapping list stays tied to the table it was first read into.
        /// </summary>
        public class _ColumnMapping
        {
            public int TargetColumnIndex;
            public int SourceColumnIndex;
            public DataColumn TargetColumn;
            public System.ComponentModel.TypeConverter TypeConverter;
        }

        public static List<_ColumnMapping> BuildColumnMapping(DataTable targetSchema, DataTable sourceSchema)
        {
            var result = new List<_ColumnMapping>();

            for (var i = 0; i < targetSchema.Columns.Count; i++)
            {
                // Exact column-name match is tried first.
                var sourceIndex = sourceSchema.Columns.IndexOf(targetSchema.Columns[i].ColumnName);

                if (sourceIndex < 0)
                {
                    // Without a name match, fall back to a source column whose name equals the
                    // target's caption, ignoring case under the invariant culture: a target column
                    // captioned "Ort" matches a source column "ORT".
                    for (var x = 0; x < sourceSchema.Columns.Count; x++)
                    {
                        if (string.Equals(sourceSchema.Columns[x].ColumnName, targetSchema.Columns[i].Caption, StringComparison.InvariantCultureIgnoreCase))
                        {
                            sourceIndex = x;
                            break;
                        }
                    }

                    // Target columns with neither kind of match get no mapping, so ReadRow never
                    // touches them in the new row.
                    if (sourceIndex < 0)
                        continue;
                }

                result.Add(new _ColumnMapping()
                {
                    TargetColumnIndex = i,
                    SourceColumnIndex = sourceIndex
                });
            }

            // Sorting by source index makes ReadRow read the reader's fields in ascending order.
            // OrderBy is stable, so two target columns fed from the same source field keep their
            // target order.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(result, (pair) => pair.SourceColumnIndex));
        }

        /// <summary>
        /// Liest Spaltenübergreifend.
        /// </summary>
        public static DataRow ReadRow(DataTable tbl, IDataReader rdr, List<_ColumnMapping> columnMapping, IFormatProvider format, bool calculateFormatSettings = false)
        {
            // NewRow only creates a row with the table's schema; adding it to tbl is left to the
            // caller.
            var newRow = tbl.NewRow();

            foreach (var mapping in columnMapping)
            {
                if (mapping.TargetColumn == null)
                {
                    mapping.TargetColumn = tbl.Columns[mapping.TargetColumnIndex];
                    // With returnDefault false, this is null when the column has no stored format
                    // setting, or when the setting is not a TypeConverter. A null converter only
                    // disables the converter fallbacks below.
                    mapping.TypeConverter = FormatSettingsProvider.Current.FromDataColumn(mapping.TargetColumn, false) as System.ComponentModel.TypeConverter;
                }

                // -1 marks a target column without a source field. BuildColumnMapping drops such
                // columns instead, so this path only serves mapping lists built elsewhere.
                if (mapping.SourceColumnIndex == -1)
                {
                    newRow.SetColumnError(mapping.TargetColumnIndex, Common.DataSource_Resources.SpalteWurdeNichtGefunden);
                }
                else
                {
                    // Exceptions are caught per column: the cell becomes DBNull with a conversion
                    // error, and the remaining mappings are still processed.
                    try
                    {
                        object value = rdr.GetValue(mapping.SourceColumnIndex);

                        if (value == null || value == DBNull.Value)
                        {
                            newRow[mapping.TargetColumnIndex] = DBNull.Value;
                            // Null cells skip every conversion step below.
                            continue;
                        }

                        // Leerzeichen spielen hier keine Rolle
                        if (value is string)
                            value = ((string)value).Trim();

                        /* 
                         * Bei bestimmten Datenzugriffsschichten (ganz besonders Excel)
                         * kann es zu Problemen bei Nummern mit Tausendertrennzeichen kommen.
                         * 
                         * Wenn TargetColumn.DataType ein ValueType ist, aber nicht vom
                         * Typ des Wertes ist, dann muss versucht werden diesen Zahlenstring
                         * mit dem double-Format Parser zu lösen.
                         * 
                         * Hier gibt es zwei Szenarien:
                         * 
                         * 1. TargetColumn ist ein ValueType und Source ist kein Numerischer Typ
                         * 2. TargetColumn ist ein ValueType und Source ist ein Numerischer Typ
                         * 
                         * Problem: Verschiedene Kulturen sind verschiedene Formate gewohnt.
                         * Lösung: Bei äquivalenten Formaten verwende double.Parse mit den jeweiligen
                         *         Format Settings. 
                         *         Bei unterschiedlichen Formaten für gleiche Dinge verwende eine
                         *         Normalisierung gegen default (Fallback solution)
                         * 
                         * Es wird ein Formatter angewandt.
                         */
                        if (mapping.TargetColumn.DataType.IsValueType && !value.GetType().IsValueType)
                        {
                            string strValue = value.ToString();

                            double numericValue;
                            // DateTime columns skip the numeric parse, so a date string is never
                            // read as a number. NumberStyles.Any with the caller's format accepts
                            // thousands separators and currency symbols: "1.234,50" under a German
                            // format gives 1234.5.
                            if (!mapping.TargetColumn.DataType.Equals(typeof(DateTime))
                                && double.TryParse(strValue, System.Globalization.NumberStyles.Any, format, out numericValue)
                                )
                            {
                                newRow[mapping.TargetColumnIndex] = numericValue;
                                if (calculateFormatSettings)
                                {
                                    AutoDetectDigits(mapping.TargetColumn, numericValue);
                                }
                            }
                            else
                            {
                                // Text that is not numeric, or a DateTime target, goes to the
                                // column's format-setting converter when that converter accepts
                                // strings. A null conversion result is stored as DBNull.
                                if (mapping.TypeConverter != null && 
                                    mapping.TypeConverter.CanConvertFrom(typeof(string)))
                                {
                                    object convVal = mapping.TypeConverter.ConvertFrom(strValue);

                                    newRow[mapping.TargetColumnIndex] = (convVal != null) ? convVal : DBNull.Value;

                                    if (calculateFormatSettings)
                                        if ((convVal is double))
                                        {
                                            double convertedNumber = (double)convVal;
                                            AutoDetectDigits(mapping.TargetColumn, convertedNumber);
                                        }
                                }
                                else 
                                {
                                    // No usable converter: the cell becomes DBNull. An error is
                                    // flagged only for non-empty text, so blank or whitespace-only
                                    // cells stay empty without an error.
                                    newRow[mapping.TargetColumnIndex] = DBNull.Value;

                                    if (!string.IsNullOrEmpty(strValue))
                                        newRow.SetColumnError(mapping.TargetColumnIndex, Common.DataSource_Resources.FehlerBeiDerTypenumwandlung);
                                }
                            }
                        }
                        else
                        {
                            // This branch handles a value-type source or a reference-type target.
                            // When both types are IConvertible and the source is not a DateTime,
                            // ChangeType converts using the caller's format: a source int 42 into
                            // a string column gives "42".
                            if (value is System.IConvertible && typeof(System.IConvertible).IsAssignableFrom(mapping.TargetColumn.DataType) && !(value is DateTime))
                            {
                                newRow[mapping.TargetColumnIndex] = Convert.ChangeType(value, mapping.TargetColumn.DataType, format);

                                if (calculateFormatSettings && newRow[mapping.TargetColumnIndex] is double)
                                    AutoDetectDigits(mapping.TargetColumn, (double)newRow[mapping.TargetColumnIndex]);
                            }
                            else if (value is byte[])
                                newRow[mapping.TargetColumnIndex] = Common.DataSource_Resources.txtBinaryData;
                            else if (mapping.TargetColumn.DataType.IsAssignableFrom(value.GetType()))
                                newRow[mapping.TargetColumnIndex] = value;
                            else if (mapping.TargetColumn.DataType.IsAssignableFrom(typeof(string)))
                                newRow[mapping.TargetColumnIndex] = value.ToString();
                            else if (mapping.TypeConverter != null && mapping.TypeConverter.CanConvertFrom(value.GetType()))
                                newRow[mapping.TargetColumnIndex] = mapping.TypeConverter.ConvertFrom(value) ?? DBNull.Value;
                            else
                            {
                                System.ComponentModel.TypeConverter conv;
                                if (BriveVik.Common.TypeConverter.TypeConverterHelper.TryGetDefaultConverter(mapping.TargetColumn.DataType, out conv)
                                    && conv.CanConvertFrom(value.GetType()))
                                {
                                    newRow[mapping.TargetColumnIndex] = conv.ConvertFrom(value) ?? DBNull.Value;
                                }
                                else
                                {
                                    newRow[mapping.TargetColumnIndex] = DBNull.Value;
                                    newRow.SetColumnError(mapping.TargetColumnIndex, Common.DataSource_Resources.FehlerBeiDerTypenumwandlung);
                                }
                            }
                        }
                    }
                    catch
                    {
                        newRow[mapping.TargetColumnIndex] = DBNull.Value;
                        newRow.SetColumnError(mapping.TargetColumnIndex, Common.DataSource_Resources.FehlerBeiDerTypenumwandlung);
                    }
                }
            }

            return newRow;
        }

        /// <summary>
        /// Keeps ExtendedProperties["calculatedDigits"] as a running verdict across all values read
        /// into the column. It holds -1 while unset, 0 while every value was whole, and -2 once any
        /// value was fractional, NaN or infinite. The -2 state is never left again.
        /// </summary>
        private static void AutoDetectDigits(DataColumn col, double value)
        {
            int currentDigits = Convert.ToInt32(col.ExtendedProperties["calculatedDigits"] ?? -1);

            if (currentDigits < -1)
                return; // Not A Number

            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                col.ExtendedProperties["calculatedDigits"] = -2; // Not A Number
                return;
            }

            // Doubles beyond the decimal range are always whole numbers.
            decimal asDecimal = Math.Abs(value) < (double)decimal.MaxValue ? Convert.ToDecimal(value) : 0m;
            decimal newDecimal = Math.Abs(asDecimal - Math.Truncate(asDecimal));
            // The fraction's text minus its "0." prefix gives the digit count: 0.25 prints as
            // "0.25", so 4 - 2 = 2. A whole number leaves a fraction of 0, so "0" gives -1, which
            // is clamped to 0.
            int newDigits = newDecimal.ToString().Length - 2;

            if (newDigits < 0)
                newDigits = 0;

            if (newDigits > 0)
                newDigits = -2;

            // Example: 3.0 and 7.0 keep 0. A following 2.5 gives "0.5", so 3 - 2 = 1 digit, which
            // becomes -2 above; from then on the early return skips every later value.
            if (newDigits < 0 || (currentDigits != -1 && currentDigits != newDigits))
            {
                col.ExtendedProperties["calculatedDigits"] = -2; // Not A Number
                return;
            }
            else
            {
                col.ExtendedProperties["calculatedDigits"] = newDigits;
            }
        }

        public static DataTable GetMergedSchema(DataTable srcSchema, DataTable targetSchema)
        {
            if (srcSchema == null)
                return null;

            // Clone copies the column structure but no rows, so DataType can still be changed
            // below.
            var resTbl = srcSchema.Clone();

            foreach (DataColumn rSource in srcSchema.Columns)
            {
                var rDest = resTbl.Columns[rSource.ColumnName];
                var rTarget = targetSchema.Columns[rSource.ColumnName];

                // Only columns present by name in both schemas are adjusted; all other source
                // columns keep their cloned definition.
                if (rTarget != null && rDest != null)
                {
                    // An empty caption is copied as it is, because Trim is only called on
                    // non-empty text.
                    rDest.Caption = string.IsNullOrEmpty(rTarget.Caption) ? rTarget.Caption : rTarget.Caption.Trim();
                    // -1 removes any length limit inherited from the source column.
                    rDest.MaxLength = -1;
                    rDest.DataType = rTarget.DataType;

                    // The target's extended properties override same-named source ones, so the
                    // format setting resolved next is the target's.
                    foreach (DictionaryEntry kvp in rTarget.ExtendedProperties)
                    {
                        rDest.ExtendedProperties[kvp.Key] = kvp.Value;
                    }

                    IFormatSetting setting = FormatSettingsProvider.Current.FromDataColumn(rDest);

                    if (setting is Data.FormatSettings.KeyFormatSetting)
                    {
                        rDest.DataType = typeof(string);
                    }
                    
                    // Writing the setting back stores all three format properties for the resolved
                    // setting. For a column without a stored setting, that is the default setting
                    // for its type.
                    FormatSettingsProvider.Current.ToDataColumn(rDest, setting);
                }
            }

            return resTbl;
        }
    }
}
