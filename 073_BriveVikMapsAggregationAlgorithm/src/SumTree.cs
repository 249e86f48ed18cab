using System;
using System.Collections.Generic;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Aggregation.Algorithms
{

	/// <summary>
	/// Sum tree over the base values: each level halves the previous one, so prefix sums take
	/// logarithmic time and single values can be zeroed.
	/// </summary>
	class SumTree {

		private void init() {

		}

		private List<double> dblsBasis = new List<double>();
		private List<List<double>> vektoren = new List<List<double>>();

		//	Konstruktoren

		public SumTree(List<double> adblsBasis) {
			// The tree keeps its own copy of the input, so later changes to adblsBasis do not
			// reach it.
			dblsBasis.AddRange( adblsBasis );
			build();
		}

		public void build() {
			// ANNAHME: Basis BLEIBT

			TraceHelper.Assert( dblsBasis.Count != 0 );

			// Level 0 is the base list itself, so nullValue also changes dblsBasis.
			vektoren.Add( dblsBasis );

			buildParentVec( dblsBasis );
		}

		//Hilfsmethoden
		protected void buildParentVec(List<double> basis) // vektor ist ein atomarer vector
		{
			// letzte rekursion?
			if( basis.GetSize() <= 1 )
				return;

			// SIZE: wenn 2 Elemente, dann hat der parent nur ein Element
			//		 wenn 3 Elemente, dann hat der parent zwei Elemente
			// MACHT KEINEN UNTERSCHIED

			var vecParent = new List<double>();

			{
				// Parent sizes round up: 5 base values give 3, then 2, then 1, the last level
				// holding the total.
				var newsize = (int) Math.Ceiling( (( float) basis.GetSize() )/2 );
				vecParent.Capacity = newsize;
				for( int i = 0; i < newsize; ++i )
					vecParent.Add( 0 );
			}

			// vecParent setzen
			for( int i = 0; i < basis.GetSize(); ++i ) 
				vecParent[i/2] += basis[i];

			vektoren.Add( vecParent );

			buildParentVec( vecParent ); // Rekursion
		}

		// liefert das Intervall (in Elementen des echten vektors, nicht der des Suchbaums) der Zelle stufe,n und des Elternelements stufePar,np

		protected int getIntervalVon( int stufe, int n ) {
			// At level stufe cell n covers base indices n*2^stufe to (n+1)*2^stufe-1, for example
			// level 2 cell 1 covers 4..7.
			return n*(1<<stufe);
		}

		protected int getIntervalBis( int stufe, int n ) {
			return (n+1)*(1<<stufe)-1;
		}

		// liefert den Index des ersten/haben Kindelemente der Stufe stufe und dem Vater n

		protected int getKindIdxVon( int stufePar, int n ) {
			return 2*n;
		}

		protected int getKindIdxBis( int stufePar, int n ) {
			return 2*n+1;
		}

		// ACHTUNG: die summe von allen Zahlen links von ist gleich der summe von 0 bis index-1

		public double getSumLeft(int index) {
			return getSumLeft( index, 0, vektoren.GetSize()-1 );
		}

		/// <summary>
		/// Adds whole cells that lie fully left of index, then descends into the partly covered
		/// cell; it returns the sum of elements 0..index-1.
		/// </summary>
		public double getSumLeft(int index, int start, int stufe) {
			// nutzt die beziehung, dass die summe von links der sei
			int n = start;
			double sum = 0;

			var cntVec = vektoren[stufe];

			while( getIntervalBis( stufe, n ) < index )
				sum += cntVec[n++];

			if( getIntervalVon( stufe, n ) < index )// gehe in die untere Stufe runter und scanne weiter
				sum += getSumLeft( index, n*2, stufe-1 );

			return sum;
		}

		// getSumRight: wie getSumLeft: hier wird aber über die Gesamtsumme gegangen :)

		public double getSumRight(int index) {
			// The single top cell holds the total, so the right sum is the total minus the element
			// itself minus the left sum.
			double sumRight = vektoren[vektoren.GetSize()-1][0];
			double erstesElement = dblsBasis[index];
			return sumRight - erstesElement - getSumLeft( index );
		}

		/// <summary>
		/// Subtracts the element from its cell at each level; the parent index is the child index
		/// shifted right by one.
		/// </summary>
		public void nullValue(int index) {
			double wert = dblsBasis[index];
			// der Index in diese Vektoren 
			// ist für alle vektoren in vektor gleich
			for( int v = 0; v < vektoren.GetSize(); ++v ) {
				var aVektor = vektoren[v];
				aVektor[index] -= wert;
				index >>= 1;
			}
		}
	}

	/// <summary>
	/// Orders pairs by d ascending; equal d values compare as equal whatever n is.
	/// </summary>
	internal class CPaar : System.Collections.IComparer
	{
		public	double d;
		public	uint n;
		public int Compare(object x, object y)
		{
			CPaar p = (CPaar) x, q = (CPaar) y;

			if( p.d < q.d ) return -1;
			if( p.d > q.d ) return +1;
			return 0;
		}
	}

}
