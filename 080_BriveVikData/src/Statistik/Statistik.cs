using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Data.Aggregation;
using BriveVik.Common;

namespace BriveVik.Data.Statistik
{
    /// <summary>
    /// Snapshot of key figures for one property of a bound list.
    /// </summary>
    public struct Statistik
    {
        public int AnzahlDatenwerte;
        public double Mittelwert;
        public double Maximum;
        public double Minimum;
        public double Summe;
        public object HaeufigsterWert;
        public Type DataType;

        public static Statistik Create(ITypedList liste, string ColumnName)
        {
            return Create(liste, ColumnName, null);
        }

        /// <summary>
        /// Liefert die Werte einer Eigenschaft aller bzw. der ausgewählten Listenelemente.
        /// </summary>
        /// <param name="l">Liste der Elemente</param>
        /// <param name="p">Eigenschaft, deren Werte gelesen werden</param>
        /// <param name="selectedRows">Indizes der ausgewählten Zeilen; null oder leer für alle</param>
        /// <returns></returns>
        private static IEnumerable GetAsEnumerable(IBindingList l, PropertyDescriptor p, int[] selectedRows)
        {
            // Copied so that removing found indices does not touch the caller's array. A null or
            // empty array means all rows.
            List<int> l2 = (selectedRows != null && selectedRows.GetLength(0) > 0) ? new List<int>(selectedRows) : null;
            int curIndex = -1;
            foreach (object item in l)
            {
                curIndex++;
                // Stops as soon as every selected index has been found.
                if (selectedRows != null && selectedRows.GetLength(0) > 0)
                {
                    // Wenn nichts mehr in der Liste enthalten ist, breche die Schleife ab, da
                    // die Enumeration beendet ist.
                    if (l2.Count == 0)
                        break;
                    // Wenn nicht in der Liste ausgewählter Objekte enthalten ist,
                    // diesen Durchgang überspringen.
                    if (!l2.Contains(curIndex))
                        continue;
                    // Anderenfalls das jetzt ausgewählte Element aus der Suchliste entfernen
                    l2.Remove(curIndex);
                }
                // This is a lazy iterator, so every aggregate's Calc walks the list again from the
                // start.
                yield return p.GetValue(item);
            }
        }

        /// <summary>
        /// Prüft, ob das Aggregationsmode Result in ein double umgewandelt werden
        /// kann. Dies ist gegeben, wenn Rückgabe primitiv oder decimal ist, aber nicht vom Typ
        /// string.
        /// </summary>
        /// <param name="aggMode">AggregationMode, von dem die Rückgabe geprüft werden soll</param>
        /// <param name="tInput">Typ, der dem .ResultType übergeben werden sollen</param>
        /// <returns></returns>
        private static bool CanConvertResultToDouble(IAggregationMode aggMode, Type tInput)
        {
            Type t = aggMode.ResultType(tInput);
            // Primitive result types and decimal are converted.
            return (t.IsPrimitive || t == typeof(decimal)) && t != typeof(string);
        }

        public static Statistik Create(ITypedList liste, string ColumnName, int[] selectedRows)
        {
            PropertyDescriptor p = liste.GetItemProperties(null)[ColumnName];
            // An unknown column returns default values: zeros, null, and Minimum and Maximum at 0
            // rather than the start sentinels.
            if (p == null)
                return default(Statistik);
            Statistik Result = new Statistik();
            Result.DataType = p.PropertyType;
            Result.AnzahlDatenwerte = 0;
            Result.Mittelwert = 0;
            // The sentinels remain when Minimum or Maximum cannot be applied to the type.
            Result.Maximum = double.MinValue;
            Result.Minimum = double.MaxValue;
            Result.Summe = 0;

            // liste must also implement IBindingList, otherwise the cast throws
            // InvalidCastException.
            IEnumerable enumerable = GetAsEnumerable((IBindingList)liste, p, selectedRows);

            CountValues av_Anzahl = new CountValues();
            if (av_Anzahl.CanUseFor(Result.DataType))
                Result.AnzahlDatenwerte = Convert.ToInt32(av_Anzahl.Calc(enumerable));

            Sum av_Summe = new Sum();
            if (av_Summe.CanUseFor(Result.DataType) && CanConvertResultToDouble(av_Summe, Result.DataType))
                Result.Summe = Convert.ToDouble(av_Summe.Calc(enumerable));

            Minimum av_Minimum = new Minimum();
            if (av_Minimum.CanUseFor(Result.DataType) && CanConvertResultToDouble(av_Minimum, Result.DataType))
                Result.Minimum = Convert.ToDouble(av_Minimum.Calc(enumerable));

            Maximum av_Maximum = new Maximum();
            if (av_Maximum.CanUseFor(Result.DataType) && CanConvertResultToDouble(av_Maximum, Result.DataType))
                Result.Maximum = Convert.ToDouble(av_Maximum.Calc(enumerable));

            Average av_Average = new Average();
            if (av_Average.CanUseFor(Result.DataType) && CanConvertResultToDouble(av_Average, Result.DataType))
                Result.Mittelwert = Convert.ToDouble(av_Average.Calc(enumerable));

            Often l_Often = new Often();
            if (l_Often.CanUseFor(Result.DataType))
                Result.HaeufigsterWert = l_Often.Calc(enumerable);

            return Result;
        }
    }
}
