/*
 * Converters for brushes, pens and colors in the legend export. Brushes and pens are written from
 * their XML serialization as JSON objects; linear gradient brushes also drop their rectangle and
 * matrix and carry a single angle instead, and colors become the string from ToXmlString. A null
 * brush or pen writes nothing.
 */
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// JSON-Serializer für Brush.
	/// </summary>
	public class BrushJsonConverter : JsonWriteOnlyConverter<Brush>
	{
		public override void WriteJson(JsonWriter writer, Brush value, JsonSerializer serializer)
		{
			if (value == null)
			{
				return;
			}

			// Gradient brushes are handled first; every other brush falls through to the generic
			// XML-based form.
			if (WriteLinearGradientBrush(writer, value, serializer))
				return;

			// generisch
			JObject jo = JsonByXmlSerialization.ToJsonObject(value, serializer);
			if (jo != null)
			{
				jo.WriteTo(writer);
			}
		}

		private bool WriteLinearGradientBrush(JsonWriter writer, Brush value, JsonSerializer serializer)
		{
			var lgb = value as LinearGradientBrush;
			if (lgb == null)
			{
				return false;
			}

			JObject jo = JsonByXmlSerialization.ToJsonObject(value, serializer);
			// The removed keys are fixed lowercase names and are not passed through FormatForJson
			// the way the added angle key is.
			jo.Remove("rectangle");
			jo.Remove("matrix");
			// Winkel ueber jede Seite der Bounding-Box (wird aus dem Rechteck und ggf. der Transformation der Pinsel-Transformations-Matrix berechnet)
			var angle = CommonBrush.GetLinearGradientBrushAngle(lgb);
			var pname = JsonWriterHelper.FormatForJson("angle", serializer);
			jo.Add(new JProperty(pname, angle));
			jo.WriteTo(writer);
			return true;
		}
	}

	/// <summary>
	/// JSON-Serializer für <see cref="Pen"/>.
	/// </summary>
	public class PenJsonConverter : JsonWriteOnlyConverter<Pen>
	{
		public override void WriteJson(JsonWriter writer, Pen value, JsonSerializer serializer)
		{
			if (value == null)
			{
				return;
			}

			// Pens have no special case; a null result from the XML conversion writes nothing.
			JObject jo = JsonByXmlSerialization.ToJsonObject(value, serializer);
			if (jo != null)
			{
				jo.WriteTo(writer);
			}
		}
	}

	/// <summary>
	/// JSON-Serializer für <see cref="Color"/>.
	/// </summary>
	public class ColorJsonConverter : JsonWriteOnlyConverter<Color>
	{
		public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
		{
			string str = value.ToXmlString();
			var v = new JValue(str);
			v.WriteTo(writer);
		}
	}
}
