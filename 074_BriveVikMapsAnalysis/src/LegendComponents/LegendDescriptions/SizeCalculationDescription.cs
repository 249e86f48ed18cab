/*
 * Turns analysis values into symbol sizes. SizeCalculationDescription computes C + F·x^E with x
 * clamped to Min, then ToSizeDescription converts that raw number into virtual and output sizes
 * using a SizingContext. SizingContextHelper builds that context from a component's unit,
 * transform, vertical DPI, virtual-units ratio and optional pen scaling. ToWorldSize maps an
 * output size back into the legend's layout metric.
 */
using System;
using System.Diagnostics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.Common.TypeConverter;
using System.ComponentModel;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	[DebuggerDisplay("Output={Output}, Virtual={Virtual}, Type{GetType()}")]
	public class SizeDescription
	{
		[TypeConverter(typeof(MetricFloatConverterCm))]
		public MetricFloat? Virtual { get; set; }
		[TypeConverter(typeof(MetricFloatConverterCm))]
		public MetricFloat Output { get; set; }
	}

	static class SizeDescriptionHelper
	{
		/// <summary>
		/// Throws ArgumentNullException for a null context. Layout-length units take the first
		/// branch; World and Pixel take the second, which leaves Virtual unset.
		/// </summary>
		public static SizeDescription ToSizeDescription(
			this double d, SizingContext ctx, SizeDescriptionOptions sizeDescriptionOptions)
		{
			if (ctx == null) throw new ArgumentNullException(nameof(ctx));

			var sd = new SizeDescription();


			// In layout units, Virtual keeps the context's unit, and Output is the value divided
			// by VirtualUnitsPerRealUnit, in mm. For example, 1 cm with factor 1 and ratio 2 gives
			// Virtual 1 cm and Output 5 mm.
			if (ctx.MetricUnitEx != MetricUnitEx.World && ctx.MetricUnitEx != MetricUnitEx.Pixel)
			{// cm
				d = d  * ctx.ScaleAdaptionFactor;
				// The value is round-tripped through device pixels: inches, then pixels at the
				// output DPI, then real units, scaled there, and converted back to the original
				// unit.
				if (ctx.MelraniaCompatiblePenScaling) // Backwards compatibility
				{
					var tmp1 = MetricUnitExtensions.ChangeUnit((float) d, ctx.MetricUnitEx.ToMetricUnit(), MetricUnit.Inch);
					var tmp2 = ctx.CurrentOutputDpI * tmp1;
					var tmp3 = (float)(tmp2 / ctx.VirtualUnitsPerRealUnit);
					tmp3 = BriveVik.Maps.Layout.Styles.Scaling.MelraniaCompatiblePenScaling.Scale(
						1, ctx.CurrentOutputDpI, (float) tmp3);
					tmp3 = (float)(tmp3 * ctx.VirtualUnitsPerRealUnit);
					tmp1 = tmp3 / ctx.CurrentOutputDpI;

					d = MetricUnitExtensions.ChangeUnit(tmp1, MetricUnit.Inch,  ctx.MetricUnitEx.ToMetricUnit());
				}

				sd.Virtual = new MetricFloat((float)d, ctx.MetricUnitEx.ToMetricUnit());

				var d2 = d / ctx.VirtualUnitsPerRealUnit;
				sd.Output = new MetricFloat(
					MetricUnitExtensions.ChangeUnit((float) d2, ctx.MetricUnitEx.ToMetricUnit(), MetricUnit.mm),
					MetricUnit.mm);
			}
			else
			{
				// World values first become pixels via PixelPerWorldUnit, while pixel values pass
				// unchanged. For example, 96 pixels at 96 DPI gives 1 inch, which is 25.4 mm.
				var fActualWidthMm = d;
				if (ctx.MetricUnitEx == MetricUnitEx.World)
				{
					fActualWidthMm = d * ctx.PixelPerWorldUnit;
				}

				if (ctx.MelraniaCompatiblePenScaling) // Backwards compatibility
				{
					fActualWidthMm = BriveVik.Maps.Layout.Styles.Scaling.MelraniaCompatiblePenScaling.Scale((float)ctx.PixelPerWorldUnit,
						ctx.CurrentOutputDpI, (float)fActualWidthMm);
				}


				// Despite the name fActualWidthMm, this is a pixel count turned into inches via the
				// output DPI.
				var fActualWidthInch = (float) (fActualWidthMm / ctx.CurrentOutputDpI);
				sd.Output = new MetricFloat(
					MetricUnitExtensions.ChangeUnit(fActualWidthInch, MetricUnit.Inch, MetricUnit.mm),
					MetricUnit.mm);
			}

			// Normalizing divides out ScaleAdaptionFactor and multiplies Output by
			// VirtualUnitsPerRealUnit. In the layout-unit branch this undoes both the earlier
			// factor and the ratio division.
			if (sizeDescriptionOptions == SizeDescriptionOptions.NormalizedSize)
			{
				sd.Virtual = sd.Virtual/ctx.ScaleAdaptionFactor;
				sd.Output = sd.Output / ctx.ScaleAdaptionFactor;
				sd.Output = sd.Output * (float)ctx.VirtualUnitsPerRealUnit;
			}

			return sd;
		}

		/// <summary>
		/// Returns 0 when either argument is null. Output is multiplied by the legend's
		/// virtual-units ratio, which is 1 without a measurement component, then converted into the
		/// layout metric.
		/// </summary>
		public static float ToWorldSize(this SizeDescription desc, WindowlessComponents.WindowlessComponent legende)
		{
			if (desc == null || legende == null)
			{
				return 0;
			}
			var vumpru = legende.GetOutputMeasurementComponent()?.VirtualUnitsPerRealUnit ?? 1;
			var s1 = desc.Output;
			var s2 = vumpru * s1;
			var s3 = MetricExtensions.FromMetricFloat(legende.LayoutMetric, s2);
			return s3;
		}
	}


	[DebuggerDisplay("C={C}, F={F}, E={E}, Type{GetType()}")]
	public class SizeCalculationDescription : BaseClassificationDescription
	{
		[DefaultValue(0.0)]
		public double C { get; set; }

		[DefaultValue(1.0)]
		public double F { get; set; } = 1;

		[DefaultValue(1.0)]
		public double E { get; set; } = 1;

		[DefaultValue(0.0)]
		public double? Min { get; set; } = 0;

		/// <summary>
		/// Applies the clamp, then C + F·x^E. For example, with C=0, F=2, E=0.5, x=16 gives 8, and
		/// x=-5 is clamped to Min 0 and gives 0. With Min null there is no clamp, so a negative x
		/// with a fractional E yields NaN from Math.Pow.
		/// </summary>
		public double EvalRaw(double x)
		{
			if (Min.HasValue) x = Math.Max(Min.Value, x);
			var result = C + F* Math.Pow(x, E);
			return result;
		}

		/// <summary>
		/// A null SizingContext makes ToSizeDescription throw ArgumentNullException.
		/// </summary>
		public SizeDescription Eval(double x, SizeDescriptionOptions sizeDescriptionOptions)
		{
			return SizeDescriptionHelper.ToSizeDescription(EvalRaw(x), SizingContext, sizeDescriptionOptions);
		}

		public override DescriptionType DescriptionType => DescriptionType_SizeCalculationDescriptionDescription;

		public static readonly DescriptionType
			DescriptionType_SizeCalculationDescriptionDescription = new DescriptionType("SizeCalculationDescription");
	}

	public class SizingContext
	{
		public MetricUnitEx MetricUnitEx { get; set; }
		public double VirtualUnitsPerRealUnit { get; set; }

		public double PixelPerWorldUnit { get; set; }
		public float CurrentOutputDpI { get; set; }

		/// <summary>
		/// Set only by GetSizingContext(Analysis), where it is 1 when there is no scaling
		/// controller; contexts from the component overload keep 0.
		/// </summary>
		public float ScaleAdaptionFactor { get; set; }
		
		public bool MelraniaCompatiblePenScaling { get; set; }
	}

	public static class SizingContextHelper
	{
		/// <summary>
		/// Returns null when the component or its Control is null. MapMeter requires a
		/// GeographicArea parent, otherwise it throws InvalidOperationException. In that case
		/// pixels per world unit come from the absolute fourth transform element times coordinates
		/// per meter; other units use the component's own fourth element.
		/// </summary>
		public static SizingContext GetSizingContext(WindowlessComponent wc, AnalysisSizeDefinitionUnits sizeDefUnit = AnalysisSizeDefinitionUnits.Pixel)
		{
			if (wc?.Control == null)
			{
				return null;
			}

			var sizingContext = new SizingContext();

			if (sizeDefUnit == AnalysisSizeDefinitionUnits.MapMeter)
			{
				var geoArea = wc.FindTypedParent<WindowlessComponents.Special.Predefined.GeographicArea>();
				if (geoArea == null) throw new InvalidOperationException();

				sizingContext.MetricUnitEx = MetricUnitEx.World;
				sizingContext.PixelPerWorldUnit = Math.Abs(geoArea.CompositeTransform.Elements[3]) *
				                           geoArea.CoordinatesPerMeter;
			}
			else
			{
				sizingContext.MetricUnitEx =
					ToMetricUnitEx(sizeDefUnit);
				sizingContext.PixelPerWorldUnit = wc.CompositeTransform.Elements[3];
			}

			// Only the vertical DPI is used for every later pixel-to-inch conversion.
			sizingContext.CurrentOutputDpI = WindowlessComponents.ScaleHelper.
				MeasurementTargetHelper.GetDpI(wc.Control).Height;

			var vu = wc.GetOutputMeasurementComponent();
			sizingContext.VirtualUnitsPerRealUnit = vu?.VirtualUnitsPerRealUnit ?? 1;
			// Compatible pen scaling is on only for a LinienfaerbungLayer that enables it.
			sizingContext.MelraniaCompatiblePenScaling = wc is Layers.LinienfaerbungLayer linienLayer
			                                        && linienLayer.UsesMelraniaCompatiblePenScaling;
			return sizingContext;
		}


		/// <summary>
		/// Only LayoutCentimeter and Pixel map here, since MapMeter is handled before this call;
		/// anything else throws NotSupportedException.
		/// </summary>
		static MetricUnitEx ToMetricUnitEx(AnalysisSizeDefinitionUnits sizeDefUnit)
		{
			switch (sizeDefUnit)
			{
				case AnalysisSizeDefinitionUnits.LayoutCentimeter:
					return MetricUnitEx.Cm;
				case AnalysisSizeDefinitionUnits.Pixel:
					return MetricUnitEx.Pixel;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Builds the base context from the analysis layer and its size unit. It then applies the
		/// symbol-size factor, which returns 1, and sets ScaleAdaptionFactor; a null base context
		/// is passed on as null.
		/// </summary>
		public static SizingContext GetSizingContext(Analysis a)
		{
			var ctx = GetSizingContext(a.AnalyseLayer, AnalysisConnectors.Internal.
				Helper.GetSizeDefinitionUnit(a));
			if (ctx == null)
			{
				return null;
			}
			ctx.PixelPerWorldUnit *= GetFactorKlassifizierungSizeToSymbolSize(a);
			ctx.ScaleAdaptionFactor = GetScaleToRealOutputSizeFactor(a);
			return ctx;
		}



		public static float GetFactorKlassifizierungSizeToSymbolSize(Analysis a)
		{
			return 1;
		}


		/// <summary>
		/// Falls back to 1 when there is no analysis, no layer or no scaling controller.
		/// </summary>
		public static float GetScaleToRealOutputSizeFactor(Analysis a)
		{
			var wc = a == null ? null : a.AnalyseLayer;
			if (wc == null || wc.CustomSignatureScalingController == null)
			{
				return 1;
			}

			return wc.CustomSignatureScalingController.GetSignatureScaleAdaption(wc);
		}

	}

	public class Statistics
	{
		public int HitCount;

		public double Sum;

		public double? PercentualSum;
	}

}
