using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Class implementing indexes.
	/// </summary>
	/// <remarks>
	/// SpatialIndex forwards all calls to the given real implementation.
	/// </remarks>
	public class SpatialIndex : BriveVik.Data.Common.Indexing.ISimpleIndex
	{
		/// <summary>
		/// Initializes a new instance of the SpatialIndex class.
		/// </summary>
		/// <param name="implementation">The real implementation.</param>
		public SpatialIndex(ISimpleIndex implementation)
		{
			if (implementation == null) throw new ArgumentNullException("implementation");
			this.Implementation = implementation;
		}

		/// <summary>
		/// Gets or sets the real implementation.
		/// </summary>
		public ISimpleIndex Implementation { get; private set; }

		#region ISimpleIndex implementation.
		/// <summary>
		/// Gets all current rows with the given index value.
		/// </summary>
		/// <param name="key">The index value to search for.</param>
		/// <returns>The target row of the source.</returns>
		GroupingElement ISimpleIndex.GetAll(object key)
		{
			return this.Implementation.GetAll(key);
		}

		string IIndex.Name
		{
			get { return this.Implementation.Name; }
			set { this.Implementation.Name = value; }
		}

		bool IIndex.Enabled
		{
			get { return this.Implementation.Enabled; }
			set { this.Implementation.Enabled = value; }
		}

		void IIndex.SetDirty(IndexInvalidationArgs ia)
		{
			this.Implementation.SetDirty(ia);
		}

		bool IIndex.Invalidate()
		{
			return this.Implementation.Invalidate();
		}

		int IIndex.Count
		{
			get { return this.Implementation.Count; }
		}

		int IIndex.this[object key]
		{
			get { return this.Implementation[key]; }
		}

		IEnumerator<GroupingElement> IEnumerable<GroupingElement>.GetEnumerator()
		{
			return this.Implementation.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.Implementation.GetEnumerator();
		}
		#endregion
	}
}
