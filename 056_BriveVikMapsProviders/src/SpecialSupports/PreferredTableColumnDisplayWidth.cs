using System;
using System.ComponentModel;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Attribute, which can be used by the developer at <see cref="IEditable"/> and <see cref="IViewable"/> derived classes to indicate, which initial width shall be used to display the column.
	/// </summary>
	public class PreferredTableColumnDisplayWidth : Attribute
	{
		private int m_nInitialDisplayWidth = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="PreferredTableColumnDisplayWidth"/> class.
		/// </summary>
		/// <param name="nInitialDisplayWidth">Width of the initial display.</param>
		public PreferredTableColumnDisplayWidth(int nInitialDisplayWidth)
		{
			// This keeps whatever width is given, including 0 or a negative number. A negative
			// value cannot be told apart from the "no preference" result.
			this.m_nInitialDisplayWidth = nInitialDisplayWidth;
		}

		/// <summary>
		/// Gets the preferred width for the column or returns -1
		/// </summary>
		/// <param name="pd">The pd.</param>
		/// <returns>the width or -1</returns>
		public static int GetPreferredTableColumnDisplayWidth(PropertyDescriptor pd)
		{
			// This returns the first matching attribute found. The result is -1 when no attribute
			// is present. A null pd throws.
			foreach (Attribute a in pd.Attributes)
			{
				PreferredTableColumnDisplayWidth attr = a as PreferredTableColumnDisplayWidth;
				if (attr != null)
					return attr.m_nInitialDisplayWidth;
			}
			return -1;
		}
	}
}
