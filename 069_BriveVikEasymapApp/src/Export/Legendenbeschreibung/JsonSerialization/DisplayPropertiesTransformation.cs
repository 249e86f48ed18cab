using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// Regelt z.B., dass die der <see cref="SizeDescription"/>-Eigenschaft die Rückgabeobjekte von z.B. <see cref="SizeDescription.NormalizedSize"/>
	/// in den JSON-Export exportiert werden, aber nicht als "normalizedSize", sondern als "size".
	/// </summary>
	public static class DisplayPropertiesTransformation
	{
		public static void TransformDisplayPropertiesMember(MemberInfo member, JsonProperty property)
		{
			// Only properties of type SizeDescription are renamed; all others pass through
			// unchanged.
			if (property.PropertyType != typeof(SizeDescription))
			{
				return;
			}

			if (member.Name == "Size")
			{
				// Size is hidden and renamed so it does not compete with NormalizedSize, which is
				// exported under "size".
				property.ShouldSerialize = _o => false;
				property.PropertyName = "currentsize";
			}

			if (member.Name == "NormalizedSize")
			{
				property.PropertyName = "size";
			}
		}


	}
}
