using System;
using BriveVik.Common.Collections;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Internal
{
	/// <summary>
	/// One legend entry of a map layer: the layer's own legend entry draws the sample with the
	/// layer's current transform and styling context.
	/// </summary>
	public class GeographicLegendDescriptionEntry : ILegendListEntry
	{
		private readonly IGeographicLegendEntry m_entry;
		private readonly Func<Matrix> m_getDrawMatrix;
		private readonly Func<IStylingContext> m_getStylingContext;

		public GeographicLegendDescriptionEntry(IGeographicLegendEntry entry, Func<Matrix> getDrawMatrix, Func<IStylingContext> getStylingContext)
		{
			m_entry = entry ?? throw new ArgumentNullException(nameof(entry));
			m_getDrawMatrix = getDrawMatrix;
			m_getStylingContext = getStylingContext;
			ExtendedProperties = new PropertyBag();
		}

		public IGeographicLegendEntry LegendEntry => m_entry;

		public string Label => m_entry.Text;

		public void DrawSample(DrawSampleArgs e)
		{
			// The symbol is drawn at the size it has on the map: the scale is taken from the
			// layer's transform (1 when no transform is known).
			float scale = 1f;
			var m = m_getDrawMatrix?.Invoke();
			if (m != null)
			{
				float s = m.TransformSize(1f);
				if (s > 0 && !float.IsInfinity(s))
					scale = s;
			}
			// The layer's styling context gives sizes in layer coordinates; they are taken to the
			// legend's coordinates through the device (layer scale over legend scale), so a line
			// is as wide as on the map instead of filling the sample.
			var context = m_getStylingContext?.Invoke();
			float legendScale = e.Graphics.Transform.TransformSize(1f);
			if (context != null && legendScale > 0)
				context = new ScaledOutputStylingContext(context, scale / legendScale);
			var args = new DrawArgs(e.Graphics, context);
			m_entry.Draw(args, e.Bounds, scale);
			if (e.BorderStyle != null)
				e.Graphics.DrawRectangle(e.BorderStyle, e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
		}

		public float GetPreferredSampleWidth(float height)
		{
			return height;
		}

		public PropertyBag ExtendedProperties { get; private set; }
	}
}
