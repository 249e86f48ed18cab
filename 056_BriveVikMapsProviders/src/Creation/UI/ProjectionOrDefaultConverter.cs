using System;
using System.Globalization;
using System.ComponentModel;
using BriveVik.Projection;
using BriveVik.Common;

namespace BriveVik.Maps.Providers.Creation.UI
{
	/// <summary>
	/// Zur Darstellung von Projektionen mit der Möglichkeit, dass null nicht projizieren bedeutet.
	/// </summary>
	public class ProjectionOrDefaultConverter : ProjectionConverter
	{

		/// <summary>
		/// Stellt Konvertierung bereit.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Null means "do not reproject". Only its display as a string is special; every other
			// conversion goes to the base converter.
			if ((destinationType == typeof(string)) && (value == null))
			{
				return "(nicht umprojizieren)";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}


	}
}
