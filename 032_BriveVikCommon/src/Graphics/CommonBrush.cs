/*
 * Static helpers read, recolour, fade, combine and prepare brushes of several concrete types
 * (solid, hatch, linear and radial gradient, wide hatch, texture, extended texture), choosing a
 * branch by a chain of type tests. The prepare-for-drawing family fits a brush to a target
 * rectangle, a path, a world transform or a device resolution. Each step either returns a new or
 * cloned brush, or changes the brush in place and records undo delegates in a
 * _PrepareForDrawingBrushState. After drawing, a caller of an in-place variant must pass the
 * returned IBrushState to RestoreBrushState, which either disposes a replacement brush or runs the
 * recorded undo delegates newest first.
 */
#region Using directives
using BriveVik.Common.Graphics.BitmapHelper;
using BriveVik.Common.Graphics.Internal;
using BriveVik.Common.Graphics.PathProcessing;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.SpecialBrushes;
using System;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// Wraps one brush so its representative colour can be read as a property; all other members
	/// are static and take the brush as an argument.
	/// </summary>
	public class CommonBrush
	{
		private Brush m_brush;
		public CommonBrush(Brush b)
		{
			this.m_brush = b;
		}

		#region public Color RepresentativeColor
		/// <summary>
		/// Goes through GetRepresentativeColor, so a null brush yields gray and an unrecognised
		/// brush type throws.
		/// </summary>
		public Color RepresentativeColor
		{
			get
			{
				return GetRepresentativeColor(m_brush);
			}
		}
		#endregion


		#region public static bool Equals(Brush br1, Brush br2)
		/// <summary>
		/// Two brushes count as equal exactly when CommonBrushComparer orders them as 0.
		/// </summary>
		public static bool Equals(Brush br1, Brush br2)
		{
			return (CommonBrushComparer.Instance.Compare(br1, br2) == 0);
		}
		#endregion

		#region public static bool Equals(object br1, object br2)
		/// <summary>
		/// Arguments that are not brushes are turned into null by the as casts before they reach
		/// the comparer.
		/// </summary>
		public static bool Equals(object br1, object br2)
		{
			return (Equals(br1 as Brush, br2 as Brush));
		}
		#endregion


		#region Representative color

		#region public static Color GetRepresentativeColor(Brush b)
		/// <summary>
		/// Gives the single colour that stands for a brush: its fill, hatch foreground, first
		/// gradient colour or radial centre colour; a TextureBrush always reports red, and any type
		/// not listed throws.
		/// </summary>
		public static Color GetRepresentativeColor(Brush b)
		{
			if (b == null) return Color.Gray;
			else if (b is SolidBrush)
			{
				return (b as SolidBrush).Color;
			}
			else if (b is HatchBrush)
			{
				return (b as HatchBrush).ForegroundColor;
			}
			else if (b is LinearGradientBrush)
			{
				return (b as LinearGradientBrush).LinearColors[0];
			}
			else if (b is TextureBrush)
			{
				return Color.Red;
			}
			else if (b is WideHatchBrush)
			{
				return (b as WideHatchBrush).ForegroundColor;
			}
			else if (b is RadialGradientBrush)
			{
				return (b as RadialGradientBrush).CenterColor;
			}
			else if (b is TextureBrushEx)
			{
				TextureBrushEx tbe = b as TextureBrushEx;
				// The colour of an extended texture is computed from its image only once and then
				// stored on the brush, so this getter can change the brush's state.
				if (!tbe.IsRepresentativeColorValid)
				{
					tbe.RepresentativeColor = (tbe.Image as IBitmap).CalcRepresentativeColor();
				}
				return tbe.RepresentativeColor;	
			}
			else throw new Exception("Not implemented Brush-Type");
		}

		/// <summary>
		/// Gibt das Ergebnis der Zuweisung der Farbe cNew an die Brush vom Typ von cOld wieder.
		/// preserveAlpha besagt, ob der Alpha-Wert von cOld auf cNew übertragen werden soll.
		/// </summary>
		private static Color GetResultColor(Color cOld, Color cNew, bool preserveAlpha)
		{
			// Example: cOld with alpha 128 and cNew opaque red (255,255,0,0) give (128,255,0,0)
			// when preserveAlpha is set; otherwise cNew comes back unchanged.
			if (preserveAlpha)
			{
				return Color.FromArgb(cOld.A, cNew);
			}
			return cNew;
		}
		#endregion

		#region public static Brush ReplaceColor(Brush b, Color c, bool preserveAlpha)
		/// <summary>
		/// Replaces the colour that GetRepresentativeColor reports and builds a new brush around
		/// it; a null brush becomes a solid brush of c. A linear gradient is rebuilt from its
		/// rectangle, the new first colour, the old last colour and the angle read back by
		/// GetLinearGradientBrushAngle, so the rebuilt brush carries only these settings.
		/// </summary>
		public static Brush ReplaceColor(Brush b, Color c, bool preserveAlpha)
		{
			if (b == null)
			{
				return new SolidBrush(c);
			}
			else if (b is SolidBrush)
			{
				SolidBrush sb = (SolidBrush)b;
				b = new SolidBrush(GetResultColor(sb.Color, c, preserveAlpha));
				return b;
			}
			else if (b is HatchBrush)
			{
				HatchBrush hb = (HatchBrush)b;
				var cr = GetResultColor(hb.ForegroundColor, c, preserveAlpha);
				b = new HatchBrush(hb.HatchStyle, cr, hb.BackgroundColor);
				return b;
			}
			else if (b is LinearGradientBrush)
			{
				LinearGradientBrush lgb = (LinearGradientBrush)b;
				var c0 = GetResultColor(lgb.LinearColors[0], c, preserveAlpha);
				return new LinearGradientBrush(lgb.Rectangle, c0, lgb.LinearColors[lgb.LinearColors.Length - 1], GetLinearGradientBrushAngle(lgb));
			}
			else if (b is WideHatchBrush)
			{
				WideHatchBrush whb = (WideHatchBrush)b;
				var cr = GetResultColor(whb.ForegroundColor, c, preserveAlpha);
				return new WideHatchBrush(cr, whb.BackgroundColor, whb.HatchWidth, whb.Style);
			}
			else if (b is RadialGradientBrush)
			{
				RadialGradientBrush rgb=(RadialGradientBrush)b;
				// Only the first entry of the radial colour array is replaced before the new brush
				// is built from that array.
				var cols=rgb.Colors;
				var new_col=GetResultColor(cols[0], c, preserveAlpha);
				cols[0]=new_col;
				return new RadialGradientBrush(rgb.Rectangle, cols, rgb.WrapMode, rgb.FlowDirection);		
			}
			else if (b is TextureBrushEx)
			{
				TextureBrushEx tbe=(TextureBrushEx)b;
				if (!tbe.IsRepresentativeColorValid)
				{
					tbe.RepresentativeColor = (tbe.Image as IBitmap).CalcRepresentativeColor();
				}
				// The stored representative colour is the colour that Colorize2 looks for in the
				// image and maps to cNew.
				var cOld = tbe.RepresentativeColor;
				var cNew = GetResultColor(cOld, c, preserveAlpha);
				var img = tbe.Image as IBitmap;
				if (img != null)
				{
					// When the resulting colour equals the old one, or the image is not an
					// IBitmap, control falls through and the original brush is returned.
					if (cOld != cNew)
					{
						// Da GDI kein Colorize kann, implementiere ich das hier.
						var tbeNew = BitmapHelper.BitmapHelper.Colorize2(img, cOld, cNew, ((IHasDrawingFactory)img).DrawingFactory);
						// Was hier für Dateninkonsistenzen entstehen können, naja die Farbumwandlung müssen halt umkehrbar sein.
						return new TextureBrushEx(tbeNew, tbe.WrapMode, tbe.Transform, tbe.Transparency);
					}
				}
			}
			// Plain texture brushes and unrecognised types arrive here and are returned unchanged;
			// no exception is raised, unlike in GetRepresentativeColor.
			return b;
		}

		/// <summary>
		/// Without preserveAlpha, the alpha of c replaces the brush's old alpha.
		/// </summary>
		public static Brush ReplaceColor(Brush b, Color c)
		{
			return ReplaceColor(b, c, false);
		}
		#endregion

		#region public static Color GetSecondaryColor(Brush b)
		/// <summary>
		/// Counterpart of GetRepresentativeColor for the second colour: hatch background, last
		/// gradient colour or radial border colour. A solid brush returns its only colour, and
		/// textures fall back to the representative colour, which is red for a plain TextureBrush.
		/// </summary>
		public static Color GetSecondaryColor(Brush b)
		{
			if (b == null) return Color.Gray;
			else if (b is SolidBrush)
			{
				return (b as SolidBrush).Color;
			}
			else if (b is HatchBrush)
			{
				return (b as HatchBrush).BackgroundColor;
			}
			else if (b is LinearGradientBrush)
			{
				return (b as LinearGradientBrush).LinearColors[(b as LinearGradientBrush).LinearColors.Length - 1];
			}
			else if (b is WideHatchBrush)
			{
				return (b as WideHatchBrush).BackgroundColor;
			}
			else if (b is RadialGradientBrush)
			{
				return (b as RadialGradientBrush).BorderColor;
			}
			else if (b is TextureBrush || b is TextureBrushEx)
			{
				return GetRepresentativeColor(b);
			}
			else throw new Exception("Not implemented Brush-Type");
		}
		#endregion

		#region public static Brush ReplaceSecondaryColor(Brush b, Color c, bool preserveAlpha)
		/// <summary>
		/// Mirrors ReplaceColor for the colour that GetSecondaryColor reports. A solid brush has no
		/// second colour and is returned as the same instance, while null again becomes a solid
		/// brush of c.
		/// </summary>
		public static Brush ReplaceSecondaryColor(Brush b, Color c, bool preserveAlpha)
		{
			if (b == null)
			{
				return new SolidBrush(c);
			}
			else if (b is SolidBrush)
			{
				return b;
			}
			else if (b is HatchBrush)
			{
				HatchBrush hb = (HatchBrush)b;
				var cr = GetResultColor(hb.BackgroundColor, c, preserveAlpha);
				b = new HatchBrush(hb.HatchStyle, hb.ForegroundColor, cr);
				return b;
			}
			else if (b is LinearGradientBrush)
			{
				LinearGradientBrush lgb = (LinearGradientBrush)b;
				var cc = GetResultColor(lgb.LinearColors[lgb.LinearColors.Length - 1], c, preserveAlpha);
				return new LinearGradientBrush(lgb.Rectangle, lgb.LinearColors[0], cc, GetLinearGradientBrushAngle(lgb));
			}
			else if (b is WideHatchBrush)
			{
				WideHatchBrush whb = (WideHatchBrush)b.Clone();
				var cc = GetResultColor(whb.BackgroundColor, c, preserveAlpha);
				// A wide hatch is cloned and the copy is changed and returned, so the caller's
				// brush keeps its colours.
				whb.BackgroundColor = cc;
				return whb;
			}
			else if (b is RadialGradientBrush)
			{
				RadialGradientBrush rgb = (RadialGradientBrush)b;
				var cols = rgb.Colors;
				// The last entry of the colour array is the one that GetSecondaryColor reads as
				// BorderColor for this brush type.
				var new_col = GetResultColor(cols[cols.Length-1], c, preserveAlpha);
				cols[cols.Length-1] = new_col;
				return new RadialGradientBrush(rgb.Rectangle, cols, rgb.WrapMode, rgb.FlowDirection);
			}
            else TraceHelper.Assert(false, "Dieser Brushtyp ist nicht implementiert", false);
	
            // Texture and unrecognised types are reported through TraceHelper.Assert; if that call
            // returns, the input brush comes back unchanged.
            return b;
		}

		public static Brush ReplaceSecondaryColor(Brush b, Color c)
		{
			return ReplaceSecondaryColor(b, c, false);
		}
		#endregion

		#region public static Brush GetBrushWithTransparency(Brush b, int nAlpha)
		/// <summary>
		/// Sets the alpha of every colour of the brush to nAlpha rather than scaling it. Example:
		/// nAlpha 64 turns (255,10,20,30) into (64,10,20,30), and a half-transparent colour ends at
		/// 64 as well. A null brush becomes black with that alpha.
		/// </summary>
		public static Brush GetBrushWithTransparency(Brush b, int nAlpha)
		{
			if (b == null)
			{
				return new SolidBrush(Color.FromArgb(nAlpha, Color.Black));
			}
			else if (b is SolidBrush)
			{
				Color cFore = (b as SolidBrush).Color;
				b = new SolidBrush(Color.FromArgb(nAlpha, cFore));
				return b;
			}
			else if (b is HatchBrush)
			{
				HatchBrush hb = (HatchBrush)b;
				Color cFore = (b as HatchBrush).ForegroundColor;
				Color cBack = (b as HatchBrush).BackgroundColor;
				b = new HatchBrush(hb.HatchStyle, Color.FromArgb(nAlpha, cFore), Color.FromArgb(nAlpha, cBack));
				return b;
			}
			else if (b is LinearGradientBrush)
			{
				// The linear gradient and the wide hatch are cloned first, so the caller's brush
				// keeps its colours.
				LinearGradientBrush LinearBrush =(LinearGradientBrush)b.Clone();
				for (int i = 0; i < LinearBrush.LinearColors.Length; i++)
				{
					LinearBrush.LinearColors[i] = Color.FromArgb(nAlpha, LinearBrush.LinearColors[i]);
				}
				return LinearBrush;
			}
			else if (b is WideHatchBrush)
			{
				WideHatchBrush WBrush = (WideHatchBrush)b.Clone();
				// The foreground colour and every entry of the Colors list are each given the new
				// alpha.
				WBrush.ForegroundColor = Color.FromArgb(nAlpha, WBrush.ForegroundColor);
				for (int i = 0; i < WBrush.Colors.Count; i++)
				{
					WBrush.Colors[i] = Color.FromArgb(nAlpha, WBrush.Colors[i]);
				}
				return WBrush;
			}
			else if (b is RadialGradientBrush)
			{
				RadialGradientBrush rgb = (RadialGradientBrush)b;
				var cols = rgb.Colors;
				for (int i = 0; i < cols.Length; i++)
				{
					cols[i] = Color.FromArgb(nAlpha, cols[i]);
				}
				return new RadialGradientBrush(rgb.Rectangle, cols, rgb.WrapMode, rgb.FlowDirection);
			}
			else TraceHelper.Assert(false, "Dieser Brushtyp ist nicht implementiert", false);

			return b;
		}
		#endregion
		#endregion

		#region Rotation

		#region public static float GetLinearGradientBrushAngle(LinearGradientBrush lgb)
		/// <summary>
		/// Recovers a gradient angle in degrees from the brush transform by mapping the vector
		/// (1,1) through its linear part (elements 0 to 3) and measuring its direction. For the
		/// identity, ax = 1 and ay = 1, so atan2 gives 135, adding 45 gives 180, and 180 - 180
		/// gives 0. For a 90 degree rotation, ax = -1 and ay = 1, so the steps give 45, then 90,
		/// then 90.
		/// </summary>
		public static float GetLinearGradientBrushAngle(LinearGradientBrush lgb)
		{
			Matrix mx = lgb.Transform;
			float ax = mx.Elements[0] + mx.Elements[2];
			float ay = mx.Elements[1] + mx.Elements[3];
			double a = Math.Atan2(ay, -ax);
			a *= 360 / 2 / Math.PI;
			a += 45;
			a = 180 - a;
			// The angle before this step lies in [-45,315); adding 360 and taking the remainder
			// brings it into [0,360).
			a = (a + 360) % 360;
			return (float)a;
		}
		#endregion


		#endregion


		#region public static Brush PrepareForDrawing(Brush b, RectangleF frt)
		/// <summary>
		/// Returns a new brush that fits frt for linear gradients (unless frt has zero width or
		/// height) and for radial gradients; every other brush is returned as the same instance. A
		/// caller can compare the result with the input to see whether a new brush was made.
		/// </summary>
		public static Brush PrepareForDrawingRect(Brush b, RectangleF frt)
		{
			if (b is LinearGradientBrush && frt.Width != 0 && frt.Height != 0)
			{
				LinearGradientBrush lgb = (LinearGradientBrush)b;
				float fAngle = GetLinearGradientBrushAngle(lgb);
				return new LinearGradientBrush(frt, lgb.LinearColors[0], lgb.LinearColors[lgb.LinearColors.Length-1], fAngle);
			}
			else if (b is RadialGradientBrush)
			{
				RadialGradientBrush rgb=(RadialGradientBrush)b;
				return new RadialGradientBrush(frt, rgb.Colors, rgb.WrapMode, rgb.FlowDirection);
			}

			return b;
		}
		#endregion


		#region public static Brush PrepareForDrawingRectInplace(Brush b, RectangleF frt)
		/// <summary>
		/// Wraps the brush in a fresh state so the result can later be undone with
		/// RestoreBrushState.
		/// </summary>
		public static IBrushState PrepareForDrawingRectInplace(Brush b, RectangleF frt)
		{
			_PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);

			return PrepareForDrawingRectInplace(bs, frt);
		}
		#endregion

		#region public static IBrushState PrepareForDrawingRectInplace(IBrushState bs, RectangleF frt)
        /// <summary>
        /// A linear gradient keeps its identity and has its transform rewritten by
        /// PrepareGradientTransform. A radial gradient is replaced in the state by a new brush that
        /// RestoreBrushState will dispose, so callers must draw with the state's Brush and not with
        /// their own reference.
        /// </summary>
        public static IBrushState PrepareForDrawingRectInplace(IBrushState bs, RectangleF frt)
		{

			// Only states created by this class are accepted, and they must still hold a brush.
			_PrepareForDrawingBrushState pbs = bs as _PrepareForDrawingBrushState;
			if (pbs == null) throw new ArgumentException("bs: Hat ungültigen Typ", "bs");

			Brush b = pbs.Brush;
			if (b == null) throw new ArgumentException("bs: Enthält keinen Brush.", "bs");

			if (b is LinearGradientBrush && frt.Width != 0 && frt.Height != 0)
			{
				LinearGradientBrush lgb = (LinearGradientBrush)b;
				pbs.Modified = true;
				// The transform is captured before PrepareGradientTransform runs, so the undo
				// delegate restores the value from before this call.
				var mxCurrent = lgb.Transform;
				PrepareGradientTransform(lgb, frt);
				pbs.UndoActions.Add(
				   (Action)delegate()
				   {
					   lgb.Transform = mxCurrent;
				   });
			}
			else if (b is RadialGradientBrush)
			{
				RadialGradientBrush rgb = (RadialGradientBrush)b;
				pbs.Modified = true;
				pbs.DisposeBrush = true;
				pbs.Brush = new RadialGradientBrush(frt, rgb.Colors, rgb.WrapMode, rgb.FlowDirection);
			}

			return pbs;
		}
		#endregion


		#region public static Brush PrepareForDrawing(Brush b, GraphicsPath gp)
		/// <summary>
		/// Radial gradients get a brush built for the path itself; all other types are fitted to
		/// the path's bounding rectangle.
		/// </summary>
		public static Brush PrepareForDrawingPath(Brush b, IGraphicsPath gp)
		{
			if (b is RadialGradientBrush)
			{
				RadialGradientBrush rgb=(RadialGradientBrush)b;
				return rgb.GetNewBrushForPath(gp);
			}
			return PrepareForDrawingRect(b, gp.GetBounds());
		}
		#endregion


		#region public static Brush PrepareForDrawingPathInplace(Brush b, GraphicsPath gp)
		public static IBrushState PrepareForDrawingPathInplace(Brush b, IGraphicsPath gp)
		{
			_PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);

			return PrepareForDrawingPathInplace(bs, gp);
		}
		#endregion

		#region public static Brush PrepareForDrawingPathInplace(IBrushState bs, GraphicsPath gp)
		/// <summary>
		/// In-place version of PrepareForDrawingPath, working on the same state so that all changes
		/// are undone together.
		/// </summary>
		public static IBrushState PrepareForDrawingPathInplace(IBrushState bs, IGraphicsPath gp)
		{
			_PrepareForDrawingBrushState pbs = bs as _PrepareForDrawingBrushState;
			if (pbs == null) throw new ArgumentException("bs: Hat ungültigen Typ", "bs");

			Brush b = pbs.Brush;
			if (b == null) throw new ArgumentException("bs: Enthält keinen Brush.", "bs");

			if (b is RadialGradientBrush)
			{
				RadialGradientBrush rgb = (RadialGradientBrush)b;
				pbs.Modified = true;
				pbs.DisposeBrush = true;
				pbs.Brush = rgb.GetNewBrushForPath(gp);
				return pbs;
			}
			// For every other type, the rectangle step runs on the state using the path's
			// bounds.
			return PrepareForDrawingRectInplace(bs, gp.GetBounds());
		}
		#endregion


		#region private static Brush PrepareForDrawingG(Brush b, Graphics g)
		/// <summary>
		/// Forwards to the IGraphics overload of PrepareForDrawing.
		/// </summary>
		private static Brush PrepareForDrawingG(Brush b, IGraphics g)
		{
			return PrepareForDrawing(b, g);
		}
		#endregion

		#region public static Brush PrepareForDrawing(Brush b, Graphics g)
		/// <summary>
		/// Applies the world-transform step and then the device-resolution step without changing
		/// the caller's brush. If the first step already produced a clone, that clone is adjusted
		/// in place and the undo state is dropped. Otherwise the device step clones as needed, so
		/// the result is the input brush or a clone carrying both changes.
		/// </summary>
		public static Brush PrepareForDrawing(Brush b, IGraphics g)
		{
			Brush b1 = PrepareForDrawing(b, g.Transform);
			if (b1 != b) PrepareForDrawingOnDeviceInplace(b1, new SizeF(g.DpiX, g.DpiY));
			else b1 = PrepareForDrawingOnDevice(b1, new SizeF(g.DpiX, g.DpiY));

			return b1;
		}
		#endregion

		#region public static Brush PrepareForDrawingInplace(Brush b, Graphics g)
		/// <summary>
		/// Both steps change the brush in place and share one state, so a single RestoreBrushState
		/// undoes the device scaling first and then the transform change.
		/// </summary>
		public static IBrushState PrepareForDrawingInplace(Brush b, IGraphics g)
		{
			IBrushState bs1 = PrepareForDrawingInplace(b, g.Transform);
			bs1 = PrepareForDrawingOnDeviceInplace(bs1, new SizeF(g.DpiX, g.DpiY));

			return bs1;
		}
		#endregion


		#region public static Brush PrepareForDrawing(Brush b, Matrix m)
		/// <summary>
		/// ClonedBrush starts as the input brush, so types that need no change come back as the
		/// same instance.
		/// </summary>
		public static Brush PrepareForDrawing(Brush b, Matrix m)
		{
			_PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);
			_PrepareForDrawingBrushState bs1 = PrepareForDrawingInplace(bs, m, true) as _PrepareForDrawingBrushState;
			if (bs1.ClonedBrush != null)
			{
				return bs1.ClonedBrush;
			}
			return b;
		}
		#endregion

		#region public static Brush PrepareForDrawingInplace(Brush b, Matrix m)
		public static IBrushState PrepareForDrawingInplace(Brush b, Matrix m)
		{
			_PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);
			return PrepareForDrawingInplace(bs, m, false);
		}
		#endregion

		#region public static Brush PrepareForDrawingInplace(IBrushState bs, Matrix m)
		public static IBrushState PrepareForDrawingInplace(IBrushState bs, Matrix m)
		{
			return PrepareForDrawingInplace(bs, m, false);
		}
		#endregion

		#region private static IBrushState PrepareForDrawingInplace(BrushState bs, Matrix m, bool forceClone)
		/// <summary>
		/// Wide hatch, texture and extended texture brushes get a transform equal to the inverse of
		/// m with its offset removed, followed by an offset correction. In the product with m the
		/// rotation, scaling and shear therefore cancel. Any earlier brush transform is replaced,
		/// not combined. With forceClone, a clone is changed and no undo is recorded; without it,
		/// the old transform is saved for RestoreBrushState.
		/// </summary>
		private static IBrushState PrepareForDrawingInplace(IBrushState bs, Matrix m, bool forceClone)
		{
			_PrepareForDrawingBrushState pbs = bs as _PrepareForDrawingBrushState;
			if (pbs == null) throw new ArgumentException("bs: Hat ungültigen Typ", "bs");
			Brush b = pbs.Brush;
			if (b == null) throw new ArgumentException("bs: Enthält keinen Brush.", "bs");

			if (b is WideHatchBrush)
			{
				WideHatchBrush whb = (b as WideHatchBrush);
				if (forceClone)
				{
					whb = (WideHatchBrush)whb.Clone();
					pbs.ClonedBrush = whb;
				}
				else
				{
					pbs.Modified = true;
					var mxCurrent = whb.InnerBrush.Transform;
					pbs.UndoActions.Add(
					   (Action)delegate()
					   {
						   // The inner brush is checked again when the undo runs, because it may
						   // be null by then.
						   if (whb.InnerBrush != null) whb.InnerBrush.Transform = mxCurrent;
					   });
				}

				// Example: m scaling by 2 and moving by (10,20) inverts to scale 0.5 with offset
				// (-5,-10); appending a move of (5,10) leaves the pure scale 0.5.
				Matrix mxWhb = m.Inverted();
				mxWhb.Translate(-mxWhb.OffsetX, -mxWhb.OffsetY, MatrixOrder.Append);
				whb.InnerBrush.Transform = mxWhb;
				TextureBrushHelper.CorrectTextureBrushOffset(whb.InnerBrush, m);
			}
			else if (b is TextureBrush)
			{
				TextureBrush tb = (b as TextureBrush);
				if (forceClone)
				{
					tb = (TextureBrush)tb.Clone();
					pbs.ClonedBrush = tb;
				}
				else
				{
					pbs.Modified = true;
					var mxCurrent = tb.Transform;
					pbs.UndoActions.Add(
					   (Action)delegate()
					   {
						   tb.Transform = mxCurrent;
					   });
				}

				Matrix mxTb = m.Inverted();
				mxTb.Translate(-mxTb.OffsetX, -mxTb.OffsetY, MatrixOrder.Append);
				tb.Transform = mxTb;
				TextureBrushHelper.CorrectTextureBrushOffset(tb, m);
			}
			else if (b is TextureBrushEx)
			{
				TextureBrushEx tb = (b as TextureBrushEx);
				if (forceClone)
				{
					tb = (TextureBrushEx)tb.Clone();
					pbs.ClonedBrush = tb;
				}
				else
				{
					pbs.Modified = true;
					var mxCurrent = tb.Transform;
					pbs.UndoActions.Add(
					   (Action)delegate()
					   {
						   tb.Transform = mxCurrent;
					   });
				}

				Matrix mxTb = m.Inverted();
				mxTb.Translate(-mxTb.OffsetX, -mxTb.OffsetY, MatrixOrder.Append);
				tb.Transform = mxTb;
				// For the extended texture the transform is set on the wrapper, while the offset
				// correction is applied to its InnerBrush.
				TextureBrushHelper.CorrectTextureBrushOffset(tb.InnerBrush, m);
			}


			return pbs;
		}
		#endregion


		#region public static Brush PrepareBrushForDrawingOnDevice(Brush b, SizeF deviceResolution)
		/// <summary>
		/// Cloning variant of the device step; the caller's brush is left as it was and the result
		/// is either it or an adjusted clone.
		/// </summary>
		public static Brush PrepareForDrawingOnDevice(Brush b, SizeF deviceResolution)
		{
			_PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);
			_PrepareForDrawingBrushState bs1 = PrepareForDrawingOnDeviceInplace(bs, deviceResolution, true) as _PrepareForDrawingBrushState;
			if (bs1.ClonedBrush != null)
			{
				return bs1.ClonedBrush;
			}
			return b;
		}
		#endregion


		#region public static IBrushState PrepareBrushForDrawingOnDeviceInplace(Brush b, SizeF deviceResolution)
		public static IBrushState PrepareForDrawingOnDeviceInplace(Brush b, SizeF deviceResolution)
		{
			_PrepareForDrawingBrushState bs = new _PrepareForDrawingBrushState(b);
			return PrepareForDrawingOnDeviceInplace(bs, deviceResolution, false);
		}
		#endregion

		#region public static IBrushState PrepareForDrawingOnDeviceInplace(IBrushState bs, SizeF deviceResolution)
		public static IBrushState PrepareForDrawingOnDeviceInplace(IBrushState bs, SizeF deviceResolution)
		{
			return PrepareForDrawingOnDeviceInplace(bs, deviceResolution, false);
		}
		#endregion

		#region private static IBrushState PrepareForDrawingOnDeviceInplace(BrushState b, SizeF deviceResolution, bool forceClone)
		/// <summary>
		/// Scales pattern brushes so a pattern keeps its size on devices of any resolution. Wide
		/// hatches scale by device dpi over 96, so 192 dpi gives a factor of 2. Textures scale by
		/// device dpi over image dpi, so a 300 dpi device and a 96 dpi image give 3.125. Each scale
		/// is appended after the existing brush transform.
		/// </summary>
		private static IBrushState PrepareForDrawingOnDeviceInplace(IBrushState bs, SizeF deviceResolution, bool forceClone)
		{
			_PrepareForDrawingBrushState pbs = bs as _PrepareForDrawingBrushState;
			if (pbs == null) throw new ArgumentException("bs: Hat ungültigen Typ", "bs");
			Brush b = pbs.Brush;
			if (b == null) throw new ArgumentException("bs: Enthält keinen Brush.", "bs");

			if (b is WideHatchBrush)
			{
				float xs = deviceResolution.Width / 96f;
				float ys = deviceResolution.Height / 96f;

				WideHatchBrush whb = (b as WideHatchBrush);
				if (forceClone)
				{
					whb = (WideHatchBrush)whb.Clone();
					pbs.ClonedBrush = whb;
				}
				else
				{
					pbs.Modified = true;
					var mxCurrent = whb.InnerBrush.Transform;
					pbs.UndoActions.Add(
					   (Action)delegate()
					   {
						   if (whb.InnerBrush != null) whb.InnerBrush.Transform = mxCurrent;
					   });
				}

				if (xs != 1f || ys != 1)
				{
					using (Matrix mx = whb.InnerBrush.Transform)
					{
						mx.Scale(xs, ys, MatrixOrder.Append);
						whb.InnerBrush.Transform = mx;
					}
				}
			}
			else if (b is TextureBrush)
			{
				float xs = deviceResolution.Width / (b as TextureBrush).Image.HorizontalResolution;
				float ys = deviceResolution.Height / (b as TextureBrush).Image.VerticalResolution;

				// Ratios within 10% of 1 count as no change: a 100 dpi device with a 96 dpi image
				// gives about 1.042 and is skipped. The check comes before any clone, so nothing
				// is cloned or recorded in that case.
				if (Math.Abs(1 - xs) < 0.1f && Math.Abs(1 - ys) < 0.1f)
				{
					return pbs;
				}

				TextureBrush tb = (b as TextureBrush);
				if (forceClone)
				{
					tb = (TextureBrush)tb.Clone();
					pbs.ClonedBrush = tb;
				}
				else
				{
					pbs.Modified = true;
					var mxCurrent = tb.Transform;
					pbs.UndoActions.Add(
					   (Action)delegate()
					   {
						   tb.Transform = mxCurrent;
					   });
				}

				using (Matrix mx = tb.Transform)
				{
					mx.Scale(xs, ys, MatrixOrder.Append);
					tb.Transform = mx;
				}
			}
			else if (b is TextureBrushEx)
			{
				// An extended texture without an image is reported as an error and left as it is,
				// because the scale factors need its resolution.
				if ((b as TextureBrushEx).Image == null)
				{
					TraceHelper.TraceAndReportError(new Exception("Ungültiger TextureBrushEx: Image=null"), true, true);
					return pbs;
				}

				float xs = deviceResolution.Width / (b as TextureBrushEx).Image.HorizontalResolution;
				float ys = deviceResolution.Height / (b as TextureBrushEx).Image.VerticalResolution;

				if (Math.Abs(1 - xs) < 0.1f && Math.Abs(1 - ys) < 0.1f)
				{
					return pbs;
				}

				TextureBrushEx tb = (b as TextureBrushEx);
				if (forceClone)
				{
					tb = (TextureBrushEx)tb.Clone();
					pbs.ClonedBrush = tb;
				}
				else
				{
					pbs.Modified = true;
					var mxCurrent = tb.Transform;
					pbs.UndoActions.Add(
					   (Action)delegate()
					   {
						   tb.Transform = mxCurrent;
					   });
				}

				using (Matrix mx = tb.Transform.Clone())
				{
					mx.Scale(xs, ys, MatrixOrder.Append);
					tb.Transform = mx;
				}
			}

			return pbs;
		}
		#endregion


		#region public static void RestoreBrushState(IBrushState bs)
		/// <summary>
		/// Undoes an in-place preparation. If a replacement brush was made, it is disposed and the
		/// undo list is not run. Otherwise the undo delegates run newest first: if the transform
		/// step recorded T0 and the device step then recorded T1, T1 is set first and T0 last, so
		/// the brush ends at its original T0.
		/// </summary>
		public static void RestoreBrushState(IBrushState bs)
		{
			_PrepareForDrawingBrushState pbs = bs as _PrepareForDrawingBrushState;
			if (pbs == null)
			{
				throw new ArgumentException("Der State wurde nicht über PrepareForDrawingInplace erhalten.");
			}
			if (pbs.DisposeBrush)
			{
				pbs.Brush.Dispose();
			}
			else
			{
				if (pbs.UndoActions.Count == 0) return;

				foreach (var a in pbs.UndoActions.Reverse<Action>())
				{
					if (a != null) a();
				}
				// Clearing the list makes a second restore of the same state do nothing.
				pbs.UndoActions.Clear();
			}
		}
		#endregion



		#region public static Brush CombineBrush(Brush b1, Brush b2)
		/// <summary>
		/// Integer mean, truncated: D(255, 0) is 127.
		/// </summary>
		private static int D(int a, int b) { return (a + b) / 2; }

		/// <summary>
		/// Combines the two brushes by averaging each channel of their representative colours.
		/// </summary>
		public static Brush CombineBrush(Brush b1, Brush b2)
		{
			return CombineBrush(b1, b2, D);
		}
		#endregion

		#region public static Brush CombineBrush(Brush b1, Brush b2, RGBValueCombine rgbValCombine)
		/// <summary>
		/// Mixes the representative colours channel by channel, alpha included. Example with D:
		/// opaque red (255,255,0,0) and opaque blue (255,0,0,255) give (255,127,0,127). A hatch
		/// paired with a solid keeps the hatch's style and background and takes the mixed colour as
		/// foreground; every other pair becomes a solid brush. Null brushes count as gray, and
		/// unrecognised types throw from GetRepresentativeColor.
		/// </summary>
		public static Brush CombineBrush(Brush b1, Brush b2, RGBValueCombine rgbValCombine)
		{
			Color c1 = GetRepresentativeColor(b1);
			Color c2 = GetRepresentativeColor(b2);
			Color c = Color.FromArgb(
				rgbValCombine(c1.A, c2.A),
				rgbValCombine(c1.R, c2.R),
				rgbValCombine(c1.G, c2.G),
				rgbValCombine(c1.B, c2.B)
				);
			if (b1 is SolidBrush && b2 is SolidBrush)
			{
				return new SolidBrush(c);
			}
			else if (b1 is HatchBrush && b2 is SolidBrush)
			{
				return new HatchBrush(
					((HatchBrush)b1).HatchStyle,
					c,
					((HatchBrush)b1).BackgroundColor);
			}
			else if (b1 is SolidBrush && b2 is HatchBrush)
			{
				return new HatchBrush(
					((HatchBrush)b2).HatchStyle,
					c,
					((HatchBrush)b2).BackgroundColor);
			}
			else
			{
				return new SolidBrush(c);
			}
		}
		#endregion



		#region Helper
		/// <summary>
		/// Rebuilds the gradient transform: it rotates about the rectangle centre by the angle
		/// already in the transform, enlarges about the same centre, and then maps the brush
		/// rectangle onto rt. The order of these steps is needed so that rotation and scaling
		/// happen around the centre before the mapping. A zero scale in the mapping leaves the
		/// brush untouched.
		/// </summary>
		private static void PrepareGradientTransform(LinearGradientBrush lgb, RectangleF rt)
		{
			Matrix mxBounds = lgb.Rectangle.GetTransformation(rt);
			if (mxBounds.M11 == 0 || mxBounds.M22 == 0) return;

			float fAngle=lgb.Transform.GetRotation(MatrixExtensions.RotationResultUnit.Degree);

			// |sin(2θ)| is 0 at 0 and 90 degrees and 1 at 45 degrees, so mp runs from 1.01 up to
			// about 1.4142 × 1.01 ≈ 1.428.
			double angle = Math.Abs(Math.Sin(fAngle*2 / 180 * Math.PI));
			// vorsicht, es kann passieren, dass vor lauter Berechnungsungenauigkeiten o über 255 berechnet wird
			// Die Maximale Verstärkung/Vergößerung/Skalierung beträgt 1.4 bei einer Diagonalen, so jetzt entstanden.
			float mp = 1 + (float)((Math.Sqrt(2) - 1) * angle);
			// und jetzt multiplizieren wir für uable Reserve basteln wir noch 1% dazu:
			mp *= 1.01f;


			lgb.ResetTransform();
			Matrix mxRotate = BriveVik.Common.Graphics.Transformation.Rotation.GetRotationMatrix(lgb.Rectangle.GetCenter(), fAngle);
			Matrix mxScale = BriveVik.Common.Graphics.Transformation.Scaling.GetScaleMatrix(lgb.Rectangle.GetCenter(), mp);

			lgb.MultiplyTransform(mxRotate, MatrixOrder.Append);
			lgb.MultiplyTransform(mxScale, MatrixOrder.Append);
			lgb.MultiplyTransform(mxBounds, MatrixOrder.Append);
		}
		#endregion



		/// <summary>
		/// Each member has an explicit number, so reordering the members does not change their
		/// values.
		/// </summary>
		public enum SerializeBrushType
		{
			Solid = 0,
			Hatch = 1,
			LinearGradient = 2,
			RadialGradient = 3,
			WideHatch = 4,
			Texture = 5,
			TextureEx = 6,
			None = 7,
			Xml = 8
		}


		/// <summary>
		/// Handle returned by the in-place preparation methods. Brush is the brush to draw with,
		/// which can be a replacement for the one passed in.
		/// </summary>
		public interface IBrushState
		{
			Brush Brush
			{
				get;
			}
		}

		/// <summary>
		/// Carries one preparation through its steps: the current brush, a clone for the cloning
		/// variants, whether the brush must be disposed, and the undo delegates.
		/// </summary>
		class _PrepareForDrawingBrushState : IBrushState
		{
			public _PrepareForDrawingBrushState(Brush b)
			{
				this.Brush = b;
				// ClonedBrush starts as the input brush and is only replaced when a cloning step
				// makes a copy.
				this.ClonedBrush = b;
				this.UndoActions = new List<Action>();
			}

			public Brush Brush
			{
				get;
				set;
			}

			/// <summary>
			/// Set to true whenever an in-place step changes or replaces the brush.
			/// </summary>
			public bool Modified
			{
				get;
				set;
			}

			/// <summary>
			/// True only when Brush is a replacement made here, which RestoreBrushState then
			/// disposes instead of running undo delegates.
			/// </summary>
			public bool DisposeBrush
			{
				get;
				set;
			}

			public Brush ClonedBrush
			{
				get;
				set;
			}

			/// <summary>
			/// Delegates that restore earlier transforms, in the order they were recorded.
			/// </summary>
			public List<Action> UndoActions
			{
				get;
				internal set;
			}
		}

        /// <summary>
        /// Receives the matching channel value from each brush, and its result becomes that channel
        /// of the combined colour.
        /// </summary>
        public delegate int RGBValueCombine(int a, int b);

    }
}
