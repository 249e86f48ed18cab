/*
 * Picks the measurement unit per conversion: before each call it asks the component being edited,
 * through ISizeFloatConverterMeasurementUnitCallback, which unit the current property uses,
 * otherwise it uses M, then delegates to SizeFloatConverter.
 */
using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Microsoft.Win32;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace BriveVik.Common.TypeConverter
{
    public class SizeFloatConverterAuto : SizeFloatConverter
    {
        public SizeFloatConverterAuto()
            : base(SizeFloatConverterMeasurementUnit.M)
        { /* dummy */ }

        /// <summary>
        /// Changes ValueUnit on this shared converter instance, falling back to M
        /// for calls without a callback.
        /// </summary>
        void CheckUnit(ITypeDescriptorContext context)
        {
            // Reset first, so a unit chosen for an earlier context never carries over to a call
            // with no context or an instance without the callback.
            ValueUnit = SizeFloatConverterMeasurementUnit.M;
            if (context == null) return;
            ISizeFloatConverterMeasurementUnitCallback smuc = context.Instance as ISizeFloatConverterMeasurementUnitCallback;
            if (smuc == null) return;

            SizeFloatConverterMeasurementUnit sfcmu =
                smuc.GetSizeFloatConverterMeasurementUnit(context.PropertyDescriptor);

            // ValueUnit is state on the converter instance, so CheckUnit has to run immediately
            // before each base conversion.
            ValueUnit = sfcmu;
        }

        public override object ConvertFrom(
            ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // The unit is refreshed in both directions, so parsing and formatting use the same
            // unit for a property.
            CheckUnit(context);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(
            ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value, Type destinationType)
        {
            CheckUnit(context);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
