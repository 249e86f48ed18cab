/*
 * Computes summary statistics for one property of a bound list, optionally over selected row
 * indexes only. Create collects the property values into Werte first. It then applies each
 * aggregation from BriveVik.Data.Aggregation only where that aggregation supports the property
 * type and its result converts to double. Fields whose aggregation does not apply keep their start
 * values. Any failure while collecting or aggregating resets the result and sets HasError.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;
using System.ComponentModel;
using BriveVik.Data.Aggregation;

namespace BriveVik.Data.Statistik
{
    public class Statistik
    {
        public int AnzahlDatenwerte;
        public double Mittelwert;
        public double Maximum;
        public double Minimum;
        public double Summe;
        public object HaeufigsterWert;
        public bool HasError;
        public Type DataType;
        public object[] Werte;
		
        public static Statistik Create(ITypedList liste, string ColumnName)
        {
            return Create(liste, ColumnName, null);
        }

        /// <summary>
        /// Yields the property value of each list item in list order. When selectedRows is
        /// non-empty, only those indexes are yielded, and enumeration stops once all of them have
        /// been seen. For {2, 0}, items 0 and 2 are yielded, and the loop ends at item 3.
        /// </summary>
        private static IEnumerable GetAsEnumerable(IBindingList l, PropertyDescriptor p, int[] selectedRows)
        {
            List<int> selected = selectedRows != null && selectedRows.GetLength(0) > 0 ? new List<int>(selectedRows) : null;
            int n = -1;

            foreach (var o in l)
            {
                n += 1;

                if (selectedRows != null && selectedRows.GetLength(0) > 0)
                {
                    if (selected.Count == 0) {
                        break;
                    }
                    if (!selected.Contains(n)) {
                        continue;
                    }
                    selected.Remove(n);
                }

                object value = p.GetValue(o);
                yield return value;
            }
        }

        private static bool CanConvertResultToDouble(IAggregationMode aggMode, Type tInput)
        {
            Type result = aggMode.ResultType(tInput);
            result = Nullable.GetUnderlyingType(result) ?? result;
            // A primitive or decimal result type, also when nullable, can be converted to double.
            // The String check can never exclude anything, since String is not primitive.
            return (result.IsPrimitive || result == typeof(decimal)) && result != typeof(String);
        }

        public static Statistik Create(ITypedList liste, string ColumnName, int[] selectedRows, bool getValuesOnly = false)
		{
		    PropertyDescriptor pd = liste.GetItemProperties(null)[ColumnName];
			
		    // An unknown column gives an empty Statistik with field defaults (Minimum and Maximum
		    // 0, DataType null), not the start values used below.
		    if (pd == null) {
		        return new Statistik();
		    }
			
		    // Maximum starts at double.MinValue and Minimum at double.MaxValue, so an aggregation
		    // that cannot run leaves those extremes visible to the caller.
		    var result = new Statistik {
		        DataType = pd.PropertyType,
		        AnzahlDatenwerte = 0,
		        Mittelwert = 0,
		        Maximum = double.MinValue,
		        Minimum = double.MaxValue,
		        Summe = 0,
                HasError = false,
            };

            try
			{
                // liste must also be an IBindingList; otherwise enumeration fails here, and the
                // catch below returns the result with HasError set.
                result.Werte = GetAsEnumerable(liste as IBindingList, pd, selectedRows).Cast<object>().ToArray();

                // getValuesOnly returns the collected values with all statistics at their start
                // values.
                if (getValuesOnly) {
		            return result;
		        }

		        var countVals = new CountValues();
		        if (countVals.CanUseFor(result.DataType)) {
		            result.AnzahlDatenwerte = Convert.ToInt32(countVals.Calc(result.Werte));
		        }

		        var sumAgg = new Sum();
		        // Each aggregation is guarded on its own, so a type can get a count but no sum.
		        // For a string column, for example, only the aggregations whose CanUseFor accepts
		        // string produce values.
		        if (sumAgg.CanUseFor(result.DataType) && CanConvertResultToDouble(sumAgg, result.DataType)) {
		            result.Summe = Convert.ToDouble(sumAgg.Calc(result.Werte));
		        }
                
                var minAgg = new Minimum();
                if (minAgg.CanUseFor(result.DataType) && CanConvertResultToDouble(minAgg, result.DataType)) {
                    result.Minimum = Convert.ToDouble(minAgg.Calc(result.Werte));
		        }

                var maxAgg = new Maximum();
                if (maxAgg.CanUseFor(result.DataType) && CanConvertResultToDouble(maxAgg, result.DataType)) {
		            result.Maximum = Convert.ToDouble(maxAgg.Calc(result.Werte));
                }

                var avgAgg = new Average();
                if (avgAgg.CanUseFor(result.DataType) && CanConvertResultToDouble(avgAgg, result.DataType)) {
		            result.Mittelwert = Convert.ToDouble(avgAgg.Calc(result.Werte));
		        }
				
				// A failure in the most-frequent-value aggregation is ignored, so HaeufigsterWert
				// stays null while the other statistics are kept.
				var ofteAgg = new Often();
				try {
					result.HaeufigsterWert = ofteAgg.Calc(result.Werte);
				} catch {
				}
				
            } catch {
                // Every statistic returns to its start value and Werte is dropped, so callers can
                // rely on HasError alone.
                result.HasError = true;
				result.AnzahlDatenwerte = 0;
	            result.Mittelwert = 0;
	            result.Maximum = double.MinValue;
	            result.Minimum = double.MaxValue;
	            result.Summe = 0;
	            result.Werte = null;
            }

            
            return result;
		}
	}
}
