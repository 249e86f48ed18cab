/*
 * Comparers for customer indices: descending by TmpDistDifference, descending by tmpVal, or
 * ascending by X position from an IVGOptimierung. Each looks its two indices up in its source
 * before comparing and asserts that both are in range.
 */
using System.Collections.Generic;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Aggregation.Algorithms {

	class vglKundeDistDiffDesc : IComparer<uint> {
		List<CVGOptKunde> kunden;
		public vglKundeDistDiffDesc( List<CVGOptKunde> kunden ) {
			this.kunden = kunden;
		}

		public int Compare( uint x, uint y ) {
			TraceHelper.Assert( kunden != null && x < kunden.GetSize() && y < kunden.GetSize() );
			CVGOptKunde kk = kunden.GetAt( x ), nn= kunden.GetAt( y );
			double k = kk.TmpDistDifference, n = nn.TmpDistDifference;
			// Swapped signs put larger gaps first; differences 5 and 2 give -1, so the customer
			// with 5 sorts first.
			if( k < n ) return 1;
			else if( k > n ) return -1;
			return 0;
		}
	}

	class vglKundeValDesc : IComparer<uint> {
		List<CVGOptKunde> kunden;
		public vglKundeValDesc( List<CVGOptKunde> kunden ) {
			this.kunden = kunden;
		}

		public int Compare( uint x, uint y ) {
			TraceHelper.Assert( kunden != null && x < kunden.GetSize() && y < kunden.GetSize() );
			CVGOptKunde kk = kunden.GetAt( x ), nn= kunden.GetAt( y );
			if( kk.tmpVal < nn.tmpVal ) return 1;
			if( kk.tmpVal > nn.tmpVal ) return -1;
			return 0;
		}
	}

	class vglKundeXPos : IComparer<uint> {
		IVGOptimierung opt;
		public vglKundeXPos( IVGOptimierung opt ) {
			this.opt = opt;
		}
		public int Compare( uint x, uint y )
		{
			TraceHelper.Assert( opt != null && x < opt.GetKundeCount() && y < opt.GetKundeCount() );
			// Only X is compared, so customers with equal X compare as 0 whatever their Y.
			float kk = opt.GetKundePos( x ).X, nn = opt.GetKundePos( y ).X;
			if( kk < nn ) return -1;
			if( kk > nn ) return +1;
			return 0;
		}
	}

}
