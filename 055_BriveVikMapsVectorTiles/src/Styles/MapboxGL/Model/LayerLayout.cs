/*
 * Maps the layout block of a style layer, wrapping the raw JSON of each key in a Parse* object
 * built by the converter named on it. The static constructor sets ParseBase's callback for
 * GetValue failures, so the callback is in place from the first use of LayerLayout on.
 */
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON;
using Newtonsoft.Json;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
	public class LayerLayout
	{
		/// <summary>
		/// Holds the hash codes of the Json of failures already reported, so each distinct hash is
		/// reported once for the life of the process. A failure with null Json counts as key 0, so
		/// only the first of those is reported.
		/// </summary>
		private static readonly HashSet<int> JsonReported = new HashSet<int>();

		public string Visibility { get; set; }

		[JsonProperty("text-field"), JsonConverter(typeof(ParsingTextJsonConverter))]
		public ParseText TextField { get; set; }

		[JsonProperty("text-font"), JsonConverter(typeof(ParsingFontsJsonConverter))]
		public ParseFontArray TextFont { get; set; }

		[JsonProperty("text-size"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat TextSize { get; set; }

		[JsonProperty("text-radial-offset"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat TextRadialOffset { get; set; }

		[JsonProperty("text-padding"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat TextPadding { get; set; }

		[JsonProperty("icon-padding"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat IconPadding { get; set; }

		[JsonProperty("text-anchor"), JsonConverter(typeof(ParsingEnumJsonConverter<Anchors>))]
		public ParseEnum<Anchors> TextAnchor { get; set; }

		[JsonProperty("text-variable-anchor"), JsonConverter(typeof(ParsingEnumArrayJsonConverter<Anchors>))]
		public ParseEnumArray<Anchors> TextVariableAnchor { get; set; }

		[JsonProperty("text-offset"), JsonConverter(typeof(ParsingFloatArrayJsonConverter))]
		public ParseFloatArray TextOffset { get; set; }

		[JsonProperty("icon-image"), JsonConverter(typeof(ParsingTextJsonConverter))]
		public ParseText IconImage { get; set; }

		[JsonProperty("icon-text-fit"), JsonConverter(typeof(ParsingEnumJsonConverter<IconTextFit>))]
		public ParseEnum<IconTextFit> IconTextFit { get; set; }

		[JsonProperty("icon-text-fit-padding"), JsonConverter(typeof(ParsingFloatArrayJsonConverter))]
		public ParseFloatArray IconTextFitPadding { get; set; }

		[JsonProperty("icon-size"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat IconSize { get; set; }

		[JsonProperty("symbol-placement"), JsonConverter(typeof(ParsingEnumJsonConverter<Placements>))]
		public ParseEnum<Placements> SymbolPlacement { get; set; }

		[JsonProperty("symbol-spacing"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat SymbolSpacing { get; set; }

		/// <summary>
		/// This default sits beside its property; because it is a static field, changing it affects
		/// every layout.
		/// </summary>
		public static float DefaultSymbolSpacing = 250f;

		[JsonProperty("text-transform"), JsonConverter(typeof(ParsingTextJsonConverter))]
		public ParseText TextTransform { get; set; }

		[JsonProperty("text-max-width"), JsonConverter(typeof(ParsingFloatJsonConverter))]
		public ParseFloat TextMaxWidth { get; set; }

		public static float DefaultTextMaxWidth = 10f;

		static LayerLayout()
		{
			// With debug features on, the callback is left as it is, so GetValue failures follow
			// ParseBase's own handling.
			if (!GlobalConfig.DebugFeatures)
			{
				ParseBase.DoOnExceptionInGetValue = e =>
				{
					// HashSet.Add returns false for a hash that is already present, so a repeated
					// failure skips the report.
					if (JsonReported.Add(e.Json?.GetHashCode() ?? 0))
					{
						TraceHelper.TraceAndReportError(e, true, true);
					}
				};
			}
		}
	}
}
