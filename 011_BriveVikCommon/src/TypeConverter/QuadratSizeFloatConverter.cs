/*
 * Edits area values by reusing the length converter. Incoming text has square unit tokens
 * rewritten to length units before parsing, outgoing text has length units rewritten to square
 * ones, and unit changes take the square root, convert it as a length and square the result. One
 * lookup table drives both rewrites, and in each direction the first matching row wins, so row
 * order decides which token is replaced.
 */
using System;
using System.Linq;
using System.ComponentModel;
using BriveVik.Common.UIElements;
using System.Globalization;

namespace BriveVik.Common.TypeConverter
{
    [ConvertAllways(ConvertAllwaysMode.Never)]
    public class QuadratSizeFloatConverter : SizeFloatConverter
    {
        // m² und mm² als eingabe werden von netGIS nicht unterstützt!!!
        static private string[,] qUnitToUnit = new string[,]{
                {"cm²","cm"},
                {"qcm","cm"},
                {"mm²","mm"},
                {"qmm","mm"},
                {"pt²","pt"},
                {"qpt","pt"},
                {"km²","km"},
                {"qkm","km"},
                {"in²","in"},
                {"sq in","in"},
                {"sqin","in"},
                {"in²","in"},
                {"sq mi","mi"},
                {"mi²","mi"},
                {"sqmi","mi"},
                {"sq yd","yd"},
                {"yd²","yd"},
                {"sqyd","yd"},
                {"sq ft","ft"},
                {"ft²","ft"},
                {"sqft","ft"},
                {"m²","m"},
                {"qm","m"}
            };

        /// <summary>
        /// The unit enum is cast by numeric value, so each area unit must share its number with the
        /// matching length unit.
        /// </summary>
        public QuadratSizeFloatConverter(QuadratSizeFloatConverterMeasurementUnit defUnit)
            : base((SizeFloatConverterMeasurementUnit)defUnit)
        {

        }

        public static string ToBaseUnit(string s)
        {
            for (int i = 0; i < qUnitToUnit.GetLength(0); i++)
            {
            
                // Only the first square token found is replaced, e.g. "5 qkm" becomes "5 km"; text
                // with none comes back unchanged.
                if (s.Contains(qUnitToUnit[i, 0]))
                {
                    return s.Replace(qUnitToUnit[i, 0], qUnitToUnit[i, 1]);
                }
            }
            return s;
        }

        public static string ToQuadratUnit(string s)
        {
            for (int i = 0; i < qUnitToUnit.GetLength(0); i++)
            {

                // Length tokens are tried in table order: "3 km" becomes "3 km²" because no
                // earlier row's length token occurs in it.
                if (s.Contains(qUnitToUnit[i, 1]))
                {
                    return s.Replace(qUnitToUnit[i, 1], qUnitToUnit[i, 0]);
                }
            }
            return s;
        }

        protected override float InternalChangeUnit(float f, SizeFloatConverterMeasurementUnit unitFrom, SizeFloatConverterMeasurementUnit unitTo)
        {
            // Area scales with the square of length: if the base maps 1000 m to 1 km, then
            // 1,000,000 m² gives root 1000, then 1, then 1 km². A negative area gives NaN from
            // Math.Sqrt.
            f = (float)Math.Sqrt(f);
            f = base.InternalChangeUnit(f, unitFrom, unitTo);
            f = (float)Math.Pow(f, 2);
            return f;
        }


        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            object o = base.ConvertTo(context, culture, value, destinationType);
            if (o is string)
            {
                return QuadratSizeFloatConverter.ToQuadratUnit((string)o);
            }
            return o;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                value = QuadratSizeFloatConverter.ToBaseUnit((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
