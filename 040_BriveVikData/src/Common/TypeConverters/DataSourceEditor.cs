/*
 * A component type editor that, when a shared static descriptor has been assigned, adopts it at
 * construction.
 */
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.UIElements;

namespace BriveVik.Data.Common.TypeConverters
{
	/// <summary>
	/// Editor for IDataSource of example client app.
	/// </summary>
	public class DataSourceEditor : LTComponentTypeEditor
	{
		/// <summary>
		/// Read only in the constructor, so assigning it later leaves already created editors
		/// unchanged.
		/// </summary>
		public static UITypeDescriptor DefaultTableUIDescriptor { get; set; }


		public DataSourceEditor()
			: base()
		{
			if (DefaultTableUIDescriptor != null)
				Descriptor = DefaultTableUIDescriptor;
		}

	}
}
