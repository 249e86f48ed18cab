/*
 * Converts lengths between a fixed storage unit and a changeable display unit for property grids:
 * values are written as a number plus unit suffix, and typed text, with or without a unit, is
 * parsed back. Every unit change goes through centimetres, multiplying by the source unit's cm
 * factor and dividing by the target's. Formatting and parsing share the instance's DisplayUnit,
 * which parsing may overwrite when RememberUserUnit is set, so a typed unit becomes the unit later
 * values show in. Derived classes fix the storage unit and take their display unit from
 * AppDisplaySizeSettings; the auto-metric one also picks a unit by magnitude.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using BriveVik.Drawing;
using BriveVik.Common.GarlaRio;



namespace BriveVik.Common.TypeConverter
{
    public class SizeFloatConverter : SingleConverter, IFormatAlignment
    {
        /// <summary>
        /// m_valueUnit is the unit values arrive and are returned in; m_displayUnit is the unit
        /// text is shown in and, without a typed unit, read in.
        /// </summary>
        private SizeFloatConverterMeasurementUnit m_valueUnit;
        private SizeFloatConverterMeasurementUnit m_displayUnit;
        


        /// <summary>
        /// Centimetres per unit, indexed by the unit's enum value, so entries must follow the
        /// enum's order; the mile entry works out to 2.54 × 12 × 5280 = 160934.4 cm.
        /// </summary>
        private static float[] s_convFaktorsToCm = { 1f,  // cm
                                                   .1f,  // mm
                                                   0.035277776f,  // Punkt
                                                   100f,  // m
                                                   2.54f,  // inch
                                                   100000f,  // km
                                                    0.008466667f, //Doc
                                                    0.0017638889f, //Twip
                                                    2.54f * 12f * 5280f,             //UsMile
                                                    .9144f * 100f,                // Yard
                                                    12f * 2.54f                // foot


                                                  };


        /// <summary>
        /// Minimum decimals shown per display unit, indexed the same way; it needs an entry for
        /// every unit the factor table has.
        /// </summary>
        private static int[] s_unitDigits = { 2,  // cm
                                             1,  // mm
                                             1,  // Punkt
                                             4,  // m
                                             2,  //Inch
                                             1,  //Km 
                                             1,  //Doc
                                             0,  //Twip
                                             1,
                                             1,
                                             1,
                                         };

        /// <summary>
        /// When true, a unit typed by the user becomes the DisplayUnit; when false, the typed value
        /// is converted into the current DisplayUnit instead.
        /// </summary>
        private bool m_bRememberUserUnit = true;

        
        public SizeFloatConverter(SizeFloatConverterMeasurementUnit defUnit)

        {
            // Both units start as defUnit; derived constructors then overwrite DisplayUnit from
            // the application's display settings.
            ValueUnit = defUnit;
            m_displayUnit = defUnit;
            AdditionalDigits = 2;
        }

        /// <summary>
        /// Diese Einheit wird von der Klasse erwartet, wenn sie eine Freie Zahl als Eingabewert anbekommt.
        /// </summary>
        protected SizeFloatConverterMeasurementUnit ValueUnit
        {
            get { return m_valueUnit; }
            set { m_valueUnit = value; }
        }

        /// <summary>
        /// Einheit für die Anzeige in PropertyGrids
        /// </summary>
        public SizeFloatConverterMeasurementUnit DisplayUnit
        {
            get { return m_displayUnit; }
            set { m_displayUnit = value; }
        }


        public bool RememberUserUnit
        {
            get { return m_bRememberUserUnit; }
            set { m_bRememberUserUnit = value;  }
        }

        /// <summary>
        /// When set, zero is shown as this text and this text, in any letter case, parses back to
        /// 0; null or empty turns the feature off.
        /// </summary>
        private string m_0Representation;
        public string RepresentationOf0
        {
            get { return m_0Representation; }
            set { m_0Representation = value; }
        }




        /// <summary>
        /// Rechnet einen Flaot-Wert um von der Einheit die dieser Converter direkt unterstützt
        /// in die Einheit, die gerade für die Anzeige bestimmt ist.
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        private float ToUserUnit(float f)
        {
            // Storage to display unit; ToObjectDefinedUnit below goes back the other way, and both
            // route through the virtual InternalChangeUnit.
            return InternalChangeUnit(f, ValueUnit, DisplayUnit);
        }

        private float ToObjectDefinedUnit(float f)
        {
            return InternalChangeUnit(f, DisplayUnit, ValueUnit);
        }

        /// <summary>
        /// Single point where both directions convert, so an override changes formatting and
        /// parsing together; by default it uses the static factor table.
        /// </summary>
        protected virtual float InternalChangeUnit(float f, SizeFloatConverterMeasurementUnit unitFrom, SizeFloatConverterMeasurementUnit unitTo)
        {

            return ChangeUnit(f, unitFrom, unitTo);
        }


        

        public static SizeFloatConverterMeasurementUnit ToSizeFloatConverterMeasurementUnit(GraphicsUnit gu)
        {
            // Only Point, Inch, Document and Millimeter have a matching unit; any other value
            // falls out of the switch and throws ArgumentException.
            switch (gu)
            {
                case GraphicsUnit.Point:
                    return SizeFloatConverterMeasurementUnit.Pt;
                case GraphicsUnit.Inch:
                    return SizeFloatConverterMeasurementUnit.Inch;
                case GraphicsUnit.Document:
                    return SizeFloatConverterMeasurementUnit.Doc;
                case GraphicsUnit.Millimeter:
                    return SizeFloatConverterMeasurementUnit.Mm;

            }
            throw new ArgumentException("Dies ist keine metrische Einheit.", "gu");
        }

        public static float ChangeUnit(float f,
                                       SizeFloatConverterMeasurementUnit unitFrom,
                                       SizeFloatConverterMeasurementUnit unitTo)
        {

            // Equal units return the input untouched, avoiding the rounding a multiply and divide
            // by the same float factor could add.
            if (unitFrom == unitTo)
                return f;

            // Example: with source factor 2.54 and target factor 0.1, 2 becomes 2 × 2.54 = 5.08 cm
            // and then 5.08 / 0.1 = 50.8.
            f *= s_convFaktorsToCm[(int)unitFrom];
            f /= s_convFaktorsToCm[(int)unitTo];

            return f;
        }

        public static double ChangeUnit(double f,
                                      SizeFloatConverterMeasurementUnit unitFrom,
                                      SizeFloatConverterMeasurementUnit unitTo)
        {

            if (unitFrom == unitTo)
                return f;

            // The factors are floats widened to double, so this overload carries float-precision
            // factors into a double result.
            f *= s_convFaktorsToCm[(int)unitFrom];
            f /= s_convFaktorsToCm[(int)unitTo];

            return f;
        }

        /// <summary>
        /// The same conversion for the MetricUnit names of the units.
        /// </summary>
        public static double ChangeUnit(double f,
                                      BriveVik.Common.Graphics.Metric.MetricUnit unitFrom,
                                      BriveVik.Common.Graphics.Metric.MetricUnit unitTo)
        {
            // Both MetricUnit values are first mapped by an extension method, then converted with
            // the same factor table.
            return ChangeUnit(f,
                BriveVik.Common.Graphics.Metric.MetricUnitSizeFloatConverterExtensions.ToSizeFloatConverterMeasurementUnit(unitFrom),
                BriveVik.Common.Graphics.Metric.MetricUnitSizeFloatConverterExtensions.ToSizeFloatConverterMeasurementUnit(unitTo));
        }

        public static float ChangeUnit(float f,
                                  BriveVik.Drawing.GraphicsUnit unitFrom,
                                  BriveVik.Drawing.GraphicsUnit unitTo)
        {
            // Throws ArgumentException when either unit is not one of the four that
            // ToSizeFloatConverterMeasurementUnit maps.
            return ChangeUnit(f, ToSizeFloatConverterMeasurementUnit(unitFrom), ToSizeFloatConverterMeasurementUnit(unitTo));
        }


        private float ParseUserInput(string s)
        {

            // Input is trimmed and lowercased before any lookup, so every key in s_stringToUnit
            // has to be lowercase to be found.
            s = s.Trim();
            s = s.ToLower();
            if (s.Length == 0) return 0f;
            if (!string.IsNullOrEmpty(m_0Representation) && s.Equals(m_0Representation, StringComparison.CurrentCultureIgnoreCase)) return 0f;
            String[] ss = s.Split(' ');
            // Text without a space may still end in a unit, as in 12cm; this tries to split such a
            // suffix off.
            if (ss.Length == 1)
            {
                // Probier es mal die einzelne Zahl zu teilen 
                try
                {
                    // Longest keys are tried first so that 5km splits into 5 and km rather than 5k
                    // and m; any exception in the search is swallowed and leaves the text unsplit.
                    foreach (string _s in s_stringToUnit.Keys.OrderByDescending(_s => _s.Length))
                    {
                        if (s.ToUpper().EndsWith(_s.ToUpper()))
                        {
                            ss = new string[] { s.Substring(0, s.Length - _s.Length), _s };
                            break;
                        }
                    }
                }
                catch { }
            }

            string sWantedUnit = null;
            string sFloat = null;

            // Two parts means number and unit, as in 5 cm; three parts with a blank middle covers
            // a double space between them. Anything else, including an unknown unit, is parsed
            // whole as a bare number.
            if (ss.Length == 2 &&  s_stringToUnit.ContainsKey(ss[1]))
            {
                sFloat = ss[0];
                sWantedUnit = ss[1];
            }
            else if (ss.Length == 3 && s_stringToUnit.ContainsKey(ss[2]) && string.IsNullOrWhiteSpace(ss[1]))
            {
                sFloat = ss[0];
                sWantedUnit = ss[2];
            }

            if (sWantedUnit != null && sFloat != null)
            {
                float f = 0f;
                // Example with DisplayUnit cm and input 10 mm, taking mm as 0.1 cm: remembering
                // makes mm the DisplayUnit and keeps 10; not remembering converts 10 × 0.1 / 1 = 1
                // cm. Either way the number then goes from display to storage unit.
                if (RememberUserUnit)
                {
                    DisplayUnit = s_stringToUnit[sWantedUnit];
                    f = float.Parse(sFloat);
                }
                else
                {
                    
                    f = float.Parse(sFloat);

                    f = ChangeUnit(f, s_stringToUnit[sWantedUnit], DisplayUnit);
                }

                return ToObjectDefinedUnit(f);
            }
            else
            {

                // A bare number is read in the current DisplayUnit; float.Parse uses the current
                // culture and throws FormatException on text that is not a number, such as 5 xyz.
                float f = float.Parse(s);
                return ToObjectDefinedUnit(f);
            }

        }

        /// <summary>
        /// Extra significant decimals kept for small values; see the digit rule in ConvertTo.
        /// </summary>
        public int AdditionalDigits { get; set; }

        /// <summary>
        /// A fixed number of decimal places for the shown value; null shows as many as the unit and
        /// the value need.
        /// </summary>
        public int? FixedDigits { get; set; }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only boxed float or double values are formatted here; null, integers and any other
            // type go to SingleConverter.
            if (value == null || value.GetType() != typeof(float) && value.GetType() != typeof(double))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            float user = Convert.ToSingle(value);


            // The zero caption is checked before any unit change, so it shows whatever the display
            // unit is.
            if (!string.IsNullOrEmpty(m_0Representation) && user == 0f)
            {
                return m_0Representation;
            }

            user = ToUserUnit(user);

            // Starting from the unit's minimum, decimals grow one by one while the value would
            // round to 0, up to 7, so small values are not shown as all zeros.
            int digits = s_unitDigits[(int)DisplayUnit];

            while (user != 0f && Math.Round(user, digits) == 0.0 && digits < 7) digits++;

            // For 0 this gives negative infinity, so 0 skips the adjustment below.
            double exponent = Math.Log10(Math.Abs(user));

            // Also keep AdditionalDigits decimals past the leading zeros: 0.0003 with minimum 2
            // grows to 4 in the loop, then log10 is -3.52 and (int)(3.52 + 2) = 5, giving 0.00030;
            // 12.5 gives (int)(-1.1 + 2) = 0, so the minimum 2 stays, giving 12.50.
            if (user != 0f) digits = Math.Max(digits, (int)(-exponent + AdditionalDigits));
            if (FixedDigits.HasValue)
                digits = FixedDigits.Value;

            // F formatting rounds to the chosen decimals and uses the current culture's decimal
            // separator.
            string sNumerical = user.ToString("F" + digits); // F = Fix - auf 2 Nachkommastellen auf und abgerundet // n = number = 1000er

            // Every unit used as DisplayUnit needs an entry in s_unitToString, as the indexer
            // throws KeyNotFoundException for a missing one.
            return string.Format("{0} {1}", sNumerical, s_unitToString[DisplayUnit]);
        }


        /// <summary>
        /// Unlike ConvertTo, a unit without a name gives null here rather than an exception.
        /// </summary>
        public static string GetUnitAsString(SizeFloatConverterMeasurementUnit unit) { 
            string ret  = null;
            s_unitToString.TryGetValue(unit, out ret);
            return ret;
        }



        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value.GetType() != typeof(string))
            {
                return base.ConvertFrom(context, culture, value);
            }

            // The result is in the storage unit, and parsing may have changed DisplayUnit as a
            // side effect, which later ConvertTo calls on this instance pick up.
            float f = ParseUserInput((string)value);

            return f;
        }

        public FormatAlignment FormatAlignment
        {
            get { return FormatAlignment.Right; }
        }


        public const string Zollzeichen = "″"; //Doppeltes PRIME-Zeichen. Nicht verwechseln mit DOPPELTEM APOSTROPHE
        

        /// <summary>
        /// s_unitToString holds one output name per unit; s_stringToUnit holds every accepted
        /// spelling, including German and plural forms, for parsing.
        /// </summary>
        static private Dictionary<string, SizeFloatConverterMeasurementUnit> s_stringToUnit = new Dictionary<string, SizeFloatConverterMeasurementUnit>();
        static private Dictionary<SizeFloatConverterMeasurementUnit, String> s_unitToString = new Dictionary<SizeFloatConverterMeasurementUnit, string>();

        
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, which would fail the type initializer and make
        /// every converter here unusable; new spellings must therefore be unique as well as
        /// lowercase.
        /// </summary>
        static SizeFloatConverter()
        {

            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Cm, "cm");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Mm, "mm");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Pt, "pt");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.M, "m");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Km, "km");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Inch, Zollzeichen);
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Doc, "doc");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Twip, "twip");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.UsMile, "mi");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Yard, "yd");
            s_unitToString.Add(SizeFloatConverterMeasurementUnit.Foot, "ft");


            s_stringToUnit.Add("cm", SizeFloatConverterMeasurementUnit.Cm);
            s_stringToUnit.Add("centimeter", SizeFloatConverterMeasurementUnit.Cm);
            s_stringToUnit.Add("zentimeter", SizeFloatConverterMeasurementUnit.Cm);

            s_stringToUnit.Add("mm", SizeFloatConverterMeasurementUnit.Mm);
            s_stringToUnit.Add("millimeter", SizeFloatConverterMeasurementUnit.Mm);

            s_stringToUnit.Add("pt", SizeFloatConverterMeasurementUnit.Pt);
            s_stringToUnit.Add("punkt", SizeFloatConverterMeasurementUnit.Pt);

            s_stringToUnit.Add("m", SizeFloatConverterMeasurementUnit.M);

            s_stringToUnit.Add("km", SizeFloatConverterMeasurementUnit.Km);
            s_stringToUnit.Add("meter", SizeFloatConverterMeasurementUnit.M);
            s_stringToUnit.Add("meters", SizeFloatConverterMeasurementUnit.M);
            s_stringToUnit.Add("kilometer", SizeFloatConverterMeasurementUnit.Km);
            s_stringToUnit.Add("kilometers", SizeFloatConverterMeasurementUnit.Km);



            // Several quote-like marks and doubled apostrophes are all accepted as inch, while
            // output for inch is always Zollzeichen.
            s_stringToUnit.Add(Zollzeichen, SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("''", SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("zoll", SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("inch", SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("in", SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("ʺ", SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("‶", SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("′′", SizeFloatConverterMeasurementUnit.Inch);
            s_stringToUnit.Add("ʹʹ", SizeFloatConverterMeasurementUnit.Inch);



            s_stringToUnit.Add("doc", SizeFloatConverterMeasurementUnit.Doc);
            s_stringToUnit.Add("twip", SizeFloatConverterMeasurementUnit.Twip);

            s_stringToUnit.Add("mi", SizeFloatConverterMeasurementUnit.UsMile);
            s_stringToUnit.Add("mile", SizeFloatConverterMeasurementUnit.UsMile);
            s_stringToUnit.Add("miles", SizeFloatConverterMeasurementUnit.UsMile);
            s_stringToUnit.Add("meilen", SizeFloatConverterMeasurementUnit.UsMile);



            s_stringToUnit.Add("yd", SizeFloatConverterMeasurementUnit.Yard);
            s_stringToUnit.Add("yard", SizeFloatConverterMeasurementUnit.Yard);
            s_stringToUnit.Add("yards", SizeFloatConverterMeasurementUnit.Yard);


            s_stringToUnit.Add("ft", SizeFloatConverterMeasurementUnit.Foot);
            s_stringToUnit.Add("foot", SizeFloatConverterMeasurementUnit.Foot);
            s_stringToUnit.Add("fuß", SizeFloatConverterMeasurementUnit.Foot);



        }





    }

    /// <summary>
    /// Stores centimetres; the base constructor's display unit is replaced by the application's
    /// layout unit.
    /// </summary>
    public class SizeFloatConverterCm : SizeFloatConverter
    {
        public SizeFloatConverterCm()
            : base(SizeFloatConverterMeasurementUnit.Cm)
        {
            DisplayUnit = AppDisplaySizeSettings.Current.LayoutUnit;
        }
    }
    public class SizeFloatConverterMm : SizeFloatConverter
    {
        public SizeFloatConverterMm()
            : base(SizeFloatConverterMeasurementUnit.Mm)
        {
            DisplayUnit = AppDisplaySizeSettings.Current.LayoutUnit;
        }
    }

    /// <summary>
    /// Parses like the centimetre converter and widens the float result to double.
    /// </summary>
    public class SizeDoubleConverterCm : SizeFloatConverterCm
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return Convert.ToDouble(base.ConvertFrom(context, culture, value));
        }
    }

    /// <summary>
    /// Still stores centimetres, but the chained constructor's layout unit is replaced by the font
    /// size unit.
    /// </summary>
    public class SizeFloatConverterCmButShowPt : SizeFloatConverterCm
    {
        public SizeFloatConverterCmButShowPt()
        {
            DisplayUnit = AppDisplaySizeSettings.Current.FontSizeUnit;
        }
    }

    public class SizeDoubleConverterCmButShowPt : SizeFloatConverterCmButShowPt
    {
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return Convert.ToDouble(base.ConvertFrom(context, culture, value));
        }
    }

    public class SizeFloatConverterPt : SizeFloatConverter
    {
        public SizeFloatConverterPt()
            : base(SizeFloatConverterMeasurementUnit.Pt)
        {
            DisplayUnit = AppDisplaySizeSettings.Current.FontSizeUnit;
        }
    }

    /// <summary>
    /// Stores points but shows the layout unit, overriding the font size unit set by
    /// SizeFloatConverterPt.
    /// </summary>
    public class SizeFloatConverterPtButShowCm : SizeFloatConverterPt
    {
        public SizeFloatConverterPtButShowCm()
        {
            DisplayUnit = AppDisplaySizeSettings.Current.LayoutUnit;
        }
    }



    /// <summary>
    /// Stores metres; SizeFloatConverterM first sets the geographic unit, which this constructor
    /// replaces by the large-range one.
    /// </summary>
    public class SizeFloatConverterMButShowKm : SizeFloatConverterM
    {
        public SizeFloatConverterMButShowKm()
        {
            DisplayUnit = AppDisplaySizeSettings.Current.LargeRangeGeographicUnit;
        }
    }

    /// <summary>
    /// Stores points and shows zero as the resource caption, which also parses back to 0.
    /// </summary>
    public class SizeFloatConverterPt0AsHaarlinie : SizeFloatConverter
    {
        public SizeFloatConverterPt0AsHaarlinie()
            : base(SizeFloatConverterMeasurementUnit.Pt)
        {
            RepresentationOf0 = Properties.Resources.Haarlinie;
            DisplayUnit = AppDisplaySizeSettings.Current.FontSizeUnit;
        }
    }


    public class SizeFloatConverterKm : SizeFloatConverter
    {
        public SizeFloatConverterKm()
            : base(SizeFloatConverterMeasurementUnit.Km)
        {
            DisplayUnit = AppDisplaySizeSettings.Current.LargeRangeGeographicUnit;
        }
    }


    public class SizeFloatConverterM : SizeFloatConverter
    {
        public SizeFloatConverterM()
            : base(SizeFloatConverterMeasurementUnit.M)
        {
            DisplayUnit = AppDisplaySizeSettings.Current.GeographicUnit;
        }
    }

    public class SizeFloatConverterAutoMetric : SizeFloatConverter
    {
        /// <summary>
        /// The shared Instance is created once; since CheckUnit changes DisplayUnit, every user of
        /// Instance sees the last unit picked.
        /// </summary>
        static SizeFloatConverterAutoMetric()
        {
            SizeFloatConverterAutoMetric.Instance = new SizeFloatConverterAutoMetric();
        }

        public SizeFloatConverterAutoMetric()
            : base(SizeFloatConverterMeasurementUnit.M)
        {
            DisplayUnit = AppDisplaySizeSettings.Current.GeographicUnit;
        }


        /// <summary>
        /// Picks a display unit from the value in metres, the storage unit: with metric settings
        /// 2500 gives km, 0.5 gives cm and 0.0005 gives mm, while values from 1 to 1000 leave
        /// whatever unit an earlier call set. The comparisons use the signed value, and zero or
        /// values not readable as numbers change nothing.
        /// </summary>
        void CheckUnit(object value)
        {
            if (value == null) return;

            double dVal;
            if (!Conversion.LTConvert.TryToDouble(value, out dVal) || dVal == 0)
                return;


            if (AppDisplaySizeSettings.Current.GeographicUnit == SizeFloatConverterMeasurementUnit.M)
            {
                if (dVal > 1000) DisplayUnit = SizeFloatConverterMeasurementUnit.Km;
                // Values below 0.001 go to mm; only the rest below 1 go to cm.
                if (dVal < 0.001) DisplayUnit = SizeFloatConverterMeasurementUnit.Mm;
                else if (dVal < 1) DisplayUnit = SizeFloatConverterMeasurementUnit.Cm;
            }
            else if (AppDisplaySizeSettings.Current.GeographicUnit == SizeFloatConverterMeasurementUnit.Yard)
            {
                // With yard settings only values above 1000 and below 1 switch, to miles and
                // inches; any other geographic unit setting leaves DisplayUnit alone.
                if (dVal > 1000) DisplayUnit = SizeFloatConverterMeasurementUnit.UsMile;
                if (dVal < 1) DisplayUnit = SizeFloatConverterMeasurementUnit.Inch;

            }
 
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            object o = base.ConvertFrom(context, culture, value);

            // If the magnitude changes the display unit, the parsed value is kept as it is; only
            // later display uses the new unit.
            CheckUnit(o);

            return o;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Sizes of either SizeF type show as width × height, each part formatted by a
            // recursive call, so each runs CheckUnit and the two parts may show in different
            // units.
            if (value is System.Drawing.SizeF && destinationType == typeof(string))
            {

                System.Drawing.SizeF sz = (System.Drawing.SizeF)value;
                return string.Format("{0} × {1}", ConvertTo(context, culture, sz.Width, destinationType), ConvertTo(context, culture, sz.Height, destinationType));
            }

            if (value is BriveVik.Drawing.SizeF && destinationType == typeof(string))
            {

                BriveVik.Drawing.SizeF sz = (BriveVik.Drawing.SizeF)value;
                return string.Format("{0} × {1}", ConvertTo(context, culture, sz.Width, destinationType), ConvertTo(context, culture, sz.Height, destinationType));
            }
   

            // Checking first makes the shown unit follow this value's magnitude before base
            // formatting uses DisplayUnit.
            CheckUnit(value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Only code in the same assembly can replace the shared instance.
        /// </summary>
        public static SizeFloatConverterAutoMetric Instance
        {
            get;
            internal set;
        }
    }
}
