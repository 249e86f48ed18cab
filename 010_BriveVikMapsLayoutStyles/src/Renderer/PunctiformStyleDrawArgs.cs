/*
 * Carries what is needed to draw one point symbol: the graphics and location, fixed at
 * construction, and settable fill color, output size, outline, service provider and styling
 * context.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.Renderer
{
	#region PunctiformStyleDrawArgs
	public class PunctiformStyleDrawArgs
	{
		public PunctiformStyleDrawArgs(IGraphics graphics, PointF location)
		{
			Graphics = graphics;
			Location = location;
		}

		public IGraphics Graphics
		{
			get;
			private set;
		}

		public PointF Location
		{
			get;
			private set;
		}

		/// <summary>
		/// FillColor and OverrideOutputSize stay null until a caller sets them, and Outline stays
		/// null as well.
		/// </summary>
		public Color? FillColor
		{
			get;
			set;
		}

		public SizeF? OverrideOutputSize
		{
			get;
			set;
		}

		public Pen Outline { get; set; }

		public IServiceProvider ServiceProvider { get; set; }

		/// <summary>
		/// Both alignments are Center unless a caller changes them.
		/// </summary>
		public StringAlignment HorizontalAlignment { get; set; } = StringAlignment.Center;

		public StringAlignment VerticalAlignment { get; set; } = StringAlignment.Center;

		public IStylingContext StylingContext
		{
			get;
			set;
		}
	}
	#endregion
}
