/*
 * Holds one deserialized Mapbox GL style layer and derives boolean kind flags from its Type and
 * Layout once Json.NET has filled it. ToDisplayType folds those flags into a StyleTypes bit set.
 * The flags are stored, not computed, so code that changes Type or Layout afterwards must call
 * UpdateFlags again.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using BriveVik.Maps.Layout.Styles.StyleSet;
using Newtonsoft.Json;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model
{
	[DebuggerDisplay("Count = {" + nameof(ID) + "}")]
	public class Layer
	{
		public string ID { get; set; }

		[JsonConverter(typeof(EnumJsonConverter))]
		public MapBoxStyleTypes Type { get; set; }

		/// <summary>
		/// Flags combine: a Symbol layer whose layout has a text-font yields Symbol | Text, and a
		/// layer with no flag set yields 0.
		/// </summary>
		public static StyleTypes ToDisplayType(Layer layer)
		{
			StyleTypes r = 0;
			if (layer.IsPolygon) r |= StyleTypes.Polygon;
			if (layer.IsLine) r |= StyleTypes.Line;
			if (layer.IsSymbol) r |= StyleTypes.Symbol;
			if (layer.IsText) r |= StyleTypes.Text;
			if (layer.IsBackground) r |= StyleTypes.Background;
			return r;
		}

		public string Source { get; set; }

		[JsonProperty("source-layer")]
		public string SourceLayer { get; set; }

		public object Filter { get; set; }

		public LayerLayout Layout { get; set; }

		public LayerPaint Paint { get; set; }

		/// <summary>
		/// These defaults stay when the JSON gives no zoom bounds.
		/// </summary>
		public float MinZoom { get; set; } = 1.0f;

		public float MaxZoom { get; set; } = 19.0f;

		public bool IsLine { get; private set; }
		public bool IsPolygon { get; private set; }
		public bool IsSymbol { get; private set; }
		public bool IsBackground { get; private set; }
		public bool IsText { get; private set; }

		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			UpdateFlags();
		}

		public void UpdateFlags()
		{
			IsLine = Type == MapBoxStyleTypes.Line;
			IsPolygon = !IsLine && Type == MapBoxStyleTypes.Fill;
			IsSymbol = !IsPolygon && !IsLine && (Type == MapBoxStyleTypes.Symbol || Type == MapBoxStyleTypes.Circle);
			IsText = Layout?.TextFont != null;
			IsBackground = Type == MapBoxStyleTypes.Background;
		}
	}
}
