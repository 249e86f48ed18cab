/*
 * Inserts map scale bars: Create asks the user to pick a reference map through a selector dialog,
 * and skips the dialog when exactly one map is available and already selected. It stores that
 * choice in a field, and Finish later reads it to attach the new scale to its map, so Create must
 * run before Finish. Finish then derives the unit and a rounded range from the map's visible
 * width. InitWithAppDefaults supplies the fonts and the look of the bar.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System;
using System.Drawing;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	/// <summary>
	/// A factory for <see cref="EMScale">km-scales</see>
	/// </summary>
	public class ScaleFactory : EMHeaderedGridFactory<Controls.WindowlessComponents.EMScale, ControlUI.WindowlessComponents.ScaleControlUI>
	{
		/// <summary>
		/// Map chosen in Create and handed to the scale in Finish; it stays set between calls, so a
		/// later Finish reuses the last choice.
		/// </summary>
		GeographicArea m_preselectedMaster;
		public override void Finish(object[] createdObjects)
		{
			base.Finish (createdObjects);
			ControlUI.WindowlessComponents.ScaleControlUI csUi = (ControlUI.WindowlessComponents.ScaleControlUI) m_ControlUI;
			

			BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale sc = (BriveVik.WindowlessComponents.Special.Predefined.Decoration.Scale) csUi.WindowlessComponent;
			sc.Master = m_preselectedMaster;
			InitMapDependentProperties (sc, sc.Master);

			// size must be set after creation because of parent-dependent inheritance
			sc.ScaleBarHeight = sc.FontHeader.Size / 2;
		}
		private static void InitMapDependentProperties (Scale scale, GeographicArea ga)
		{
			// Finish passes sc.Master, which is null when no map was chosen, so the range setup is
			// skipped in that case.
			if (scale == null || ga == null)
				return;
			try
			{
				double widthInMeters = ga.Viewport.Width / ga.CoordinatesPerMeter;
				// The bar aims at about a third of the visible width before rounding.
				double desiredRangeInMeters = widthInMeters / 3;

				if (Common.Graphics.Metric.MetricUnitSizeFloatConverterExtensions.ToMetricUnit (AppDisplaySizeSettings.GetCurrent (null).LargeRangeGeographicUnit) == Common.Graphics.Metric.MetricUnit.MILE)
					scale.ScaleUnit = (desiredRangeInMeters < 1600) ? ScaleUnit.Yard : ScaleUnit.Mile;
				else
					scale.ScaleUnit = (desiredRangeInMeters < 1000) ? ScaleUnit.Meter : ScaleUnit.Kilometer;

				int sectors = scale.SectorCount;
				// d is one scale unit expressed in meters, so scaleRange below counts scale units.
				double d = Common.TypeConverter.SizeFloatConverter.ChangeUnit (1, scale.ScaleUnit.ToMetricUnit (), Common.Graphics.Metric.MetricUnit.METER);
				double scaleRange = desiredRangeInMeters / d;

				// Rounds in log space to a power of ten. For example, 10000 m shown in kilometers
				// gives 10, so the range is 10; 3000 gives 1000, but 4000 gives 10000, since log10
				// 4000 ≈ 3.6 rounds up.
				scaleRange = Math.Pow (10d, Math.Round (Math.Log10 (scaleRange)));

				scale.DisplayRange = (float) scaleRange;
				// With 4 sectors and a range of 10, each sector spans 2.5 units.
				scale.SectorRange = scale.DisplayRange / sectors;
			}
			catch (Exception ex)
			{
				// The error is reported rather than rethrown, so Finish still goes on to set the
				// bar height.
				TraceHelper.TraceAndReportError (ex, true, true);
			}
		}

        public override object Create (WindowlessComponentFactory factory)
		{
			using (SelectTreeItem sti = CreateElementSelectorDialog (typeof (GeographicArea), Factories_WindowlessComponents_Resources.Bezugskarte, Factories_WindowlessComponents_Resources.BezugskarteDescription, Factories_WindowlessComponents_Resources.InsertKmSkala))
			{
			int cnt = sti.ItemsAvailable();
			if (cnt == 0)
			{
				MessageBox.Show (Document.Form, Factories_WindowlessComponents_Resources.ErrorInsertKmSkala, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
			// A single available map that is already selected is taken without showing the dialog.
			bool autoResult = cnt == 1 && sti.SelectedObject != null;
			if (autoResult || sti.ShowDialog (Document.Form) == DialogResult.OK)
			{
				// A selection that is not a map ends creation, and Create returns null.
				if (sti.SelectedObject is GeographicArea)
				{
					m_preselectedMaster = (GeographicArea) sti.SelectedObject;
					return base.Create (factory);
				}
			}
			return null;
			}
		}
		/// <summary>
		/// Initializes the specified windowless component with gui respectively application default values.
		/// </summary>
		/// <param name="wc">The windowless component to be initialized.</param>
		protected override void InitWithAppDefaults (WindowlessComponent wc)
		{
			base.InitWithAppDefaults (wc);

			Scale scale = wc as Scale;
			if (scale == null)
				return;
			// The texts take the settings' legend fonts, converted from points into the scale's
			// coordinates, as the legends' defaults do (LegendFactoryExtensions.InitWithAppDefaults).
			scale.Font = LayoutMetricHelper.GetPointFontInCoords (GlobalSettings.Current.DefaultLegendFont, scale);
			scale.FontHeader = LayoutMetricHelper.GetPointFontInCoords (GlobalSettings.Current.DefaultLegendHeaderFont, scale);
			// These display defaults are applied after the base defaults, so they override any
			// matching base values.
			scale.Design = ScalebarDesigns.Profile;
			scale.ScaleLabellingOptions = ScaleLabellingOptions.OnSegments;
			scale.SegmentLabellingOptions = ScaleBarSegmentLabelsOptions.RightBottom;
			scale.ShowSegmentLabelUnit = true;
		}

		protected override IImage InternalGetIcon (Common.Graphics.IconProviderArgs args)
		{
			return Scale.GetStaticIcon (args);
		}
	}
}
