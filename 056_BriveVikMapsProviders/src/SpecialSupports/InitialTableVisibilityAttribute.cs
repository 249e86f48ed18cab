using System;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Properties;

namespace BriveVik.Maps.Providers.SpecialSupports
{
	/// <summary>
	/// Attribute, which can be used by the developer at <see cref="IEditable"/> and <see cref="IViewable"/> derived classes to indicate whether the column shall initial be displayed in the table view or whether the column shall be hidden.
	/// </summary>
	public class InitialTableVisibilityAttribute : Attribute
	{
		private bool m_bVisible;

		/// <summary>
		/// Initializes a new instance of the <see cref="InitialTableVisibilityAttribute"/> class.
		/// </summary>
		/// <param name="bVisible">
		/// If true the column shall initially be displayed in the table view
		/// </param>
		public InitialTableVisibilityAttribute(bool bVisible)
		{
			this.m_bVisible = bVisible;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InitialTableVisibilityAttribute"/> class.
		/// </summary>
		/// <param name="f">
		/// The value indicating visibility in conjunction with the current user setting
		/// </param>
		public InitialTableVisibilityAttribute(InitialTableVisibilityFlags f)
		{
			// Values outside the four cases leave m_bVisible at its default of false.
			switch (f)
			{
				case InitialTableVisibilityFlags.True:
					m_bVisible = true;
					break;
				case InitialTableVisibilityFlags.False:
					m_bVisible = false;
					break;
				case InitialTableVisibilityFlags.TrueIfExtendedEditing:
					// The extended-editing setting is read once, when the attribute is
					// constructed. Later changes to the setting do not affect an attribute
					// instance that already exists.
					m_bVisible = AssemblyGlobalProperties.AllowExtendedEditing();
					break;
				case InitialTableVisibilityFlags.FalseIfExtendedEditing:
					m_bVisible = !AssemblyGlobalProperties.AllowExtendedEditing();
					break;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the column shall initially be displayed in the table view
		/// </summary>
		/// <value>
		/// <c>true</c> if [initial visible in table]; otherwise, <c>false</c>.
		/// </value>
		public bool InitialVisibleInTable
		{
			get
			{
				return this.m_bVisible;
			}
		}

		/// <summary>
		/// Report if the <paramref name="pd"/> shall initially be displayed  in table
		/// </summary>
		/// <param name="pd">The pd.</param>
		/// <returns>
		/// true or false
		/// </returns>
		public static bool IsInitialVisibleInTable(PropertyDescriptor pd)
		{
			// Any attribute marked invisible hides the column. A property with no such attribute
			// counts as visible, so visibility is opt-out.
			foreach (Attribute a in pd.Attributes)
			{
				InitialTableVisibilityAttribute attr = a as InitialTableVisibilityAttribute;
				if (attr != null)
				{
					if (attr.InitialVisibleInTable == false)
						return false;
				}
			}
			return true;
		}
	}
}
