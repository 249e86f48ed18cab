/*
 * Writes a .NET type as a short lowercase name for the legend description: double, string, int and
 * DateTime get fixed names, with DateTime written as "date", and every other type gets its
 * lowercased simple name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// Schreibt Typennamen in der von der Legendenbeschreibung vorgesehenen Form zurück.
	/// </summary>
	public class DataTypeJsonConverter : JsonWriteOnlyConverter<Type>
	{
		public override void WriteJson(JsonWriter writer, Type value, JsonSerializer serializer)
		{
			JToken token = JToken.FromObject(value);
			if (token is JValue jValue)
			{
				if (value == typeof(double))
				{
					jValue.Value = "double";
				}
				else if (value == typeof(string))
				{
					jValue.Value = "string";
				}
				else if (value == typeof(int))
				{
					jValue.Value = "int";
				}
				else if (value == typeof(DateTime))
				{
					jValue.Value = "date";
				}
				else
				{
					// For example, typeof(bool) gives "boolean" and typeof(long) gives "int64".
					jValue.Value = value.Name?.ToLower();
				}
			}

			token.WriteTo(writer);
		}


	}
}
