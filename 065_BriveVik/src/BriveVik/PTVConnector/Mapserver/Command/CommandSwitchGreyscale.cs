/*
 * Turns the colours of a raster layer's child layers to greyscale when the command executes.
 * OnExecute walks the direct children of the assigned PTVMapserverRasterLayer and hands each
 * polyline, street or town layer to the matching GreyscaleLayer overload; other children stay as
 * they are. Without an assigned layer, execution does only the base handling.
 */
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;

namespace BriveVik.PTVConnector.mapserver.Command
{
	class CommandSwitchGreyscale : BriveVik.Common.CommandSupport.Command
	{
		private PTVMapserverRasterLayer m_msl;

		public CommandSwitchGreyscale()
		{
			Text = "Graustufen verwenden";
		}

		public CommandSwitchGreyscale(PTVMapserverRasterLayer ml)
			: this()
		{
			this.PTVMapserverRasterLayer = ml;
		}

		public PTVMapserverRasterLayer PTVMapserverRasterLayer
		{
			get { return this.m_msl; }
			set { this.m_msl = value; }
		}


		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			base.OnExecute(executeArgs);

			// Checked after the base handling, so a command without a layer still runs the base
			// OnExecute.
			if (PTVMapserverRasterLayer == null) return;
			foreach (WindowlessComponent wlc in PTVMapserverRasterLayer.Childs)
			{
				MapServerLayer msl = wlc as MapServerLayer;
				if (msl != null)
				{
					// The three checks are independent, so a child that is an instance of more
					// than one of these types is converted by each matching overload.
					special.MapServerPolylineLayer mslPoly = msl as special.MapServerPolylineLayer;
					if (mslPoly != null)
					{
						GreyscaleLayer(mslPoly);
					}
					special.MapServerStreetLayer mslStreet = msl as special.MapServerStreetLayer;
					if (mslStreet != null)
					{
						GreyscaleLayer(mslStreet);
					}
					special.MapServerTownLayer mslTown = msl as special.MapServerTownLayer;
					if (mslTown != null)
					{
						GreyscaleLayer(mslTown);
					}



				}
			}
		}

		private void GreyscaleLayer(special.MapServerPolylineLayer pl)
		{
			// ToArray materializes the lazy sequence into a new array, which is assigned through
			// the setter instead of editing the old array in place.
			pl.LineColors = ToGreyscale(pl.LineColors).ToArray();
			pl.FillColors = ToGreyscale(pl.FillColors).ToArray();
		}

		private void GreyscaleLayer(special.MapServerStreetLayer sl)
		{
			sl.OuterColors = ToGreyscale(sl.OuterColors).ToArray();
			sl.InnerColors = ToGreyscale(sl.InnerColors).ToArray();
		}

		private void GreyscaleLayer(special.MapServerTownLayer tl)
		{
			tl.TextColor = tl.TextColor.ToGreyscale();
			tl.SymbolColor = tl.SymbolColor.ToGreyscale();
		}

		private System.Collections.Generic.IEnumerable<BriveVik.Drawing.Color> ToGreyscale(System.Collections.Generic.IEnumerable<BriveVik.Drawing.Color> cls)
		{
			foreach (var cOne in cls)
			{
				yield return cOne.ToGreyscale();
			}
		}


	}
}
