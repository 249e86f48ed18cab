using System.Collections;

namespace BriveVik.Data.Aggregation {
	/// <summary>
	/// Gibt den minimalen größten Wert.
	/// Null Objekte werden ausgelassen. Wenn die Liste leer ist, wird null zurückgegeben.
	/// </summary>
	public class Minimum : MinMax {
		#region IAggregationCalculator-Member

		/// <summary>
		/// The instance call and the static call always give the same result.
		/// </summary>
		public override object Calc(IEnumerable objs) {
			return CalcMinimum(objs);
		}
		/// <summary>
		/// Gibt den minimalen größten Wert.
		/// Null Objekte werden ausgelassen. Wenn die Liste leer ist, wird null zurückgegeben.
		/// </summary>
		/// <param name="objs"></param>
		/// <returns></returns>
		public static object CalcMinimum(IEnumerable objs) {
			// The whole calculation, including null and empty handling, lives in
			// MinMaxCalculation; this class only supplies the -1 argument, its description and its
			// mode.
			return MinMaxCalculation.Calc(objs, -1);
		}

		/// <summary>
		/// Beschreibung des Objektes.
		/// </summary>
		public override string Description {
			get { return Aggregation_Resources.Minimum; }
		}
		public override AggregationMode AggregationMode {
			get { return AggregationMode.Minimum; }
		}

		#endregion
	}
}
