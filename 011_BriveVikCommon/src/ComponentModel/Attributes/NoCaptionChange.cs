using System;

namespace BriveVik.Common.ComponentModel.Attributes
{
	/// <summary>
	/// Marker-Attribut für Eigenschaften, die nicht ganz wie die anderen behandelt werden sollen
	/// </summary>
	public class NoCaptionChange : Attribute
	{
		public NoCaptionChange()
		{

		}
	}
}
