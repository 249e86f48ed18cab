/*
 * Converts line-width values for property editing, choosing a per-unit converter from the unit of
 * the selected property owners. When a preferred-edit-unit service asks for points or meters on
 * the earth and the stored unit differs, ConvertTo multiplies the stored value by a factor from
 * IEditStyleUnitSupport before formatting. ConvertFrom parses in the edit unit and divides by that
 * same factor. The helper keeps one converter per unit in static fields shared by every caller, so
 * the text for 0 is reapplied on each call. DistanceConverter switches the edit-unit path off.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

using BriveVik.Common.Graphics.Brushes;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Layout.Styles;
using System.Windows.Forms;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Common.ComponentModel;
using BriveVik.Common;
using BriveVik.Drawing.Design;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles.UI
{
	public class LineWidthConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// With the edit-unit path on, a selection whose owners carry different units is
			// refused, since no single converter or factor fits all of them.
			if (ShouldPerformEditUnitConversion())
			{
				if (!LineWidthConverterHelper.CanUseConversionLogic(context))
				{
					return false;
				}
			}

			return GetSizeFloatConverter(context).CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// At most one of the two edit-unit tests holds, since each requires a different
			// preferred unit. Example: stored unit mEarth, preferred pt, factor 2.5: the text "10"
			// parses to 10 and is divided to 4.
			if (ShouldPerformEditUnitConversion() && LineWidthConverterHelper.ConvertToEditUnitPoints(context))
			{
				var converter = LineWidthConverterHelper.GetSizeFloatConverter(Units.pt);
				ApplyRepresentationOf0(converter, context);
				var factorToPoints = LineWidthConverterHelper.GetFactorToPoints(context);
				var objT = converter.ConvertFrom(context, culture, value);
				objT = LineWidthConverterHelper.ScaleValue(objT, 1 / factorToPoints, LineWidthConverterHelper.RelevantDigitsPoints);
				return objT;
			}

			if (ShouldPerformEditUnitConversion() && LineWidthConverterHelper.ConvertToEditUnitMetersOnEarth(context))
			{
				var converter = LineWidthConverterHelper.GetSizeFloatConverter(Units.mEarth);
				ApplyRepresentationOf0(converter, context);

				var factorToMeters = LineWidthConverterHelper.GetFactorToMetersOnEarth(context);
				var objT = converter.ConvertFrom(context, culture, value);
				objT = LineWidthConverterHelper.ScaleValue(objT, 1 / factorToMeters, LineWidthConverterHelper.RelevantDigitsMetersOnEarth);
				return objT;
			}

			{
				// No unit switch applies, so the converter for the stored unit parses the text as
				// it is.
				var converter = GetSizeFloatConverter(context);
				ApplyRepresentationOf0(converter, context);
				return converter.ConvertFrom(context, culture, value);
			}
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (ShouldPerformEditUnitConversion())
			{
				if (!LineWidthConverterHelper.CanUseConversionLogic(context))
				{
					return false;
				}
			}

			return GetSizeFloatConverter(context).CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Subclasses return false to make every conversion use the stored unit, with no rescaling
		/// and no mixed-unit check.
		/// </summary>
		protected virtual bool ShouldPerformEditUnitConversion()
		{
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (ShouldPerformEditUnitConversion() && LineWidthConverterHelper.ConvertToEditUnitPoints(context))
			{
				var converter = LineWidthConverterHelper.GetSizeFloatConverter(Units.pt);
				ApplyRepresentationOf0(converter, context);
				var factorToPoints = LineWidthConverterHelper.GetFactorToPoints(context);
				// The stored value is scaled into points before formatting, the inverse of
				// ConvertFrom: a stored 4 with factor 2.5 is shown as 10.
				value = LineWidthConverterHelper.ScaleValue(value, factorToPoints, LineWidthConverterHelper.RelevantDigitsPoints);
				var objResult = converter.ConvertTo(context, culture, value, destinationType);
				return objResult;
			}

			if (ShouldPerformEditUnitConversion() && LineWidthConverterHelper.ConvertToEditUnitMetersOnEarth(context))
			{
				var converter = LineWidthConverterHelper.GetSizeFloatConverter(Units.mEarth);
				ApplyRepresentationOf0(converter, context);
				var factorToMeters = LineWidthConverterHelper.GetFactorToMetersOnEarth(context);
				value = LineWidthConverterHelper.ScaleValue(value, factorToMeters, LineWidthConverterHelper.RelevantDigitsMetersOnEarth);
				var objResult = converter.ConvertTo(context, culture, value, destinationType);
				return objResult;
			}

			{
				var converter = GetSizeFloatConverter(context);
				ApplyRepresentationOf0(converter, context);
				var objResult = converter.ConvertTo(context, culture, value, destinationType);
				return objResult;
			}
		}

		private TypeConverter GetSizeFloatConverter(ITypeDescriptorContext context)
		{
			var result = LineWidthConverterHelper.GetSizeFloatConverter(context);
			return result;
		}

		private static void ApplyRepresentationOf0(System.ComponentModel.TypeConverter typeConverter, ITypeDescriptorContext context)
		{
			// Only SizeFloatConverter instances take the setting, so the coordinate converter is
			// left alone. Null is written explicitly because the converters are static and shared,
			// so the hairline text from an earlier property would otherwise remain.
			if (typeConverter is SizeFloatConverter sizeFloatConv)
			{
				sizeFloatConv.RepresentationOf0 =
					LineWidthConverterHelper.Treat0AsHaarlinie(context) ? Styles_Resources.Haarlinie : null;
			}
		}

	}

	/// <summary>
	/// Uses the same unit-specific converters as line widths but never rescales into a preferred
	/// edit unit.
	/// </summary>
	public class DistanceConverter : LineWidthConverter
	{
		protected override bool ShouldPerformEditUnitConversion()
		{
			return false;
		}
	}

	/// <summary>
	/// Shared by the converter and the editor to find the stored unit, the edit unit, the factor
	/// between them and the per-unit converters.
	/// </summary>
	public static class LineWidthConverterHelper
	{
		public const int RelevantDigitsPoints = 2;
		public const int RelevantDigitsMetersOnEarth = 3;

		public static Units GetUnit(ITypeDescriptorContext context, Units defaultResult = Units.pt)
		{
			// Only the first owner of the selection decides the unit here, and a null context
			// passes null on.
			object[] arrInstances = context != null ? (object[])(context.GetMultiPropertyOwners()) : null;
			return GetUnit(arrInstances?.FirstOrDefault(), defaultResult);
		}

		public static Units GetUnit(object instanz, Units defaultResult = Units.pt)
		{
			// An explicit unit found through UnitPropertyAttribute wins; the NotDefined fallback
			// marks that none was found.
			Units szInstance = UnitPropertyAttribute.GetUnit(instanz, Units.NotDefined);
			if (szInstance != Units.NotDefined)
			{
				return szInstance;
			}

			// For an array, each element is resolved recursively and all must agree: [pt, pt]
			// gives pt, [pt, mEarth] gives NotDefined, and an empty array gives defaultResult.
			var objInstance = instanz as object[];
			if (objInstance != null)
			{
				Units result = objInstance.Length != 0 ? LineWidthConverterHelper.GetUnit(objInstance[0], defaultResult) : defaultResult;
				for (int zaehler = 1; zaehler < objInstance.Length; zaehler++)
				{
					Units activeValue = LineWidthConverterHelper.GetUnit(objInstance[zaehler], defaultResult);
					if (result != activeValue)
					{
						return Units.NotDefined;
					}
				}

				return result;
			}

			TraceHelper.Assert(false);
			return defaultResult;
		}


		public static bool CanUseConversionLogic(ITypeDescriptorContext context)
		{
			// Counts the distinct owner units, with each unresolved owner counted as pt. Zero or
			// one distinct unit allows conversion; with a null context the count is null and the
			// lifted comparison yields false.
			var objInstance = context != null ? (object[])(context.GetMultiPropertyOwners()) : null;
			int? anzahlVerschiedenerUnits = objInstance?.Select(o => LineWidthConverterHelper.GetUnit(o, Units.pt)).Distinct().Count();
			return anzahlVerschiedenerUnits <= 1;
		}

		public static TypeConverter GetSizeFloatConverter(Units unit)
		{
			switch (unit)
			{
				case Units.pt:
					return _instancePt;
				case Units.mEarth:
					return _instanceM;
				case Units.Coordinates:
					return _instanceCoords;
				// hier assert; switch-Anweisung muss erweitert werden
				default:
					// Any other unit, such as NotDefined from a mixed selection, asserts and falls
					// back to the points converter.
					TraceHelper.Assert(false);
					return _instancePt;
			}
		}

		public static TypeConverter GetSizeFloatConverter(ITypeDescriptorContext context)
		{
			Units unit = GetUnit(context);
			return GetSizeFloatConverter(unit);
		}

		public static bool Treat0AsHaarlinie(ITypeDescriptorContext context)
		{
			// Expects the context and its PropertyDescriptor to be set; without a
			// Treat0AsHaarlinieAttribute on the property, the result is false.
			var instance = context.PropertyDescriptor.Attributes.OfType<Treat0AsHaarlinieAttribute>().FirstOrDefault();
			var result = instance?.TreatAsHaarlinie ?? false;
			return result;
		}

		/// <summary>
		/// Sucht in der Contextbeschreibung den angeforderten Service.
		/// <para>Der Service wird zunächst direkt gesucht, zusätzlich evtl. die PropertyOwner auf entsprechendes IServiceProvider/IServiceProviderSite
		/// bzw. ITypeDescriptorContext überprüft.</para>
		/// </summary>
		public static T GetService<T>(ITypeDescriptorContext context) where T : class
		{
			// The first non-null result wins, so a service on the context hides one on the owner.
			T result = context.GetService<T>();
			if (result != null)
			{
				return result;
			}

			var owner = context.GetPropertyOwner();
			if (owner is IServiceProvider sp)
			{
				result = sp.GetService<T>();
				if (result != null)
				{
					return result;
				}
			}

			if (owner is IServiceProviderSite spSite)
			{
				result = spSite.ServiceProvider?.GetService<T>();
				if (result != null)
				{
					return result;
				}
			}

			return null;
		}


		public static object ScaleValue(object obj, float scaleFactor, int relevantDigits)
		{
			// Returns the same numeric type it received. Null passes through, and any type other
			// than float or double throws NotSupportedException.
			if (obj == null)
			{
				return null;
			}
			if (obj is float f)
			{
				return (float)MathEx.Glaetten(f * scaleFactor, relevantDigits);
			}
			if (obj is double d)
			{
				return (double)MathEx.Glaetten(d * scaleFactor, relevantDigits);
			}
			throw new NotSupportedException();
		}

		public static bool ConvertToEditUnitPoints(ITypeDescriptorContext context)
		{
			// False when the stored unit is already pt, since no rescaling is needed, and also
			// false without an IPreferredSizeEditUnit service.
			Units verifierteUnit = GetUnit(context, Units.pt);
			if (verifierteUnit == Units.pt)
			{
				return false;
			}

			var pref = GetService<IPreferredSizeEditUnit>(context);
			if (pref == null)
			{
				return false;
			}
			Units prefUnit = pref.GetPreferredSizeEditUnit();
			return prefUnit == Units.pt;
		}

		public static float GetFactorToPoints(ITypeDescriptorContext context)
		{
			Units verifierteUnit = GetUnit(context, Units.pt);
			var support = GetService<IEditStyleUnitSupport>(context);
			if (support == null)
			{
				// Without IEditStyleUnitSupport the factor is 1, so the preferred unit's converter
				// is used but the number stays unchanged.
				return 1.0f;
			}

			float proposedScale = support.ProposeScaleForUnitChange(verifierteUnit, Units.pt);
			return proposedScale;
		}

		public static bool ConvertToEditUnitMetersOnEarth(ITypeDescriptorContext context)
		{
			Units verifierteUnit = GetUnit(context, Units.pt);
			if (verifierteUnit == Units.mEarth)
			{
				return false;
			}

			var pref = GetService<IPreferredSizeEditUnit>(context);
			if (pref == null)
			{
				return false;
			}
			Units prefUnit = pref.GetPreferredSizeEditUnit();
			return prefUnit == Units.mEarth;
		}

		public static float GetFactorToMetersOnEarth(ITypeDescriptorContext context)
		{
			Units verifierteUnit = GetUnit(context, Units.pt);
			var support = GetService<IEditStyleUnitSupport>(context);
			if (support == null)
			{
				return 1.0f;
			}

			float proposedScale = support.ProposeScaleForUnitChange(verifierteUnit, Units.mEarth);
			return proposedScale;
		}

		/// <summary>
		/// Single instances shared by every caller; ApplyRepresentationOf0 rewrites their
		/// RepresentationOf0 before each use.
		/// </summary>
		static SizeFloatConverter _instancePt = new SizeFloatConverter(MetricUnit.Pt.ToSizeFloatConverterMeasurementUnit());
		static SizeFloatConverter _instanceM = new SizeFloatConverter(MetricUnit.mEarth.ToSizeFloatConverterMeasurementUnit())
		{
			FixedDigits = 0,
		};
		/// <summary>
		/// Coordinate widths use a plain SingleConverter, which ApplyRepresentationOf0 skips
		/// because it is not a SizeFloatConverter.
		/// </summary>
		static SingleConverter _instanceCoords = new SingleConverter();
	}
}
