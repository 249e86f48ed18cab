namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
	/// <summary>
	/// Represents a source and destination column of two DataSources.
	/// Data from SrcColumn will be copied to DstColumn if both are present in the
	/// respective DataSources.
	/// </summary>
	public class CopyColumnPair
	{
		/// <summary>
		/// Name of the source column.
		/// </summary>
		public string SrcColumn
		{
			get;
			private set;
		}

		/// <summary>
		/// Name of the destination column.
		/// </summary>
		public string DstColumn
		{
			get;
			private set;
		}

		/// <summary>
		/// Wether the destination of this column pair must be unique accross all values
		/// or not.
		/// </summary>
		public bool DstColumnIsUnique
		{
			get;
			private set;
		}

		/// <summary>
		/// Wehter values of the destination column may be null or not.
		/// 
		/// Important: The target column must allow null as well, so set its
		/// minimum allowed length to 0 in the Schema Editor.
		/// </summary>
		public bool DstColumnAllowNull
		{
			// Unlike the column names and uniqueness flag, this can be changed after construction.
			get;
			set;
		}

		/// <summary>
		/// Optional callback to convert values while copying.
		/// </summary>
		public ValueConversion ValueConversion
		{
			get;
			set;
		}

		/// <summary>
		/// Defaults: the destination need not be unique and may take null.
		/// </summary>
		public CopyColumnPair(string srcColumn, string dstColumn)
		{
			this.SrcColumn = srcColumn;
			this.DstColumn = dstColumn;
			this.DstColumnIsUnique = false;
			this.DstColumnAllowNull = true;
		}

		/// <summary>
		/// Null stays allowed here as well; set DstColumnAllowNull afterwards to forbid it.
		/// </summary>
		public CopyColumnPair(string srcColumn, string dstColumn, bool dstColumnIsUnique)
		{
			this.SrcColumn = srcColumn;
			this.DstColumn = dstColumn;
			this.DstColumnIsUnique = dstColumnIsUnique;
			this.DstColumnAllowNull = true;
		}
	}
}
