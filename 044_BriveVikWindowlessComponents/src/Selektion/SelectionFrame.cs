/*
 * Draws selection frames and lines with shared static pens: hatched, thin and dotted rectangles,
 * and hatched lines. For hatched lines the hatch direction is chosen from the line's on-screen
 * angle. Hatched drawing turns a width in device pixels into world units through the inverse
 * transform. It sets that width on the shared pen for the call and restores it in finally, so the
 * static pens change while a draw call runs. MouseModePen is built lazily from registry settings
 * and cached.
 */
using System;



using lt= BriveVik.Drawing;
using ltd2d= BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Design;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common;
using System.Windows.Forms;
using WF= System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Selektion {
	/**  Statische Klasse, um Selektionsrahmen zu zeichnen.
	* üblicherweise: HatchSelectionPen und HatchSelectionAlternatePen 
	* mit HatchSelectionPenWidth zeichnen. 
	* Dabei bezieht sich das auf einen Zustand des Displays, in dem Shrink = 1.0 gilt.
	*/
	public class SelectionFrame {

		/// <summary>
		/// The width the hatched pens start with; the hatched draw methods override it per call
		/// with their nSize argument.
		/// </summary>
		public static int HatchSelectionPenDefaultPixelWidth= 3;
		public static Brush HatchSelectionBrush = new ltd2d.HatchBrush( ltd2d.HatchStyle.DarkUpwardDiagonal, Color.Black, Color.White );
		public static Pen HatchSelectionPen = new Pen( HatchSelectionBrush, HatchSelectionPenDefaultPixelWidth );
		public static Brush HatchSelectionAlternateBrush = new ltd2d.HatchBrush( ltd2d.HatchStyle.DarkDownwardDiagonal, Color.Black, Color.White );
		
		public static Pen HatchSelectionAlternatePen = new Pen( HatchSelectionAlternateBrush, HatchSelectionPenDefaultPixelWidth );
		public static Pen ThinSelectionPen =new Pen( SystemBrushes.AppWorkspace );
		public static Pen DottedSelectionPen = new Pen( SystemBrushes.AppWorkspace , 0f);

		public static Brush LightSelectionFillBrush= new TextureBrush( new WFBitmap(WindowlessComponent_Resources.DefaultSelectionStylePattern) );

		/// <summary>
		/// Runs after the field initializers above, so the pens already exist when their alignment
		/// and dash style are set here.
		/// </summary>
		static SelectionFrame() {
			HatchSelectionPen.Alignment= PenAlignment.Outset;
			HatchSelectionAlternatePen.Alignment= PenAlignment.Outset;
			DottedSelectionPen.DashStyle= lt.Drawing2D.DashStyle.Dot;
		}

		public static void DrawHatchSelectionFrame( IGraphics g, RectangleF rect, int nSize ) {
		
			// Normalized first, so clipping and drawing work on the same rectangle whatever corner
			// order the caller used.
			rect= rect.GetNormalized();

			SizeF sBorder= new SizeF( nSize, nSize );
			// Turns a pixel size into world units. For example, under a transform that scales by
			// 2, nSize 3 becomes a pen width of 1.5, which renders 3 pixels wide.
			sBorder= sBorder.TransformSize( g.Transform.Inverted() );

			// The pen is shared by all callers, so its width is saved here and restored in finally
			// even if drawing throws.
			float oldPenWidth= HatchSelectionPen.Width;
			try {
				// Only the Width component is used, so under a non-uniform transform the converted
				// Height is ignored.
				if ( sBorder.Width != HatchSelectionPen.Width ) {
					HatchSelectionPen.Width= sBorder.Width;
				}

				// With no transform set, the rectangle is clipped to a fixed box from -1000 to
				// 19000 on each axis before drawing.
				if(g.Transform.IsIdentity) {
					rect = RectangleF.Intersect( rect, new RectangleF( -1000, -1000, 20000, 20000 ) );
				}
				g.DrawRectangle(HatchSelectionPen, rect.X, rect.Y, rect.Width, rect.Height);

			} finally {
				HatchSelectionPen.Width= oldPenWidth;
			}
		}

		public static void DrawThinSelectionFrame( IGraphics g, RectangleF rect ) {
			rect= rect.GetNormalized();

			// Same clipping as for the hatched frame, and again only when no transform is set.
			if ( g.Transform.IsIdentity ) {
				rect= RectangleF.Intersect( rect, new RectangleF( -1000, -1000, 20000, 20000 ) );
			}
			g.DrawRectangle( ThinSelectionPen, rect.X, rect.Y, rect.Width, rect.Height );

		}

		public static void DrawDotedSelectionFrame( IGraphics g, RectangleF rect ) {
			rect= rect.GetNormalized();

			if ( g.Transform.IsIdentity ) {
				rect= RectangleF.Intersect( rect, new RectangleF( -1000, -1000, 20000, 20000 ) );
			}
			g.DrawRectangle( DottedSelectionPen, rect.X, rect.Y, rect.Width, rect.Height );

		}

		/// <summary>
		/// Angle bounds in radians, cut to four decimals: 4π/6 is about 120°, 5π/6 about 150°, -π/6
		/// about -30° and -π/3 about -60°.
		/// </summary>
		private const double VierSechstelPi= 2.0943;
		private const double FuenfSechstelPi = 2.6179;
		private const double MinusEinSechstelPi = -0.5235;
		private const double MinusZweiSechstelPi = -1.0471;

		/// <summary>
		/// Transforms both points to device space first, so rotation and mirroring affect the
		/// angle. A zero-length segment gets the normal pen. Atan2 yields -π..π, and angles inside
		/// (120°, 150°) or (-60°, -30°) get the alternate pen. For example, (0,0) to (-1,1) gives
		/// 135° and takes the alternate pen.
		/// </summary>
		public static Pen GetNiceHatchSelectionPen( IGraphics g, PointF start, PointF end ) {
			Matrix transform= g.Transform;
			PointF s= transform.TransformPoint(start);
			PointF e= transform.TransformPoint(end);
			if (s == e) {
				return HatchSelectionPen;
			}
			double ang= Math.Atan2( e.Y - s.Y,e.X - s.X );
			if ( ang > VierSechstelPi && ang < FuenfSechstelPi
				|| ang > MinusZweiSechstelPi && ang < MinusEinSechstelPi ) {
				return HatchSelectionAlternatePen;
			} else {
				return HatchSelectionPen;
			}
		}

		/// <summary>
		/// Uses the same pixel-to-world width conversion as the frame method, but on whichever pen
		/// GetNiceHatchSelectionPen picked; that shared pen's width is restored afterwards.
		/// </summary>
		public static void DrawHatchSelectionLine( IGraphics g, PointF start, PointF end, int nSize ) {
			SizeF sBorder= new SizeF( nSize, nSize );
			sBorder= sBorder.TransformSize( g.Transform.Inverted() );

			Pen pen= GetNiceHatchSelectionPen(g, start, end);
			float oldPenWidth= pen.Width;
			try {
				if ( sBorder.Width != pen.Width ) {
					pen.Width= sBorder.Width;
				}
				g.DrawLine(pen, start, end);
			} finally {
				pen.Width= oldPenWidth;
			}
		}

		private static Pen _mouseModePen;

		/// <summary>
		/// Built on first access and cached in _mouseModePen; later calls return the cached pen
		/// unchanged.
		/// </summary>
		public static Pen MouseModePen {
			get {
				if ( _mouseModePen != null ) {
					return _mouseModePen;
				}
				try {
					System.Drawing.SizeF sizeF= WF.HighDPIExtensionMethods.GetAutoScaleFactor( (ToolStrip)null );
					// Scales the default pixel width by the screen scale factor; for example, 3
					// pixels at factor 1.5 gives 4.5.
					float defaultPixelPenWidth= HatchSelectionPenDefaultPixelWidth * sizeF.Width; // muss man machen, damit je nach Skalierung der Rahmen 1 Pixel warm beibt
					Pen pen= new Pen( Color.Red, defaultPixelPenWidth );
					pen.SetLineCap( LineCap.Round, LineCap.Round, DashCap.Round );
					pen.MiterLimit= 2;
					pen.LineJoin= LineJoin.Round;
					// The red color and computed width set above are replaced by registry values
					// under Settings, with the given fallback values.
					pen.Color= ColorTranslator.FromHtml( Registry.Default.ReadValue( "Settings", "DefaultReversiblePenColor", "#AA101010" ) );
					pen.Width= Registry.Default.ReadValue( "Settings", "DefaultReversiblePenWidth", defaultPixelPenWidth );
					_mouseModePen= pen;
				} catch ( Exception ) {
					if ( DesignTimeExtensions.IsInDesignMode() ) {
						_mouseModePen= new Pen( Color.Yellow, 1 );
					} else {
						throw;
					}
				}
				return _mouseModePen;
			}
		}
	}
}
