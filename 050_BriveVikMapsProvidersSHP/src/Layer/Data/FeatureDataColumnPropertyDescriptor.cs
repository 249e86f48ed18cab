/*
 * Exposes one column of a FeatureDataTable as a read-only property of FeatureDataRow, so row
 * values can be read by column index through the PropertyDescriptor machinery.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
	public class FeatureDataColumnPropertyDescriptor : PropertyDescriptor
	{
		#region Constructor
		/// <summary>
		/// Name, type and caption are copied from the column at construction, so later changes to
		/// the column are not reflected; an invalid index throws here.
		/// </summary>
		public FeatureDataColumnPropertyDescriptor(FeatureDataTable featureDataTable, int columnIndex)
			:base(featureDataTable.Columns[columnIndex].ColumnName, null)
		{
			this.FeatureDataTable = featureDataTable;
			ColumnIndex = columnIndex;
			DataType = this.FeatureDataTable.Columns[ColumnIndex].DataType;
			ColumnCaption = this.FeatureDataTable.Columns[ColumnIndex].Caption;
		}
		#endregion
		#region Public Properties
		public FeatureDataTable FeatureDataTable { get; private set; } = null!;
		public int ColumnIndex { get; private set; }
		public Type DataType { get; private set; }
		public string ColumnCaption { get; private set; }
		#endregion
		#region Public Overridables
		/// <summary>
		/// Returns false.
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		public override bool CanResetValue(object component)
		{
			return false;
		}
		/// <summary>
		/// Returns FeatureDataRow.
		/// </summary>
		public override Type ComponentType
		{
			get
			{
				return typeof(FeatureDataRow);
			}
		}
		/// <summary>
		/// Extracts the value from the component.
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		public override object GetValue(object component)
		{
			// Any component that is not a FeatureDataRow, null included, yields DBNull instead of
			// an exception.
			FeatureDataRow featureDataRow = component as FeatureDataRow;
			if (featureDataRow == null)
				return DBNull.Value;
			return featureDataRow[ColumnIndex];
		}
		/// <summary>
		/// Returns true.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				return true;
			}
		}
		public override Type PropertyType
		{
			get
			{
				return this.DataType;
			}
		}
		/// <summary>
		/// The column caption, not the column name, is what gets displayed.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return this.ColumnCaption;
			}
		}
		/// <summary>
		/// Reset and set are no-ops, consistent with IsReadOnly returning true.
		/// </summary>
		public override void ResetValue(object component)
		{
		}
		public override void SetValue(object component, object value)
		{
		}
		/// <summary>
		/// Nothing is serialised, since values cannot change through this descriptor.
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
		#endregion
	}
}
