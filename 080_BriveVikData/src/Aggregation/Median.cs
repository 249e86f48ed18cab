using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Aggregation {
	/// <summary>
	/// Gibt den Median (Mittelwert) aller Objekte.
	/// Null Objekte werden ausgelassen. Wenn die Liste leer ist, wird null zurückgegeben.
	/// </summary>
	public class Median : IAggregationMode {
		#region IAggregationCalculator-Member

		public object Calc(IEnumerable objs) {
			return CalcMedian(objs);
		}

		/// <summary>
		/// Gibt den Median (Mittelwert) aller Objekte.
		/// Null Objekte werden ausgelassen. Wenn die Liste leer ist, wird null zurückgegeben.
		/// </summary>
		/// <param name="objs"></param>
		/// <returns></returns>
		public static object CalcMedian(IEnumerable objs) {
			// A null sequence throws, while an empty sequence or one holding only nulls returns
			// null.
			if(objs == null) throw new System.ArgumentNullException();

			try {
				// Nulls are dropped first so that Sort only compares real values.
				List<object> werte = new List<object>(NullValues.GetNonNullValues(objs));
				if(werte.Count == 0) return null;
				// Any failure, such as mixed types that Sort cannot compare, ends in the catch and
				// yields null.
				werte.Sort();
				// No averaging: even counts take the upper middle value, e.g. 4 values give index
				// 2, 5 values give index 2 as well.
				return werte[werte.Count/2];
			}
			catch { return null; }
		}

		/// <summary>
		/// Beschreibung des Objektes.
		/// </summary>
		public string Description {
			get { return Aggregation_Resources.Median; }
		}

		public System.Type ResultType(System.Type inputType) {
			return inputType;
		}


		public bool CanUseFor(System.Type t) {
			return LTComponentHelper.MatchType(t, typeof(System.IComparable));
		}

		public AggregationMode AggregationMode {
			get { return AggregationMode.Median; }
		}

		public bool SingleValueIdentity {
			get { return true; }
		}
		#endregion
	}
}
