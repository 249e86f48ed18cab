using System.Diagnostics;

namespace BriveVik.Maps.Aggregation.Algorithms {

	[DebuggerDisplay("nMA={nMA}, Type={GetType()}")]
	class CVGOptKunde {
		public CVGOptKunde() {
			nMA = int.MaxValue;
		}

		/// <summary>
		/// nMA starts at int.MaxValue, so a customer not yet assigned to any site holds that value
		/// instead of a valid site index.
		/// </summary>
		public uint nMA; // dieser Kunde ist derzeit dem Standort nMA zugeordnet.
		public double tmpDist1; // Distanz zum dem Standort nMA nächsten MA
		public double tmpDist2; // Distanz zum Alternativ-MA
		public double tmpVal; // temporärer Wert: derzeit das Potential 
		/// <summary>
		/// Non-negative when tmpDist2 is the second-shortest distance; a large value means moving
		/// this customer to the alternative site costs a lot.
		/// </summary>
		public double TmpDistDifference { get {
			return tmpDist2 - tmpDist1; // zweitkürzeste dist minus kürzeste dist
		}}
		public uint tmpDwOldMA; // vormaliger MA
		public uint tmpDwDistIndex; // im Distanz-Array der k. Kunde
		public bool tmpZugeteilt; // diese Standortvariable ist besetzt.
	};

}
