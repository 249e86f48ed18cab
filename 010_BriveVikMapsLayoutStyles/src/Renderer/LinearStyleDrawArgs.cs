/*
 * Carries what a linear style needs to stroke one path: the graphics and path, fixed at
 * construction, and a service provider and styling context set afterwards.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.Renderer
{
	public class LinearStyleDrawArgs
	{
		public LinearStyleDrawArgs(IGraphics graphics, IGraphicsPath path)
		{
			Graphics = graphics;
			Path = path;
		}

		public IGraphics Graphics
		{
			get;
			private set;
		}

		public IGraphicsPath Path
		{
			get;
			private set;
		}

		/// <summary>
		/// Both overrides are nullable; null means no override has been set.
		/// </summary>
		public float? OverrideWidth
		{
			get;
			set;
		}

		public Color? OverrideColor
		{
			get;
			set;
		}

		public IServiceProvider ServiceProvider { get; set; }

		public IStylingContext StylingContext
		{
			get;
			set;
		}
	}
}
