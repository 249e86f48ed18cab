/*
 * Marks a converter class with a ConvertAllwaysMode, which is Allways when the parameterless
 * constructor is used.
 */
using System;

namespace BriveVik.Common.TypeConverter
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ConvertAllwaysAttribute : Attribute
	{
		public ConvertAllwaysAttribute()
			: this(ConvertAllwaysMode.Allways)
		{

		}

		public ConvertAllwaysAttribute(ConvertAllwaysMode mode)
		{
			ConvertAllways = mode;
		}

		public ConvertAllwaysMode ConvertAllways {get;set;}
	}
}
