/*
 * Computes sizes for WinForms controls in two ways: from their docked and anchored children, or as
 * fixed sizes scaled from 96-DPI design values by the autoscale mode found on the control or its
 * ancestors. CalcSizeFromChilds is the shared core. The public extension methods give it a
 * per-child size accessor and say whether the container's own minimum and maximum apply. Font
 * scaling measures a hidden UserControl and keeps a one-entry cache of the last font and its
 * factor in static fields. Fixed sizes are clamped to the control's minimum and to every screen's
 * working area.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Controls.Containers
{
	public static class PreferredSizeCalculations
	{
		/// <summary>
		/// Created lazily by GetFontAutoScaleFactor and then reused, since it is static and shared
		/// by all callers.
		/// </summary>
		static _TestAutoScaleFactor s_ucCheck = null;
		/// <summary>
		/// The subclass exists only to expose the protected AutoScaleFactor of UserControl.
		/// </summary>
		class _TestAutoScaleFactor : UserControl
		{
			public SizeF GetAutoScaleFactor()
			{
				SizeF sf = this.AutoScaleFactor;
				return sf;
			}
		}
		/// <summary>
		/// Asks each child for GetPreferredSize and applies the container's own minimum and maximum
		/// to the total.
		/// </summary>
		public static Size CalcPreferredSizeFromChilds(this Control c, Size proposedSize)
		{
			Size result = CalcSizeFromChilds(c, proposedSize, (ct, psp) => { return ct.GetPreferredSize(psp); }, true);
			return result;
		}


		/// <summary>
		/// A one-entry cache: a clone of the last measured font, with its factor held in
		/// _LastResult. The clone is owned and disposed here.
		/// </summary>
		static Font _LastFont = null;
		static float _LastResult;

		public static float GetFontAutoScaleFactor(Font f)
		{
			// Font.Equals compares by value, so a different Font instance with the same settings
			// hits the cache. On the first call _LastFont is null and the check fails.
			if (f.Equals(_LastFont))
			{
				return _LastResult;
			}
			if (s_ucCheck == null)
			{
				s_ucCheck = new _TestAutoScaleFactor();
				s_ucCheck.AutoScaleMode = AutoScaleMode.Font;
			}
			s_ucCheck.Font = f;
			if (_LastFont != null)
			{
				_LastFont.Dispose();
			}
			// The clone keeps the cache independent of the caller's Font lifetime. The previous
			// clone is disposed just before.
			_LastFont = (Font)f.Clone();
			// The factor averages two ratios. For example, dimensions of 15.6 x 7.2 give 1.2 and
			// 1.2, so the result is 1.2.
			float factor1 = s_ucCheck.CurrentAutoScaleDimensions.Height / 13;
			float factor2 = s_ucCheck.CurrentAutoScaleDimensions.Width / 6;
			s_ucCheck.Font = Control.DefaultFont;//critical to assure argument updates
			_LastResult = (factor1 + factor2) / 2;
			return _LastResult;
		}

		/// <summary>
		/// Padding is removed from the proposal, then docked children are summed, then undocked
		/// children extend the result to their far edges plus margin. Padding is added back at the
		/// end, and the container's limits are applied only when checkMinMax is set.
		/// </summary>
		static Size CalcSizeFromChilds(Control c, Size proposedSize, Func<Control, Size, Size> sizeAccessor, bool checkMinMax)
		{
			Size s = Size.Empty;

			// An empty proposal means unconstrained and is passed on unchanged. Otherwise each
			// axis is floored at 1: a width of 10 with padding 6+6 gives -2, which becomes 1.
			if (!proposedSize.IsEmpty)
			{
				proposedSize.Width -= c.Padding.Horizontal;
				if (proposedSize.Width <= 0)
				{
					proposedSize.Width = 1;
				}
				proposedSize.Height -= c.Padding.Vertical;
				if (proposedSize.Height <= 0)
				{
					proposedSize.Height = 1;
				}
			}

			foreach (Control ct in c.Controls)
			{
				// Children for which IsSetVisible returns false add nothing.
				if (!ct.IsSetVisible()) continue;
				DockStyle ds = ct.Dock;
				if (ds == DockStyle.None) continue;
				Size psp = proposedSize;
				// Left/Right children are asked with width 1, keeping the height limit. Top/Bottom
				// children are asked with height 1.
				if (!psp.IsEmpty)
				{
					switch (ds)
					{
						case DockStyle.Left:
						case DockStyle.Right:
							psp.Width = 1;
							break;
						case DockStyle.Top:
						case DockStyle.Bottom:
							psp.Height = 1;
							break;
					}
					if (psp.Width <= 0)
					{
						psp.Width = 1;
					}
					if (psp.Height <= 0)
					{
						psp.Height = 1;
					}
				}
				Size csz = sizeAccessor(ct, psp);
				// A maximum of zero means no limit, so only a nonzero axis caps the child's size.
				if (ct.MaximumSize.Width != 0)
				{
					csz.Width = Math.Min(csz.Width, ct.MaximumSize.Width);
				}
				if (ct.MaximumSize.Height != 0)
				{
					csz.Height = Math.Min(csz.Height, ct.MaximumSize.Height);
				}
				// Along the stacking axis, the child's current Size is added, not csz. For
				// example, two Top children 30 and 40 high that prefer widths 100 and 120 give 120
				// x 70. A Fill child adds on both axes.
				Size sz = ct.Size;
				TraceHelper.Assert(csz.Width >= 0 && csz.Height >= 0);
				switch (ds)
				{
					case DockStyle.Fill:
						s.Width += csz.Width;
						s.Height += csz.Height;
						break;
					case DockStyle.Top:
					case DockStyle.Bottom:
						s.Width = Math.Max(s.Width, csz.Width);
						s.Height += sz.Height;
						break;
					case DockStyle.Left:
					case DockStyle.Right:
						s.Height = Math.Max(s.Height, csz.Height);
						s.Width += sz.Width;
						break;
				}
			}
			// Undocked children are measured in a second pass from their actual positions, so the
			// docked totals act only as a floor.
			foreach (Control ct in c.Controls)
			{
				if (!ct.IsSetVisible()) continue;
				DockStyle ds = ct.Dock;
				if (ds != DockStyle.None) continue;
				TraceHelper.Assert(s.Width >= 0 && s.Height >= 0);
				// A child anchored both left and right stretches with the parent, so it adds no
				// width.
				if (((ct.Anchor & AnchorStyles.Right) == AnchorStyles.Right) &&
					 ((ct.Anchor & AnchorStyles.Left) == AnchorStyles.Left))
				{
				}
				else
				{
					if ((ct.Anchor & AnchorStyles.Right) == AnchorStyles.Right)
					{
						// For example, a parent 300 wide with a child at Left 200 and right margin
						// 3 needs a width of 103.
						s.Width = Math.Max(s.Width, (ct.Parent.Width - ct.Left) + ct.Margin.Right);
						//right oriented. take parent width as from right edge
					}
					else
					{
						s.Width = Math.Max(s.Width, ct.Right + ct.Margin.Right);
						//left oriented. take own width
					}
				}
				//if we could not break down this 2-Dimensionl sizing process,
				//then always take max bottom as control height
				if ((ct.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
				{
					s.Height = Math.Max(s.Height, (ct.Parent.Height - ct.Top) + ct.Margin.Bottom);
					//bottom oriented. take parent height as from bottom edge
				}
				else
				{
					s.Height = Math.Max(s.Height, ct.Bottom + ct.Margin.Bottom);
					//top oriented. take own height
				}
				TraceHelper.Assert(s.Width >= 0 && s.Height >= 0);
			}
			s.Height += c.Padding.Vertical;
			s.Width += c.Padding.Horizontal;
			// The minimum is applied before the maximum, so a maximum smaller than the minimum
			// wins.
			if (checkMinMax)
			{
				if (!c.MinimumSize.IsEmpty)
				{
					s = SizeOps.Max(s, c.MinimumSize);
				}
				if (c.MaximumSize.Width != 0)
				{
					s.Width = Math.Min(s.Width, c.MaximumSize.Width);
				}
				if (c.MaximumSize.Height != 0)
				{
					s.Height = Math.Min(s.Height, c.MaximumSize.Height);
				}
			}
			return s;
		}

		/// <summary>
		/// Calcuate fixed size based on given design preferred width and indicated autoscale mode properties 
		/// </summary>
		public static Size CalcPreferredSizeFixed(Control c, int preferred96DpiDesignWidth, int preferred96DpiDesignHeight, Size proposedSize)
		{
			Size s = PreferredSizeCalculations.CalcPreferredSizeFixed(c, new Size(preferred96DpiDesignWidth, preferred96DpiDesignHeight), Size.Empty);
			return s;
		}
		/// <summary>
		/// Search for control or parent with indicated Autoscale mode. 
		/// Return None if none of them indicates.
		/// </summary>
		public static AutoScaleMode GetAutoScaleMode(Control c)
		{
			// Walks up the Parent chain. Non-containers and Inherit defer to the parent, and
			// running past the top gives None.
			if (c == null) return AutoScaleMode.None;
			ContainerControl cc = c as ContainerControl;
			if (cc != null)
			{
				if (cc.AutoScaleMode != AutoScaleMode.Inherit)
				{
					return cc.AutoScaleMode;
				}
			}
			AutoScaleMode ams = GetAutoScaleMode(c.Parent);
			return ams;
		}

		/// <summary>
		/// Font mode uses the same font factor on both axes. Dpi mode asks HighDPIExtensionMethods.
		/// Every other mode gives 1 x 1.
		/// </summary>
		public static SizeF GetScaleFactor(this Control c)
		{
			AutoScaleMode ams = GetAutoScaleMode(c);
			SizeF scaleModeScaleFactor = new SizeF(1, 1);
			if (ams == AutoScaleMode.Font)
			{
				float factor = PreferredSizeCalculations.GetFontAutoScaleFactor(c.Font);
				scaleModeScaleFactor = new SizeF(factor, factor);
			}
			else if (ams == AutoScaleMode.Dpi)
			{
				scaleModeScaleFactor = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);
			}
			return scaleModeScaleFactor;
		}

		/// <summary>
		/// Calcuate fixed size based on given design preferred size and indicated autoscale mode properties 
		/// </summary>
		public static Size CalcPreferredSizeFixed(Control c, Size preferred96DpiDesignSize, Size proposedSize)
		{
			SizeF scaleModeScaleFactor = GetScaleFactor(c);
			SizeF cs = new SizeF(preferred96DpiDesignSize.Width * scaleModeScaleFactor.Width,
									 preferred96DpiDesignSize.Height * scaleModeScaleFactor.Height);
			// The proposed size acts as a floor, and then a positive MinimumSize does too.
			SizeF cf = new SizeF(
				Math.Max(proposedSize.Width, cs.Width),
				Math.Max(proposedSize.Height, cs.Height));
			if (c.MinimumSize.Width > 0)
			{
				cf.Width = Math.Max(c.MinimumSize.Width, cf.Width);
			}
			if (c.MinimumSize.Height > 0)
			{
				cf.Height = Math.Max(c.MinimumSize.Height, cf.Height);
			}

			// Each axis ends up capped at the smallest working area among all screens, minus 20.
			// For example, 2000 wide with screens 1920 and 1280 gives 1260.
			foreach (var sc in Screen.AllScreens)
			{
				cf.Width = Math.Min(sc.WorkingArea.Width - 20, cf.Width);
				cf.Height = Math.Min(sc.WorkingArea.Height - 20, cf.Height);
			}
			// Ceiling rounds fractions up. For example, 400 x 1.25 gives 500, and 401 x 1.25 =
			// 501.25 gives 502.
			Size result = Size.Ceiling(cf);
			return result;
		}

		public static Size CalcScrollFreeMinimumSizeFromChilds(this Control c)
		{
			// Uses the control's current Size as the proposal and applies the container's limits.
			Size s = CalcSizeFromChilds(c, c.Size, (ct, psp) => { return ct.GetScrollFreeMinimumSize(); }, true);
			return s;
		}

		public static Size CalcMinimumSizeFromChilds(this Control c)
		{
			// Sums the children's MinimumSize values without applying the container's own limits.
			Size s = CalcSizeFromChilds(c, c.Size, (ct, psp) => { return ct.MinimumSize; }, false);
			return s;
		}

		/// <summary>
		/// Calcuate fixed min size based on given design preferred size and indicated autoscale mode properties 
		/// </summary>
		public static Size CalcMinimumSizeFixed(this Control c, Size preferred96DpiDesignSize)
		{
			SizeF scaleModeScaleFactor = GetScaleFactor(c);

			// Unlike CalcPreferredSizeFixed, this result is not clamped to any minimum or to the
			// screens.
			Size result = Size.Ceiling(new SizeF(preferred96DpiDesignSize.Width * scaleModeScaleFactor.Width,
									 preferred96DpiDesignSize.Height * scaleModeScaleFactor.Height));
			return result;
		}
		public static Size CalcMinimumSizeFixed(this Control c, int minWidth96DpiDesignSize, int minHeight96DpiDesignSize)
		{
			Size result = PreferredSizeCalculations.CalcMinimumSizeFixed(c, new Size(minWidth96DpiDesignSize, minHeight96DpiDesignSize));
			return result;
		}

		/// <summary>
		/// Preferred size of an auto-sized container: the space its children need.
		/// </summary>
		public static Size GetPreferredAutoSize(this Control c)
		{
			// An empty proposal lets children report their unconstrained preferred size.
			return CalcPreferredSizeFromChilds(c, Size.Empty);
		}

		/// <summary>
		/// Tells the parent that the preferred size of c changed, so an auto-sized parent lays out
		/// again.
		/// </summary>
		public static void NotifyPreferredSizeChanged(this Control c)
		{
			// A null control is ignored. Without a parent, the control lays itself out instead.
			if (c == null)
				return;
			Control p = c.Parent;
			if (p != null)
				p.PerformLayout(c, "PreferredSize");
			else
				c.PerformLayout();
		}
	}
}
