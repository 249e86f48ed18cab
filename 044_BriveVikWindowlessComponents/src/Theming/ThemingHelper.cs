/*
 * Applies theme settings to a component and converts theme sizes into the component's world units.
 * DefaultApplyTheme replaces border, shadow and fill from ThemingArgs.Settings and sends numeric
 * widths through GetWorldSize. GetWorldFont runs a font size through the same conversion.
 * GetWorldSize chooses its path by args.Unit: world values pass through, pixel values go through a
 * pixel-to-world transform, and other units go through the layout metric.
 */
using BriveVik.Common.Graphics.Metric;

using BriveVik.WindowlessComponents.Properties;

using System;



using lt = BriveVik.Drawing;
using WF = System.Windows.Forms;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Logging;

namespace BriveVik.WindowlessComponents.Theming {
	public static class ThemingHelper {


		/// <summary>
		/// Only visible border and shadow are touched. A missing setting keeps the current value:
		/// NaN stands for a missing width, and the current color is passed as the default color.
		/// </summary>
		public static void DefaultApplyTheme( WindowlessComponent wc, ThemingArgs args, lt.Drawing2D.Matrix transformPixelToWorld= null ) {

			if (wc.IsBorderVisible) {
				// NaN is the default because any real float could be a valid width.
				float f= args.Settings.GetBorderWidth(float.NaN);
				float borderWidth;
				if (!float.IsNaN(f)) {
					borderWidth= GetWorldSize(f, wc, args, transformPixelToWorld);
				} else {
					// With no theme width, the current border width is kept, or 0 when there is no
					// border.
					borderWidth= wc.Border?.Width ?? 0;
				}

				lt.Color col= args.Settings.GetForeColor( wc.Border?.Color ?? lt.Color.Transparent );
				// A color with alpha 0 removes the border. With no theme color and no border, the
				// default is Transparent, so Border is set to null.
				if ( col.A == 0 ) {
					wc.Border= null;
				} else {
					wc.Border= new lt.Pen( col, borderWidth );
				}

			}

			if (wc.IsShadowVisible) {
				float f=  args.Settings.GetShadowWidth( float.NaN);
				float borderWidth;
				if (!float.IsNaN(f)) {
					borderWidth= GetWorldSize(f, wc, args, transformPixelToWorld);
				} else {
					borderWidth= wc.Shadow?.Width ?? 0;
				}

				lt.Color col= args.Settings.GetShadowColor(wc.Shadow?.Color ?? lt.Color.Transparent);
				// The shadow is removed by a zero width, not by a transparent color as the border
				// is.
				if (borderWidth == 0) {
					wc.Shadow= null;
				} else {
					wc.Shadow= new lt.Pen( col, borderWidth );
				}

			}

			// The fill is replaced only if there is one, it is not the transparent brush, and the
			// theme holds a back color; Color.Empty marks that no back color is set.
			if ( wc.Fill != null && !Object.Equals(wc.Fill, lt.Brushes.Transparent) ) {
				lt.Color col= args.Settings.GetBackColor( lt.Color.Empty );
				if ( col != lt.Color.Empty ) {
					wc.Fill= new lt.SolidBrush( col );
				}
			}

		}

		/// <summary>
		/// Converts theme size f to world units of wc. Pixel units with Output metrics are first
		/// multiplied by the output ratio, which is 1 with no measurement component, and then
		/// transformed. For example, 2 px at ratio 1.5 becomes 3 px before the pixel-to-world
		/// transform. Other units with Layout metrics are multiplied by the layout metric's
		/// world-per-unit.
		/// </summary>
		public static float GetWorldSize( float f, WindowlessComponent wc, ThemingArgs args, lt.Drawing2D.Matrix transformPixelToWorld= null ) {
			if ( args.Unit == lt.GraphicsUnit.World ) {
				return f;
			}

			if (args.Unit == lt.GraphicsUnit.Pixel) {
				if (args.ThemingMetrics == ThemingMetrics.Output) {
					
					float virtPerRealUnit= wc.GetOutputMeasurementComponent()?.VirtualUnitsPerRealUnit ?? 1;
					f*= virtPerRealUnit;
				}
				return (transformPixelToWorld ?? wc.InverseCompositeTransform).TransformSize(f);
			}

			if (transformPixelToWorld == null) {
				TraceHelper.Assert( false, "Sollte nicht vorkommen, da ineffizient", false );
				transformPixelToWorld= wc.InverseCompositeTransform;
			}

			// Maps the graphics unit to a metric unit for the layout metric calls below.
			MetricUnit unit= MetricUnitExtensions.FromGraphicsUnit(args.Unit);

			if ( args.ThemingMetrics == ThemingMetrics.Layout ) {
				return f * wc.LayoutMetric.WorldPerUnit( unit );
			}

			// world per dev

			float virtPerReal= wc.GetOutputMeasurementComponent()?.VirtualUnitsPerRealUnit ?? 1;

			MetricFloat mf= new MetricFloat( f, unit );
			// Scales the metric quantity by the output ratio before the layout metric turns it
			// into world units; for example, 2 mm at ratio 1.5 becomes 3 mm.
			MetricFloat devMetric= virtPerReal * mf;

			float wpd= wc.LayoutMetric.FromMetricFloat( devMetric );
			return wpd;
		}

		/// <summary>
		/// Prefers an explicit DpI on args, then the vertical DPI of the component's WinForms
		/// control, and falls back to 96.
		/// </summary>
		private static float GetDpI(WindowlessComponent wc, ThemingArgs args) {
			if (args.DpI.HasValue) {
				return args.DpI.Value;
			}
			WF.Control c= wc.Control as WF.Control;
			if (c != null) {
				return WF.HighDPIExtensionMethods.GetDpi(c).Height;
			}
			return 96;
		}

		/// <summary>
		/// Returns null for a null font before checking wc, so a null component is accepted when
		/// there is no font.
		/// </summary>
		public static lt.Font GetWorldFont( lt.Font themingFont, ThemingMetrics themingMetrics, WindowlessComponent wc, lt.Drawing2D.Matrix transformPixelToWorld= null ) {

			if (themingFont == null) {
				return null;
			}
			if ( wc == null ) {
				throw new ArgumentNullException( "wc" );
			} 

			if ( transformPixelToWorld == null ) {
				// Filling in the transform here keeps GetWorldSize from reaching its assertion for
				// units other than world and pixel.
				transformPixelToWorld= wc.InverseCompositeTransform;
			}

			ThemingArgs args= new ThemingArgs();
			args.Unit= themingFont.Unit;
			args.ThemingMetrics= themingMetrics;
			float newSize= GetWorldSize( themingFont.Size, wc, args, transformPixelToWorld );
			// The result carries the converted size in World units, so later drawing needs no
			// further scaling.
			lt.Font font= themingFont.GetWithNewSize( newSize, lt.GraphicsUnit.World );
			return font;
		}

	}
}
