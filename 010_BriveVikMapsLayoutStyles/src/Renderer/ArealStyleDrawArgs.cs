/*
 * Carries what an areal style needs to fill one path: the graphics and path, fixed at
 * construction, and a service provider and styling context that can be set afterwards.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.Renderer
{
	public class ArealStyleDrawArgs
	{
		public ArealStyleDrawArgs(IGraphics graphics, IGraphicsPath path)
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

		public IServiceProvider ServiceProvider { get; set; }

		public IStylingContext StylingContext
		{
			get;
			set;
		}
	}
}
