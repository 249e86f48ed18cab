using BriveVik.Undo;
using System;

namespace BriveVik.Data.Common.Helper
{
	/// <summary>
	/// <see cref="IUndo"/>-implementation for undo of extended properties at <see cref="Column"/>-objects.
	/// </summary>
	public class ColumnExtendedPropertyUndo : IUndo, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the ColumnExtendedPropertyUndo class.
		/// </summary>
		/// <param name="col">The affected column.</param>
		/// <param name="extendedPropertyName">The name of the changed extended property.</param>
		public ColumnExtendedPropertyUndo(Column col, string extendedPropertyName)
		{
			this.Column = col;
			this.ExtendedPropertyName = extendedPropertyName;
			this.CurrentValue = this.Column.ExtendedProperties[this.ExtendedPropertyName];
		}

		/// <summary>
		/// Gets or sets the affected column.
		/// </summary>
		public Column Column { get; set; }

		/// <summary>
		/// Gets or sets the changed extended property name.
		/// </summary>
		public string ExtendedPropertyName { get; set; }

		/// <summary>
		/// Gets or sets the to be restored value of the property.
		/// </summary>
		public string CurrentValue { get; set; }

		public void DoUndo()
		{
			if (this.Column == null || this.Column.IsDisposed)
				return; // Das gehört zu einer gelöschten Source.

			var vtmp = this.Column.ExtendedProperties[this.ExtendedPropertyName];
			Column.ExtendedProperties[this.ExtendedPropertyName] = this.CurrentValue;
			this.CurrentValue = vtmp;
		}

		public void DoRedo()
		{
			this.DoUndo();
		}

		public void Dispose()
		{
			this.Column = null;
			this.ExtendedPropertyName = null;
			this.CurrentValue = null;
		}
	}
}
