using System;
using drawing = BriveVik.Drawing;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Brushes
{
	/// <summary>
	/// Erzeugt eine Pinsel-Textur für Draw.BREAKINGLINE- und breite FILL-Lines  
	/// </summary>
	/// <remarks>
	/// USE CASE:		full/wide hatch (empty line style)
	/// </remarks>
	public class DefaultWideHatchBrushGenerator : IWideHatchBrushGenerator,IWideHatchBrushGeneratorEx
	{
		/// <param name="fScale">Gibt an, um wieviel die Farb-Pattern größer erstellt werden soll</param>
		public drawing.TextureBrush GeneratePattern(drawing.Color[] c,double dDegree,float HatchWidth,float fScale,drawing.IDrawingFactory fact)
		{
			if(c.Length<1 || HatchWidth==0)return null;
			if(dDegree%45!=0)
				throw new ArgumentException("Nur Schraffuren mit den Winkeln 0+n*45° werden unterstützt.","dDegree");

			bool bPower2;			

			float fRadDegree;
			fRadDegree	= (float)(dDegree*Math.PI/180.0);
			// Multiples of 90° give axis-aligned stripes. At odd multiples of 45°, a stripe of
			// width w repeats every w*√2 along the tile edge.
			bPower2		= dDegree%90==0;

			//rot, gelb, grün, blau, rot, gelb, grün, blau
			//(1/2*Breite-Linie+Farbe+1/2*Breite-Linie)*Tint

			int iColorTint = c.Length;
			
			float fLineWidth,fDistance,dDeltaLen,dDeltaLenX,dDeltaLenY;
			fLineWidth	= HatchWidth*fScale;
			//bei HORIZONTALEN/VERTIKALEN Linien verringert sich die Breite des Linienabstands
			fDistance	= bPower2?
							fLineWidth:
							fLineWidth*(float)Math.Sqrt(2);

			dDeltaLen	= iColorTint*fDistance;

			float fRealDeltaLen;

			// The tile edge is rounded to whole pixels, at least 1, and the width, spacing and
			// length are rescaled by the same factor so that the stripe period matches the tile
			// and the pattern repeats without seams. At 45° with a width of 1.5, a scale of 1 and
			// 3 colours: 2.121*3 = 6.364, rounded to 6, so the factor is 0.943.
			fRealDeltaLen		= Math.Max(1,(float)Math.Round(dDeltaLen));

			float fScaleDist;
			fScaleDist			= fRealDeltaLen/dDeltaLen;

			//Faktoren ausgleichen
			fLineWidth			*= fScaleDist;
			fDistance			*= fScaleDist;
			dDeltaLen			*= fScaleDist;
			
			// Each segment reaches twice the tile edge on both sides of its start point, so it
			// crosses the whole tile at any allowed angle.
			dDeltaLenX			= (float)Math.Cos(fRadDegree) * dDeltaLen * 2;
			dDeltaLenY			= (float)Math.Sin(fRadDegree) * dDeltaLen * 2;

			float fDistX			= -(float)Math.Sin(fRadDegree) * fLineWidth;
			float fDistY			=  (float)Math.Cos(fRadDegree) * fLineWidth;

			int iTWidth;
			iTWidth				= Math.Max(1,(int)dDeltaLen);
			var oBmp			= fact.CreateBitmap(iTWidth,iTWidth);
			var objGraphics	= fact.CreateGraphics(oBmp);
									
			drawing.PointF ptStart;
			int iCount;
			
			//Anzahl Linien ermitteln:
			iCount=(int)(dDeltaLen/fLineWidth)+1;
			
			if(bPower2)
			{
				ptStart= new drawing.PointF(fDistance/2,fDistance/2);
			}
			else
			{						
				// Diagonal stripes start at a corner and must sweep the full diagonal, so 1.5
				// times as many lines are drawn.
				iCount = (int)(iCount*1.5);
				ptStart= new drawing.PointF(0,0); 
			}

			//Negative Richtungen damit Breite berücksichtigen
			if(fDistX<0)ptStart.X += dDeltaLen; 
			if(fDistY<0)ptStart.Y += dDeltaLen; 			

			var pen	= new drawing.Pen(drawing.Color.Black,fLineWidth);
			for(int i=0;i<=iCount;i++)
			{
				drawing.PointF p1,p2;
				p1				= new drawing.PointF(ptStart .X-dDeltaLenX,ptStart .Y-dDeltaLenY);
				p2				= new drawing.PointF(ptStart .X+dDeltaLenX,ptStart .Y+dDeltaLenY);
				pen.Color		= c[i%iColorTint];

				objGraphics .DrawLine(pen,p1,p2);
	
				ptStart.X+= fDistX;
				ptStart.Y+=  fDistY;
			}
			
			objGraphics.Dispose();
			pen.Dispose();
			var rect = new drawing.Rectangle(0,0,iTWidth,iTWidth);
			var br	= new drawing.TextureBrush(oBmp,drawing.Drawing2D.WrapMode.Tile,rect);
			oBmp.Dispose();
			
			return br;			
		}
		/// <summary>
		/// Erstellt eine Pinsel-Textur mit der aus gegebenen Breiten
		/// </summary>
		/// <param name="c">Array mit Farben der Reihe nach</param>
		/// <param name="dDegree">Winkel der Linien</param>
		/// <param name="hatchWidths">Array mit Strichstärken</param>
		/// <param name="fScale">Gibt um wieviel die Farb-Pattern größer erstellt werden sollen</param>

		public drawing.TextureBrush GeneratePattern(drawing.Color[] c,double dDegree,float[] hatchWidths,float fScale,drawing.IDrawingFactory fact) 
		{
			if(c.Length!=hatchWidths.Length)throw new ArgumentException("Arrays c und hatchWidths müssen dieselbe Größe haben");
			if(c.Length<1)return null;
			if(dDegree%45!=0)throw new ArgumentException("Nur Schraffuren mit den Winkeln 0+n*45° werden unterstützt.");

			//SUMME ALLER STRICHSTÄRKEN
			float pWidthSum = 0;
			for(int i=0; i<hatchWidths.Length; i++) 
				if( hatchWidths[i] >= 0 ) 
					pWidthSum+= hatchWidths[i]; 
				else 
					throw new Exception("hatchWidth-Werte müssen größer 0 sein."); 

			if(pWidthSum==0)return null; 

			//UMRECHNUNG IN Radiant
			float fRadDegree;
			fRadDegree				= (float)(dDegree*Math.PI/180);

			bool bPower2;			
			bPower2					= dDegree%90==0;

			//rot, gelb, grün, blau, rot, gelb, grün, blau
			//(1/2*Breite-Linie+Farbe+1/2*Breite-Linie)*Tint

			int iColorTint			= c.Length;			

			float fLineWidth,fDistance,dDeltaLen,dDeltaLenX,dDeltaLenY;

			fLineWidth				= pWidthSum*fScale;

			//bei HORIZONTALEN/VERTIKALEN Linien verringert sich die Breite des Linienabstands
			float fDiagWidth		= bPower2?
										fLineWidth:
										fLineWidth*(float)Math.Sqrt(2);
			fDistance				= fDiagWidth/iColorTint;
			dDeltaLen				= fDiagWidth;	
			
			float fRealDeltaLen	= (float)Math.Max(1,Math.Round(dDeltaLen));
			
			float fScaleDist;
			fScaleDist				= fRealDeltaLen/dDeltaLen;

			//Faktoren ausgleichen
			fLineWidth				*= fScaleDist;
			fDistance				*= fScaleDist;
			dDeltaLen				*= fScaleDist;
			
			dDeltaLenX				= (float)Math.Cos(fRadDegree) * dDeltaLen * 2;
			dDeltaLenY				= (float)Math.Sin(fRadDegree) * dDeltaLen * 2;	
			
			float fDistX			= -(float)Math.Sin(fRadDegree);
			float fDistY			=  (float)Math.Cos(fRadDegree);

			int iTWidth				= Math.Max(1,(int)dDeltaLen);
	
			drawing.IBitmap oBmp=null;
			
			try
			{
				oBmp 	= fact.CreateBitmap(iTWidth,iTWidth);
			}
			catch(ArgumentException ex)
			{
				// An ArgumentException from bitmap creation is passed on as an
				// OutOfMemoryException.
				throw new OutOfMemoryException("Out of Memory",ex);
			}

			drawing.IGraphics objGraphics	= oBmp.CreateGraphics();

									
			drawing.PointF ptStart;
			int iCount;
			
			//Anzahl Linien ermitteln:
			iCount=3*iColorTint;

			if(bPower2)
			{
				ptStart			= new drawing.PointF(fDistance/2,fDistance/2);
			}
			else
			{						
				iCount			= (int)(iCount*1.5);
				ptStart			= new drawing.PointF(); 
			}

			//Negative Richtungen damit Breite berücksichtigen
			if(fDistX<0)ptStart.X += dDeltaLen; 
			if(fDistY<0)ptStart.Y += dDeltaLen; 			
           		
			//SOLID-COLOR PINSEL
			var pen	= new drawing.Pen(drawing.Color.Black,1); 
			for(int i=0;i<=iCount;i++)
			{
				drawing.PointF p1,p2;
				p1				= new drawing.PointF(ptStart .X-dDeltaLenX,ptStart .Y-dDeltaLenY);
				p2				= new drawing.PointF(ptStart .X+dDeltaLenX,ptStart .Y+dDeltaLenY);
				pen.Width		= hatchWidths[i%iColorTint]*fScaleDist;
				pen.Color		= c[i%iColorTint];
	
				// A zero-width stripe is not drawn but still takes part in the stepping.
				if(pen.Width!=0)
					objGraphics .DrawLine(pen,p1,p2);

				// Stepping by half the current width plus half the next width makes neighbouring
				// stripes touch edge to edge. Widths of 2 and 4 put their centres 3 apart.
				ptStart.X	+= fDistX*hatchWidths[i%iColorTint]*fScaleDist*0.5f;
				ptStart.Y	+= fDistY*hatchWidths[i%iColorTint]*fScaleDist*0.5f;

				ptStart.X	+= fDistX*hatchWidths[(i+1)%iColorTint]*fScaleDist*0.5f;
				ptStart.Y	+= fDistY*hatchWidths[(i+1)%iColorTint]*fScaleDist*0.5f;
			}
			
			objGraphics.Dispose();		

			pen.Dispose();

			//PINSELBREITE NOCH NACH ORIGINAL-WINKEL-BREITE SKALIEREN
			int iBmpWidth;
			drawing.Rectangle rect;
			// With a tile of 10 and a scale of 2, the brush uses only a 5×5 region of the bitmap.
			iBmpWidth	= Math.Max(1,(int)(dDeltaLen/fScale));
			rect		= new drawing.Rectangle(0,0,iBmpWidth,iBmpWidth);

			try
			{
				var br		= new drawing.TextureBrush(oBmp,drawing.Drawing2D.WrapMode.Tile,rect);
				return br;
			}
			finally
			{
				oBmp.Dispose();
			}
		}
	}
}
