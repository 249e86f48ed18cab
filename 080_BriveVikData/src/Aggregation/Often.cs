using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Data.Aggregation {
	/// <summary>
	/// Gibt den am häufigsten vorkommenden Wert.
	/// Null Objekte werden ausgelassen. Wenn die Liste leer ist, wird null zurückgegeben.
	/// </summary>
	public class Often : IAggregationMode
	{
		#region IAggregationCalculator-Member

		public object Calc(System.Collections.IEnumerable objs) {
			return CalcOften(objs);
		}

		/// <summary>
		/// Gibt den am häufigsten vorkommenden Wert.
		/// Null Objekte werden ausgelassen. Wenn die Liste leer ist, wird null zurückgegeben.
		/// </summary>
		/// <param name="objs"></param>
		/// <returns></returns>
		public static object CalcOften(IEnumerable objs) {
			if(objs == null) throw new System.ArgumentNullException();

			try {
				List<object> c = new List<object>(NullValues.GetNonNullValues(objs));
				// Sorting puts equal values next to each other, so the loop below can count them
				// as runs.
				c.Sort();
				if(c.Count == 0) return null;
				// With one or two values, the smallest value after sorting is returned.
				if(c.Count <= 2) return c[0];

				int hoechsteHaeufigkeit = -1;
				int wertMitHoechsterHaeufigkeit = int.MinValue;
				int haeufigkeit = 0;

				// The loop runs up to i == Count so that the last run is also evaluated after the
				// final element.
				for(int i = 1; i <= c.Count; i++) //Es soll die "Vorgängerhäufigkeit" berechnet werden
				{
					if(i < c.Count && c[i] == null) {
						haeufigkeit = int.MinValue;
					}
					else if(i < c.Count && c[i].Equals(c[i - 1])) {
						// This counts repeats beyond the first, so a value that occurs once has a
						// count of 0.
						haeufigkeit++;
					}
					else {
						// Only a strictly longer run wins; on a tie, the run closer to the middle
						// index Count/2 is kept.
						if(haeufigkeit > hoechsteHaeufigkeit ||
						   (haeufigkeit == hoechsteHaeufigkeit &&
							System.Math.Abs(c.Count / 2 - wertMitHoechsterHaeufigkeit) >
							System.Math.Abs(c.Count / 2 - i)) //hier wird auch auf Mittelwert vertraut;
							){
							hoechsteHaeufigkeit = haeufigkeit;
							// The last index of the winning run is stored. For example,
							// [1,2,2,3,3,3] gives counts 0, 1 and 2, so c[5] = 3 is returned.
							wertMitHoechsterHaeufigkeit = i - 1;
						//laufender Wert war der einzige in dieser Folge;
						}
						haeufigkeit = 0;

					}

				}
				if(wertMitHoechsterHaeufigkeit == int.MinValue) return null;
				return c[wertMitHoechsterHaeufigkeit];
			}
			catch(System.Exception) {
				return null;
			}
		}

		/// <summary>
		/// Beschreibung des Objektes.
		/// </summary>
		public string Description {
			get { return Aggregation_Resources.HaeufigsterWert; }
		}

		public System.Type ResultType(System.Type inputType) {
			return inputType;
		}


		public bool CanUseFor(System.Type t) {
			return LTComponentHelper.MatchType(t, typeof(System.IComparable));
		}
		public AggregationMode AggregationMode {
			get { return AggregationMode.MostOften; }
		}

		public bool SingleValueIdentity {
			get { return true; }
		}

		#endregion
	}
}
