/*
 * Holds a location's two running totals, both starting at zero, and the indices of the customers
 * in its territory.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace BriveVik.Maps.Aggregation.Algorithms {

	[DebuggerDisplay("summe={summe}, dSummeDist={dSummeDist}, seineKunden.Count={seineKunden.Count}, Type={GetType()}")]
	class CVGOptStandort {
		public CVGOptStandort() {
			dSumme = 0.0;
			dSummeDist = 0.0;
		}

		public double dSumme;
		public double dSummeDist; // die Summe der Distanzen aller Kunden seines Territoriums
		public List<uint> seineKunden = new List<uint>();
	};
}
