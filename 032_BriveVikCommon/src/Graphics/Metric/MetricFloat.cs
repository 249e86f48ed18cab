/*
 * Holds a length as a float paired with a MetricUnit, and offers parsing, formatting, arithmetic
 * and comparison. Every operation that mixes two values first converts the right-hand value into
 * the unit of the left-hand one. Text is parsed and written through SizeFloatConverter, and
 * centimetres are the fallback unit.
 */
using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;


namespace BriveVik.Common.Graphics.Metric
{
    /// <summary>
    /// A float value with an associated size unit
    /// </summary>
    [TypeConverter(typeof(MetricFloatConverter))]
    public struct MetricFloat
    {
        /// <summary>
        /// The shared zero length, in centimetres.
        /// </summary>
        public static MetricFloat Default { get; private set; } = new MetricFloat(0, MetricUnit.Cm);

        public const MetricUnit DefaultUnit = MetricUnit.Cm;

        public MetricFloat(float value, MetricUnit unit)
        {
            this.Value = value;
            this.Unit = unit;
        }

        /// <summary>
        /// The converter is created with centimetres as its unit. The unit is read back from its
        /// DisplayUnit only after parsing, so the two steps must stay in this order. The unboxing
        /// cast throws if the converter returns anything but a boxed float.
        /// </summary>
        public MetricFloat(string value)
        {
             SizeFloatConverter sfc = new SizeFloatConverter(DefaultUnit.ToSizeFloatConverterMeasurementUnit());
            object objValue = sfc.ConvertFromInvariantString(value);
            this.Value = (float) objValue;
            this.Unit = sfc.DisplayUnit.ToMetricUnit();
        }

        private float Value { get; set; }
        private MetricUnit Unit { get; set; }

        public override string ToString()
        {
            SizeFloatConverter sfc = new SizeFloatConverter(Unit.ToSizeFloatConverterMeasurementUnit());
            object objValue = Value;
            return sfc.ConvertToInvariantString(objValue);
        }

        /// <summary>
        /// The hash is computed in metres, so equal lengths stated in different units, such as 100
        /// cm and 1 m, hash alike unless float rounding differs.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = ToScalar(MetricUnit.M).GetHashCode();
            return hash;
        }

        public override bool Equals(object obj)
        {
            if(!(obj is MetricFloat)) return false;
            var other = (MetricFloat) obj;
            // The other value is converted into this value's unit before the exact float
            // comparison.
            bool equal = Value == other.ToScalar(Unit);
            return equal;
        }

        public float ToScalar(MetricUnit unit)
        {
            // When the units match, the stored number is returned as is, which avoids a round trip
            // through the converter.
            if(unit == Unit) return Value;
            return MetricUnitExtensions.ChangeUnit(Value, Unit, unit);
        }

        public MetricUnit GetCurrentUnit()
        {
            return Unit;
        }

        /// <summary>
        /// The result takes the first operand's unit, and value2 is not consulted. For example, 1 m
        /// + 50 cm gives 1.5 m, while 50 cm + 1 m gives 150 cm.
        /// </summary>
        private static MetricUnit GetNewUnit(MetricFloat value1, MetricFloat value2)
        {
            var unit = value1.GetCurrentUnit();
            return unit;
        }

        public static MetricFloat operator +(MetricFloat value1, MetricFloat value2)
        {
            var unit = GetNewUnit(value1, value2);
            return new MetricFloat(value1.ToScalar(unit) + value2.ToScalar(unit), unit);
        }

        public static MetricFloat operator -(MetricFloat value1, MetricFloat value2)
        {
            var unit = GetNewUnit(value1, value2);
            return new MetricFloat(value1.ToScalar(unit) - value2.ToScalar(unit), unit);
        }

        /// <summary>
        /// Scaling keeps the unit and multiplies only the number.
        /// </summary>
        public static MetricFloat operator *(MetricFloat value1, float scalar)
        {
            return new MetricFloat(value1.Value*scalar, value1.Unit);
        }

        public static MetricFloat operator *(float scalar, MetricFloat value1)
        {
            return value1*scalar;
        }

        public static MetricFloat operator /(MetricFloat value1, float scalar)
        {
            return new MetricFloat(value1.Value/scalar, value1.Unit);
        }

        /// <summary>
        /// Here 1 m == 100 cm compares 1 with 100 cm converted into metres, so the result depends
        /// on that conversion being exact in float.
        /// </summary>
        public static bool operator ==(MetricFloat value1, MetricFloat value2)
        {
            return value1.Value==value2.ToScalar(value1.Unit);
        }

        public static bool operator !=(MetricFloat value1, MetricFloat value2)
        {
            return !(value1.Value==value2.ToScalar(value1.Unit));
        }

        /// <summary>
        /// The ordering operators likewise measure the right operand in the left operand's unit.
        /// </summary>
        public static bool operator >(MetricFloat value1, MetricFloat value2)
        {
            return value1.Value > value2.ToScalar(value1.Unit);
        }

        public static bool operator <(MetricFloat value1, MetricFloat value2)
        {
            return value1.Value < value2.ToScalar(value1.Unit);
        }

        public static bool operator >=(MetricFloat value1, MetricFloat value2)
        {
            return value1.Value >= value2.ToScalar(value1.Unit);
        }

        public static bool operator <=(MetricFloat value1, MetricFloat value2)
        {
            return value1.Value <= value2.ToScalar(value1.Unit);
        }
    }
}
