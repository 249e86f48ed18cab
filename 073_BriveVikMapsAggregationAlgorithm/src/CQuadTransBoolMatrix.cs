/*
 * Keeps a symmetric boolean relation between nAnz items in a flat array that holds only the lower
 * triangle with its diagonal, so (a,b) and (b,a) share one cell.
 */
namespace BriveVik.Maps.Aggregation.Algorithms {
	class CQuadTransBoolMatrix // speziell: Kundenentfernung
	{
		bool [] pData;
		int nAnz;

		private uint GetCell( uint i1, uint i2 )
		{
			if( i1 > i2 ) // Summenzeichenfeld oberhalb der Diagonalen kann
							// nicht abgefragt werden
				return GetCell( i2, i1 );

			// Row i2 starts after the 0+1+...+i2 cells of earlier rows; e.g. with nAnz 3, (1,2)
			// maps to 3+1=4 of cells 0..5.
			return i2*(i2+1)/2 + i1;
		}
		public CQuadTransBoolMatrix( int anAnz )
		{
			nAnz = anAnz;
			pData = new bool[nAnz*(nAnz+1)/2];
			for( int a = 0; a < pData.Length; a++ )
				pData[a] = false;
		}

		public bool Get( uint i1, uint i2 )
		{
			return pData[GetCell( i1, i2 )];
		}

		public void Set( uint i1, uint i2, bool b )
		{
			pData[GetCell( i1, i2 )] = b;
		}

		public int GetBaseLength()
		{
			return nAnz;
		}
	};
}
