namespace BriveVik.WindowlessComponents.Special.Predefined
{
	/// <summary>
	/// Eine Matrix für die Grid Content Platzierung
	/// </summary>
	public struct MatrixEntry
	{
		/// <summary>Initializes a new instance of the <see cref="MatrixEntry"/> struct.</summary>
		/// <param name="row">The row.</param>
		/// <param name="col">The col.</param>
		public MatrixEntry( int row, int col )
		{
			Row = row;
			Column = col;
		}

		/// <summary>The row.</summary>
		public int Row;

		/// <summary>The column.</summary>
		public int Column;

		/// <summary>
		/// Prüft ob zwei Matrix Entry gleich sind
		/// </summary>
		public override bool Equals( object obj )
		{
			// Null or any object that is not a MatrixEntry is never equal.
			if ( !( obj is MatrixEntry ) )
				return false;

			MatrixEntry me = (MatrixEntry) obj;

			return Row == me.Row && Column == me.Column;
		}

		/// <summary>
		/// GetHashCode - für die Delayed Evaluation
		/// </summary>
		public override int GetHashCode()
		{
			// XOR makes mirrored entries such as [1,2] and [2,1] share a hash; Equals still
			// separates them.
			return Row.GetHashCode() ^ Column.GetHashCode();
		}
		
		/// <summary>
		/// Representation at String
		/// </summary>
		public override string ToString()
		{
			return string.Format( "MatrixEntry [{0},{1}]", Row, Column );
		}

		/// <summary>
		/// Content konnte nicht verortet werden
		/// </summary>
		public static MatrixEntry Invalid = new MatrixEntry( -1, -1 );
	}
}
