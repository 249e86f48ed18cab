/*
 * Represents one area of an area legend as a row, with the area element's name as the label and
 * the element's brush as the sample, drawn in the shape the style asks for. Element looks the key
 * up in the layer on every access, so the label and sample follow the layer's current data. A
 * style set through the layout-hints interface overrides the legend's style for this entry only.
 */
using BriveVik.Common.Collections;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal
{
	/// <summary>
	/// One area of an area legend: the sample is the area's colour, the label its name.
	/// </summary>
	public class AreaLegendDescriptionEntry : ILegendListEntry, IAreaLegendDescriptionEntryExtendedLayoutHints
	{
		private readonly IGeographicStructure m_layer;
		private SampleValueStyle m_sampleValueStyle;

		public AreaLegendDescriptionEntry(IGeographicStructure layer, object key)
		{
			m_layer = layer;
			Key = key;
			ExtendedProperties = new PropertyBag();
		}

		/// <summary>The key of the area in its layer.</summary>
		public object Key { get; private set; }

		/// <summary>The area element (null when the layer no longer has the key).</summary>
		internal ILayerElement Element => m_layer?.Elements[Key];

		public string Label
		{
			get
			{
				var elem = Element;
				// A named element whose key is DBNull falls back to its ToString. When the key no
				// longer resolves to an element, the key's own text is used.
				if (elem is INameProperty named && !(elem.Key is System.DBNull))
					return named.Name;
				return elem?.ToString() ?? Key?.ToString();
			}
		}

		public void DrawSample(DrawSampleArgs e)
		{
			var brush = (Element as IColoredElement)?.Brush ?? Brushes.Transparent;
			// The entry's own style wins over the legend's. With neither style, a plain rectangle
			// is drawn.
			var style = m_sampleValueStyle ?? e.SampleValueStyle;
			var appearance = style?.RectElementAppearance ?? RectElementAppearance.Rect;
			var bounds = e.Bounds;
			switch (appearance)
			{
				case RectElementAppearance.Ellipse:
				case RectElementAppearance.Circle:
					if (appearance == RectElementAppearance.Circle)
						bounds = Square(bounds);
					e.Graphics.FillEllipse(brush, bounds);
					if (e.BorderStyle != null)
						e.Graphics.DrawEllipse(e.BorderStyle, bounds);
					break;
				default:
					if (appearance == RectElementAppearance.Quadrat)
						bounds = Square(bounds);
					e.Graphics.FillRectangle(brush, bounds);
					if (e.BorderStyle != null)
						e.Graphics.DrawRectangle(e.BorderStyle, bounds.X, bounds.Y, bounds.Width, bounds.Height);
					break;
			}
		}

		private static RectangleF Square(RectangleF r)
		{
			float s = System.Math.Min(r.Width, r.Height);
			// Centres the largest square inside r. For a 40 x 20 rectangle at (0,0), s is 20 and
			// the square starts at (10,0).
			return new RectangleF(r.X + (r.Width - s) / 2, r.Y + (r.Height - s) / 2, s, s);
		}

		/// <summary>Colour boxes are square by default.</summary>
		public float GetPreferredSampleWidth(float height)
		{
			return height;
		}

		public PropertyBag ExtendedProperties { get; private set; }

		void IAreaLegendDescriptionEntryExtendedLayoutHints.SetSampleValueStyle(SampleValueStyle svs)
		{
			m_sampleValueStyle = svs;
		}
	}
}
