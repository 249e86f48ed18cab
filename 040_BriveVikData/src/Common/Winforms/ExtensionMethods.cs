using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls;

namespace BriveVik.Data.Common.Winforms
{
	public static class ExtensionMethods
	{
		/// <summary>
		/// Returns the column display width based on ExtendedProperties.
		/// If the key "GridDisplayWidth" is not available or is 0, the default value (parameter) is returned
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The differnce is value usually different if screenresolution is different between design and runtime</returns>
		public static int GetDisplayWidth(Data.Common.Column column, int defaultValue = -1)
		{
			if (column == null)
				return defaultValue;
			// A stored value equal to defaultValue is treated as absent and skips scaling.
			int result = column.ExtendedProperties["GridDisplayWidth", defaultValue];
			if (result != defaultValue)
			{
				// The stored width is in unscaled units; at a scale factor of 1.5, a stored 100
				// becomes 150.
				var scaleFactor = ((ToolStrip)null).GetAutoScaleFactor();
				result = (int)(result * scaleFactor.Width);
			}
			return result;
		}

		/// <summary>
		/// Returns the column display width based on ExtendedProperties.
		/// If the key "GridDisplayWidth" is not available or is 0, the default value (parameter) is returned
		/// </summary>
		/// <param name="pd">The Property descriptor.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The differnce is value usually different if screenresolution is different between design and runtime</returns>
		public static int  GetDisplayWidth(System.ComponentModel.PropertyDescriptor pd, int defaultValue = -1)
		{
			ColumnPropertyDescriptor cpd = pd as ColumnPropertyDescriptor;
			// Returns defaultValue when the descriptor is not a column descriptor.
			if (cpd == null)
				return defaultValue;
			return GetDisplayWidth(cpd.Column, defaultValue);
		}

		public static void SetDisplayWidth(Data.Common.Column column, int width)
		{
			if (column == null)
				throw new ArgumentNullException("20170802: column");
			var scaleFactor = ((ToolStrip)null).GetAutoScaleFactor();
			// Inverse of GetDisplayWidth: at a scale factor of 1.5, a width of 150 is stored as
			// 100. The cast truncates, so a read after a write can differ by one.
			column.ExtendedProperties["GridDisplayWidth", 0] = (int)( width / scaleFactor.Width);
		}
	}
}
