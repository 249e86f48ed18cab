/*
 * Maps the paint block of a style layer: colors, opacities, widths, blur and dash arrays for
 * background, fill, line, extrusion and text. Each property's converter first lets Json.NET's
 * ExpandoObjectConverter read the token into plain data: an ExpandoObject for an object, a list
 * for an array, or the primitive value. It then wraps that data in the matching Parse* type. The
 * wrapping converters override reading only.
 */
using BriveVik.Common.Graphics;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using Newtonsoft.Json;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
	public class LayerPaint
	{
		[JsonProperty("background-color"), JsonConverter(typeof(ParsingColorJsonConverter))]
		public ParseColor BackgroundColor { get; set; }

		[JsonProperty("background-opacity"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat BackgroundOpacity { get; set; }

		[JsonProperty("fill-color"), JsonConverter(typeof(ParsingColorJsonConverter))]
		public ParseColor FillColor { get; set; }

		[JsonProperty("fill-outline-color"), JsonConverter(typeof(ParsingColorJsonConverter))]
		public ParseColor FillOutlineColor { get; set; }

		[JsonProperty("fill-opacity"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat FillOpacity { get; set; }

		[JsonProperty("line-color"), JsonConverter(typeof(ParsingColorJsonConverter))]
		public ParseColor LineColor { get; set; }

		[JsonProperty("line-opacity"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat LineOpacity { get; set; }

		[JsonProperty("line-width"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat LineWidth { get; set; }

		[JsonProperty("line-blur"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat LineBlur { get; set; }

		/// <summary>
		/// The JSON key is line-dasharray, and the whole array is handed to ParseFloatArray as raw
		/// data.
		/// </summary>
		[JsonProperty("line-dasharray"), JsonConverter(typeof(ParsingFloatArrayJsonConverter))]
		public ParseFloatArray LineDash { get; set; }

		[JsonProperty("text-color"), JsonConverter(typeof(ParsingColorJsonConverter))]
		public ParseColor TextColor { get; set; }

		[JsonProperty("fill-extrusion-color"), JsonConverter(typeof(ParsingColorJsonConverter))]
		public ParseColor FillExtrusionColor { get; set; }

		[JsonProperty("fill-extrusion-opacity"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat FillExtrusionOpacity { get; set; }

		[JsonProperty("text-halo-blur"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat TextHaloBlur { get; set; }

		[JsonProperty("text-halo-width"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat TextHaloWidth { get; set; }

		[JsonProperty("text-halo-color"), JsonConverter(typeof(ParsingColorJsonConverter))]
		public ParseColor TextHaloColor { get; set; }
	}

	/// <summary>
	/// The converter is attached by attribute, so Json.NET uses it without asking CanConvert, whose
	/// base version accepts only ExpandoObject.
	/// </summary>
	internal class ParsingColorJsonConverter : Newtonsoft.Json.Converters.ExpandoObjectConverter
	{
		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			var r = base.ReadJson(reader, objectType, existingValue, serializer);
			// The data arrives in whatever shape the JSON had; this converter makes no check of
			// that shape.
			return new ParseColor(r);
		}
	}

	internal class ParsingFloatArrayJsonConverter : Newtonsoft.Json.Converters.ExpandoObjectConverter
	{
		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			var r = base.ReadJson(reader, objectType, existingValue, serializer);
			return new ParseFloatArray(r);
		}
	}

	/// <summary>
	/// The converter is generic over the enum, so one class serves Anchors, IconTextFit, Placements
	/// or any other enum. The struct, Enum constraint rejects non-enum type arguments at compile
	/// time.
	/// </summary>
	internal class ParsingEnumJsonConverter<T> : Newtonsoft.Json.Converters.ExpandoObjectConverter
		where T : struct, System.Enum
	{
		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			var r = base.ReadJson(reader, objectType, existingValue, serializer);
			return new ParseEnum<T>(r);
		}
	}

	/// <summary>
	/// This follows the same reading path as the single-enum converter and is used for keys such as
	/// text-variable-anchor that list several values.
	/// </summary>
	internal class ParsingEnumArrayJsonConverter<T> : Newtonsoft.Json.Converters.ExpandoObjectConverter
		where T : struct, System.Enum
	{
		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			var r = base.ReadJson(reader, objectType, existingValue, serializer);
			return new ParseEnumArray<T>(r);
		}
	}
}
