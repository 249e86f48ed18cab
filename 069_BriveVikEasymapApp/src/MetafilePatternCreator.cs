using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.SpecialBrushes;

namespace BriveVik.Easymap.App
{
	/// <summary>
	/// Builds a small tile of parallel colored stripes and wraps it in a TextureBrush that repeats
	/// it across an area.
	/// </summary>
	internal class MetafilePatternCreator : IWideHatchBrushGenerator	
	{

		#region IMetafilePatternCreator Member

		/// <summary>
		/// Erzeugt das Pattern aus den übergebenen Farben und Informationen.
		/// </summary>
		/// <param name="c">Farben, die verwendet werden sollen</param>
		/// <param name="dDegree">Gradzahl des Winkels</param>
		/// <param name="HatchWidth">gez. Linienbreite</param>
		/// <param name="fact">Drawingfactory, die verwendet werden soll</param>
		public TextureBrush GeneratePattern(BriveVik.Drawing.Color[] c, double dDegree, float HatchWidth, float fScale,IDrawingFactory fact)
		{
			// With no colors there is nothing to draw, so the result is null instead of a brush.
			if (c.Length < 1)
			{
				return null;
			}

			// Negative multiples of 45, such as -45, also pass this check because the remainder is
			// 0.
			if ((dDegree % 45) != 0)
			{
				throw new ArgumentException("Nur Schraffuren mit den Winkeln 0+n*45° werden unterstützt.");
			}

			float fAlpha = (float)((dDegree* Math.PI) / 180);
			// Only 0°, 90°, 180° and so on count as axis-aligned. At 45° the stripe repeat along
			// an axis grows by √2.
			bool bIs90Deg = (dDegree % 90 == 0);
			int   iColors = c.Length;

			// NULLREGION: Vereinheitlichung der Größenverhältnisse
			// bei Scalefaktoren nicht um 1
			float fWeightX				= HatchWidth*fScale;
			// Worked example at 45° with width 2, scale 1 and 3 colors: fWeightXY = 2.828 and
			// fBrushSize = 8.485.
			float fWeightXY			= bIs90Deg?fWeightX:fWeightX*(float)Math.Sqrt(2);
			float fBrushSize			= iColors*fWeightXY;
			// The tile edge is rounded to whole pixels and is never below 1. Every width is then
			// stretched by f so the stripes fill the tile exactly. In the example, f = 8/8.485 =
			// 0.943, giving a tile of 8 and a stripe of 1.886.
			float fBrushSizeRound	= (float)Math.Max(1,Math.Round(fBrushSize));
			float f						= fBrushSizeRound/fBrushSize;
			fWeightX *= f;
			fWeightXY *= f;
			fBrushSize = fBrushSizeRound;
			

			// Strecken und Auflagepunkte bestimmen
			float fDX_GA = (float)Math.Cos(fAlpha)*fBrushSize*2;	// Strecke horizontal Start -> Ende
			// Each end of the stripe lies twice the tile size from its centre, so the stripe
			// always crosses the whole clipped tile.
			float fDY_GA = (float)Math.Sin(fAlpha)*fBrushSize*2;	// Strecke vertikal Start -> Ende
			// The step vector is perpendicular to the stripe direction. Adding it once per pass
			// moves to the next stripe.
			float fDX_WV = -(float)Math.Sin(fAlpha)*fWeightX;		// Strecke horizontal Nutzbreite
			float fDY_WV = (float)Math.Cos(fAlpha)*fWeightX;		// Strecke vertikal Nutzbreite

			IMetafile mf		 = fact.CreateMetafile();
			IGraphics gfx	 = fact.CreateGraphics(mf);
			// The clip is truncated to whole pixels, but after rounding fBrushSize is already
			// whole.
			IGraphicsExtensions.SetClip(gfx,new Rectangle(0, 0, (int)fBrushSize, (int)fBrushSize));
			
			// Anzahl Durchläufe
			
			int	nLines		 = 2*iColors;

			PointF ptInterpolatedLine;
			// Initiale Verschiebung des Mittelpunktes nach innen (Pinselmitte -> ^Null-Region)
			if (bIs90Deg)
			{
				// Einfache Variante, um Ausrichtung auf Null-/Millimeter-Region zu bewirken
				ptInterpolatedLine = new PointF(fWeightXY/2,fWeightXY/2);
			}
			else
			{
				// For diagonal stripes the start is a corner of the tile.
				ptInterpolatedLine = new PointF(0,0);
			}
			// A negative step direction starts from the opposite edge, so that stepping moves
			// inward across the tile.
			if (fDX_WV < 0)
			{
				ptInterpolatedLine.X += fBrushSize;
			}
			if (fDY_WV < 0)
			{
				ptInterpolatedLine.Y += fBrushSize;
			}

			// Für alle Mittellinienpunkte alle Farben zeichnen
			Pen p = new Pen(BriveVik.Drawing.Color.Black,fWeightX);
			// Each stripe is intersected with this rectangle, which is one pixel larger than the
			// tile.
			RectangleF rectf = new RectangleF(0,0,(int)fBrushSize+1,(int)fBrushSize+1); //Nicht rounden, da sonst bei scale 0.8 das rowHeader garnicht mehr angezeigt wird, der Rand des Brush
									   //wird sonst einfach auf 0 gesetzt, da zu kleine Objekte vom Clientgraphic "vergessen" werden.
			for (int i = 0; i <= nLines; i++)
			{				
				// Punkte aus Mittellinienpunkt berechnen

				PointF pt1            = new PointF(ptInterpolatedLine.X-fDX_GA ,ptInterpolatedLine.Y-fDY_GA);
				PointF pt2			  = new PointF(ptInterpolatedLine.X+fDX_GA ,ptInterpolatedLine.Y+fDY_GA);
				
				
				// The colors repeat in order, so with 3 colors stripe 4 uses the first color
				// again.
				p.Color = c[i%iColors];
			

                PolygonF polyF = new PolygonF(new PointF[] { pt1, pt2 }, fWeightX);
                PolyPolygonF thisPoly = new PolyPolygonF(polyF);
                // The intersection may come back empty when a stripe lies outside the rectangle.
                // Such a stripe is skipped.
                PolyPolygonF i1 = PolyPolygonF.Intersection(thisPoly, rectf);

				SolidBrush brushTmp = new SolidBrush(p.Color);
				if (i1.PolygonCount>0) 
					gfx.FillPolygon(brushTmp, i1.GetPolygon(0).Points);


				// Für den nächsten Durchgang,
				// Mittelpunkt neu bestimmen
				ptInterpolatedLine.X += fDX_WV;
				ptInterpolatedLine.Y += fDY_WV;
				
			}


			// The graphics object is disposed before the metafile is used as a texture.
			gfx.Dispose();

			// The source area is given in unscaled units. Example: a tile of 8 at scale 0.8 gives
			// 10.
			int iImageSize = (int)(fBrushSize/fScale);
			Rectangle sourceRectangle = new Rectangle(0,0,iImageSize,iImageSize);

			// Tile wrapping repeats the stripe block seamlessly because the tile edge is a whole
			// multiple of the stripe width.
			TextureBrush texturebrush =  new TextureBrush(mf,WrapMode.Tile,sourceRectangle);
			return texturebrush;
		}


		#endregion
	}
}
