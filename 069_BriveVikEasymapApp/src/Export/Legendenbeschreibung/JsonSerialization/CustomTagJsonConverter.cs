/*
 * Writes custom tag values of four kinds (geometric forms, line styles, fonts without size and
 * colorized images) as small JSON objects tagged with a "type" string from GetCustomTagType.
 * WriteJson tries each specialised writer in turn; the first whose type check passes writes the
 * object and ends the chain. Anything else that implements IXmlSerializable is converted through
 * its XML form, with ServiceProvider passed along, and other values write nothing.
 */
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Common;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Xml.Serialization;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
	/// <summary>
	/// JSON Converter für folgende CustomTags:
	/// - Klassen, die <see cref="TransparentImage"/> implementieren,
	/// - <see cref="EditableLineStyle"/>,
	/// - <see cref="SizelessFont"/>.
	/// - <see cref="RectElementAppearance"/>
	/// </summary>
	public class CustomTagJsonConverter : WriteOnlyJsonConverter
	{
		/// <summary>
		/// Used only on the XML fallback path, where it is handed to JsonByXmlSerialization
		/// unchanged.
		/// </summary>
		public IServiceProvider ServiceProvider { get; set; }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			if (WriteRectElementAppearance(writer, value, serializer))
			{
				return;
			}

			if (WriteLineStyle(writer, value, serializer))
			{
				return;
			}

			if (WriteFontStyle(writer, value, serializer))
			{
				return;
			}

			if (WriteTransparentImage(writer, value, serializer))
			{
				return;
			}

			if (!(value is IXmlSerializable xmlSerializable))
			{
				return;
			}

			// A null result from the XML conversion also writes nothing.
			JObject jObject = JsonByXmlSerialization.ToJsonObject(xmlSerializable, serializer, ServiceProvider);
			if (jObject != null)
			{
				jObject.WriteTo(writer);
			}
		}

		private bool WriteRectElementAppearance(JsonWriter writer, object value, JsonSerializer serializer)
		{
			RectElementAppearance appearance;
			if (value is RectElementAppearance rea)
			{
				appearance = rea;
			}
			else
			{
				return false;
			}

			JObject json = new JObject();
			json.Add(new JProperty("type", GetCustomTagType(typeof(RectElementAppearance))));
			json.Add(new JProperty("geometricFormType", EnumJsonConverter<RectElementAppearance>.ToJValue(appearance, serializer)));
			json.WriteTo(writer);
			return true;
		}

		private bool WriteLineStyle(JsonWriter writer, object value, JsonSerializer serializer)
		{
			EditableLineStyle lineStyle;
			if (value is EditableLineStyle els)
			{
				lineStyle = els;
			}
			else
			{
				return false;
			}

			JObject json = new JObject();
			json.Add(new JProperty("type", GetCustomTagType(typeof(EditableLineStyle))));
			json.Add(new JProperty("style", EnumJsonConverter<Common.Graphics.GeographicCombinedPenStyle>.ToJValue(lineStyle.CombinedPenStyle, serializer)));
			json.WriteTo(writer);
			return true;
		}

		private bool WriteFontStyle(JsonWriter writer, object value, JsonSerializer serializer)
		{
			SizelessFont font;
			if (value is SizelessFont sf)
			{
				font = sf;
			}
			else
			{
				return false;
			}

			JObject json = new JObject();
			json.Add(new JProperty("type", GetCustomTagType(typeof(SizelessFont))));
			// AddFirst puts each property ahead of the existing ones, so the written order is
			// fontStyle, fontName, type.
			json.AddFirst(new JProperty("fontName", new JValue(font.FontName)));
			json.AddFirst(new JProperty("fontStyle", new JValue(JsonWriterHelper.FormatForJson(font.FontStyle.ToString(), serializer))));
			json.WriteTo(writer);
			return true;
		}

		private bool WriteTransparentImage(JsonWriter writer, object value, JsonSerializer serializer)
		{
			TransparentImage image;
			if (value is TransparentImage ti)
			{
				image = ti;
			}
			else
			{
				return false;
			}

			JObject json = new JObject();
			json.Add(new JProperty("type", GetCustomTagType(typeof(TransparentImage))));
			json.Add(new JProperty("filename", new JValue(image.FileName)));
			json.Add(new JProperty("colorizeMode", EnumJsonConverter<ColorizeMode>.ToJValue(image.ColorizeMode, serializer)));
			// The embedded image is optional; when present it is stored as a PNG data URI string,
			// while the file name is written in every case, even when null.
			if (image.GetImage != null)
			{
				json.Add("image", ImageSerialization.GetImagePropertyContent(image.GetImage));
			}

			json.WriteTo(writer);
			return true;
		}

		public override bool CanConvert(Type objectType)
		{
			// Compares types exactly, so a subclass of TransparentImage is not reported as
			// convertible here, even though WriteTransparentImage and GetCustomTagType accept
			// subclasses.
			foreach (Type qt in _handledTypes)
			{
				if (qt == objectType)
				{
					return true;
				}
			}

			return false;
		}

		public static string GetCustomTagType(Type t)
		{
			// The first three kinds match by assignability, so derived types get the same tag;
			// RectElementAppearance must match exactly. An unknown type fails the trace assertion
			// and yields an empty string.
			if (typeof(TransparentImage).IsAssignableFrom(t))
			{
				return "colorizedImage";
			}
			else if (typeof(EditableLineStyle).IsAssignableFrom(t))
			{
				return "lineStyle";
			}
			else if (typeof(SizelessFont).IsAssignableFrom(t))
			{
				return "sizelessFont";
			}
			else if (t == typeof(RectElementAppearance))
			{
				return "geometricForm";
			}
			else
			{
				TraceHelper.Assert(false);
				return String.Empty;
			}
		}

		/// <summary>
		/// Exact types accepted by CanConvert; keep them in step with the branches of
		/// GetCustomTagType and WriteJson.
		/// </summary>
		private static Type[] _handledTypes = new Type[] { typeof(TransparentImage), typeof(EditableLineStyle), typeof(SizelessFont), typeof(RectElementAppearance) };
	}
}
