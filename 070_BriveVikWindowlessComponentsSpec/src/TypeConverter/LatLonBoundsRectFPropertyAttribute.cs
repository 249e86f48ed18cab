using System;

namespace BriveVik.WindowlessComponents.Special.TypeConverter
{
	/// <summary>
	/// Names the property of the edited object that holds the lat/lon bounds the projection
	/// choice of a property is judged against.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class LatLonBoundsRectFPropertyAttribute : Attribute
	{
		public LatLonBoundsRectFPropertyAttribute(string propertyName)
		{
			PropertyName = propertyName;
		}

		public string PropertyName { get; private set; }
	}
}
