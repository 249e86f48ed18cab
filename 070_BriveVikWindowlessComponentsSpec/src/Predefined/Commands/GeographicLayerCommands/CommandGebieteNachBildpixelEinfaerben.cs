/*
 * Colours each element of a coloured geographic layer from the image elements lying under it. For
 * each image, every pixel is mapped into the layer's native coordinates, the elements picked at
 * that point collect the pixel colour, and afterwards each element gets either the mean or the
 * most counted of its colours. Elements that received no pixel take the single pixel under their
 * representative point. Images are handled one after another, so a later image overwrites brushes
 * set by an earlier one where both cover an element.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Undo;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Skia;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
	public class CommandGebieteNachBildpixelEinfaerben : Command
	{
		/// <summary>
		/// True averages the collected colours; false takes the counter's MaxCountValue over them.
		/// </summary>
		public bool AntiAliasing { get; set; } = true;

		public CommandGebieteNachBildpixelEinfaerben( GeographicLayer gl ) : base( "Nach Bildpixeln einfärben" )
		{
			Layer = gl;
		}
		public GeographicLayer Layer { get; set; }
		/// <summary>
		/// When null, execution searches the control's root for image elements instead.
		/// </summary>
		public IEnumerable<ImageElement> Bilder { get; set; }
		private IEnumerable<ImageElement> FindBilder()
		{
			var result = Layer.Control.Root.FindByType<ImageElement>( false );
			return result;
		}

		#region Overrides
		protected override void OnUpdate( CommandUpdateArgs updateArgs )
		{
			base.OnUpdate( updateArgs );

			// Offered only when debug features are on and Shift is held at update time.
			if( !BriveVik.Common.GlobalConfig.DebugFeatures )
			{
				Visible = false;
				return;
			}
			if( ( Keys.Shift & System.Windows.Forms.Control.ModifierKeys ) != Keys.Shift )
			{
				Visible = false;
				return;
			}

			var lsrc = Layer?.LogicalLayer as IColoredLayer;
			Visible = lsrc != null;
			if( lsrc == null )
				return;
			// Enabled when either the given images or a search finds at least one image.
			Enabled = Bilder?.FirstOrDefault() != null || FindBilder()?.FirstOrDefault() != null;
		}
		protected override void OnExecute( CommandExecuteArgs executeArgs )
		{
			if( Layer == null )
				return;
			var bilder = Bilder;
			if( bilder == null )
				bilder = FindBilder();
			if( bilder == null )
				return;
			if( bilder.FirstOrDefault() == null )
				return;

			foreach( ImageElement bild in bilder )
			{
				var img = bild.Img as IBitmap;
				if( img == null )
					continue;

				// One colour list per element, indexed by the element's Index, so every Index has
				// to lie below Elements.Count; lists start empty for each image.
				var farbsammler = new List<Color>[Layer.LogicalLayer.Elements.Count];
				PointF world_origin = bild.Location.Origin;
				Matrix bild_zu_zielnativ = bild.CompositeTransform;
				// Composes the image's transform with the layer's inverse, giving one matrix from
				// image placement into the layer's native space.
				bild_zu_zielnativ.Multiply( Layer.InverseCompositeTransform, MatrixOrder.Append );

				//Farbwerte des Bildes in Layerelemente schreiben
				for( int bild_p1 = 0; bild_p1 < img.Width; ++bild_p1 )
				{
					for( int bild_p2 = 0; bild_p2 < img.Height; ++bild_p2 )
					{
						Point bild_point = new Point( bild_p1, bild_p2 );
						// Scales the pixel index to the image's placed size; e.g. a 200-pixel-wide
						// image placed 50 units wide puts pixel 100 at 25 units from the origin.
						VectorF relativer_vector_zu_ori = new VectorF( bild_p1 * bild.Location.Width / img.Width, bild_p2 * bild.Location.Height / img.Height );
						Color bild_farbe = img.GetPixel( bild_p1, bild_p2 );

						PointF world_p = world_origin + relativer_vector_zu_ori;
						PointF zielnativ_p = bild_zu_zielnativ.TransformPoint( world_p );
						// A pixel can fall into several picked elements, and each of them receives
						// the colour.
						foreach( ILayerElement le in Layer.LogicalLayer.Pick( new PickArgs( zielnativ_p, StylingContextHelper.GetStylingContext( Layer ) ) ) )
						{
							if( farbsammler[le.Index] == null )
							{
								farbsammler[le.Index] = new List<Color>();
							}
							farbsammler[le.Index].Add( bild_farbe );
						}

					}
				}
				var zielnativ_world = bild_zu_zielnativ.Inverted();

				foreach( ILayerElement le in Layer.LogicalLayer.Elements )
				{
					var ce = le as IColoredElementMutual;
					if( ce != null )
					{
						Color bildfarbe = Color.Transparent;
						if( farbsammler[le.Index] != null && farbsammler[le.Index].Count > 0 )
						{
							var farben = farbsammler[le.Index];
							if( AntiAliasing )
							{
								long r_summe = 0;
								long g_summe = 0;
								long b_summe = 0;
								foreach( var farbe in farben )
								{
									r_summe += farbe.R;
									g_summe += farbe.G;
									b_summe += farbe.B;
								}
								// Integer division truncates each channel; e.g. reds 10 and 25
								// average to 17.
								r_summe /= farben.Count;
								g_summe /= farben.Count;
								b_summe /= farben.Count;

								bildfarbe = Color.FromArgb( (int)r_summe, (int)g_summe, (int)b_summe );
							}
							else
							{
								var cs = new Common.Collections.ObjectCounter<Color>();
								cs.AddRange( farben );
								bildfarbe = cs.MaxCountValue;
							}
						}
						else //darin liegt ein kleineres Element, welches nicht im Bild erfasst wird
				{
							//raufrechnen
							PointF zielnativ_p = zielnativ_world.TransformPoint( le.RepresentativePoint );
							// Floor takes the pixel that contains the element's point. The bounds
							// check below keeps GetPixel inside the image.
							PointF bild_pf = new PointF( ( zielnativ_p.X - world_origin.X ) / bild.Location.Width * img.Width, ( zielnativ_p.Y - world_origin.Y ) / bild.Location.Height * img.Height );
							// E.g. with origin 0, placed width 50 and 200 pixels, a point at x
							// 12.6 gives 50.4 and pixel column 50.
							Point bild_p = new Point( (int)Math.Floor( bild_pf.X ), (int)Math.Floor( bild_pf.Y ) );
							if( bild_p.X >= 0 && bild_p.Y >= 0 && bild_p.X < img.Width && bild_p.Y < img.Height )
							{
								bildfarbe = img.GetPixel( bild_p.X, bild_p.Y );
							}

						}
						// Transparent marks an element for which no colour was found, and such
						// elements keep their current brush; a pixel equal to Color.Transparent is
						// skipped the same way.
						if( bildfarbe != Color.Transparent )
						{
							ce.SetBrush( new SolidBrush( bildfarbe ) );
						}
					}
				}
			}
		}
		
		#endregion Overrides
	}
}
