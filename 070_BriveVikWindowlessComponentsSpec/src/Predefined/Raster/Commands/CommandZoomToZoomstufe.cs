/*
 * Zooms the root view so that a tile-set raster layer appears at a zoom level the user chooses.
 * With a parent window, OnExecute prompts until it gets an integer, which is range-checked for
 * UserDefinedMercatorRasterLayer; without one, it uses the Zoomstufe already set. ZoomToStufe
 * turns the level into a zoom factor by comparing one tile's span on screen with its pixel size.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Drawing;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands
{
	public class CommandZoomToZoomstufe : Command
	{
		public static string CommandName = "Raster.CommandZoomToZoomstufe";
		private TileSetRasterLayer m_rl = null;

		public CommandZoomToZoomstufe(TileSetRasterLayer rl) : base(CommandName, Raster_Commands_Resources.ZoomToZoomlevel)
		{
			m_rl = rl;
			SupportsMultiselect = true;
		}

		protected override void Dispose(bool disposing)
		{
			// Drops the layer reference so the disposed command no longer holds it.
			m_rl = null;
			base.Dispose(disposing);
		}

		public int Zoomstufe
		{
			get;
			set;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			if(executeArgs.GetParentWindow() != null)
			{
				bool valid = true;
				do
				{
					string question = Resources.CommandZoomToZoomstufe_NummerDerZoomstufe;
					var ugrl = m_rl as UserDefinedMercatorRasterLayer;
					if(ugrl != null)
					{
						question += string.Format(" ({0}...{1})", ugrl.MinZoomlevel, ugrl.MaxZoomlevel);
					}
					// The default answer is the layer's last used zoom level, with -1 passed as
					// the fallback; cancelling returns null and ends the command without zooming.
					string res = InputBoxDialog.Prompt(executeArgs.GetParentWindow(), Text, question, m_rl.GetLastUsedZoomlevel(-1).ToString());
					if(res == null)
					{
						return;
					}
					int zoomstufe;
					valid = int.TryParse(res, out zoomstufe);
					if(valid)
					{
						Zoomstufe = zoomstufe;
						if(ugrl != null)
						{
							valid = (Zoomstufe >= ugrl.MinZoomlevel) && (Zoomstufe <= ugrl.MaxZoomlevel);
						}
					}
					if(!valid)
					{
						MessageBox.Show(executeArgs.GetParentWindow(), Resources.InvalidZoomlevel, Text);
					}
				}
				while(!valid);
			}

			ZoomToStufe(Zoomstufe);
		}

		private double GetPhysicalDpi(IGraphics g)
		{
			ResolutionInformation ri = g.GetResolutionInformation();
			return ri.PhysicalDpiX;
		}

		/// <summary>
		/// Takes the tile system's bounds height divided by 2^z as the width of one tile at level
		/// z, centres it on the viewport pivot, and measures it on screen. Example: a height of
		/// 40075017 at z = 2 gives a span of about 10018754 units.
		/// </summary>
		private void ZoomToStufe(int z)
		{
			var geographicArea = m_rl.FindTypedParent<GeographicArea>();
			if(geographicArea == null)
			{
				// The layer must sit inside a GeographicArea, since the pivot and view projection
				// come from it.
				throw new InvalidOperationException();
			}
			PointF pivotSource = geographicArea.Viewport.Pivot;
			var projection = ProjectionCache.Instance.Get(m_rl.TileSystem.ProjectionSettings, geographicArea.ProjectionSettings);
			// Moves the pivot into the tile system's coordinates so the span is laid out there,
			// then transformed back.
			pivotSource = projection.Retransform(pivotSource);
			float wReq = m_rl.TileSystem.Bounds.Height;
			wReq /= (float)Math.Pow(2, z);
			PointF l = pivotSource;
			l.X -= wReq / 2;
			PointF r = pivotSource;
			r.X += wReq / 2;

			l = projection.Transform(l);
			r = projection.Transform(r);

			double dpiRaster = 0.0;
			using(var g = m_rl.Control.CreateGraphics())
			{
				dpiRaster = g.DpiX;
			}

			// Gives the tile's pixel size in inches at screen DPI, for example 256 / 96 ≈ 2.67. If
			// the span covers 5.33 inches on screen, the factor passed to Zoom is 2.
			double mpkCrs = m_rl.TileSystem.TilePixelSize / dpiRaster;
			var lScr = l.TransformPoint(m_rl.CompositeTransform);
			var rScr = r.TransformPoint(m_rl.CompositeTransform);
			double pxInCrs = lScr.DistanceTo(rScr) / dpiRaster;
			double factor = pxInCrs / mpkCrs;
			var root = m_rl.Root;
			root.Zoom((float)factor);
		}
	}
}
