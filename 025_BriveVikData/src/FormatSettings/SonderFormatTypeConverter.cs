/*
 * Supplies the selectable special number formats with their display texts to KlartextTypeConverter
 * as two arrays matched by position. After the base is set up, the display size settings current
 * at construction are read once. Metric length and area texts are then replaced with yard or mile
 * texts where those units are configured. ChangeDescription finds a format's position in m_Values
 * and overwrites the text at the same position in m_Descriptions.
 */
using System;


using BriveVik.Data.Common.FormatSettings;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Logging;

namespace BriveVik.Data.FormatSettings
{
	public class SonderformatTypeConverter:KlartextTypeConverter
	{
        /// <summary>
        /// Both arrays hold 23 entries and pair by index: MeterAutoFormat is at index 6 and
        /// FmtMeterAuto is also at index 6. Adding a value therefore needs its description at the
        /// same index. The three ISBN texts are fixed literals, not resources.
        /// </summary>
        public SonderformatTypeConverter()
            : base(
 new object[]
        { 
            SonderformatType.Tausend ,
            SonderformatType.Millionen,
            SonderformatType.Milliarden ,
			SonderformatType.GradDDMMSS ,
			SonderformatType.GradDezimal ,
            SonderformatType.GradAutoFormat,

            SonderformatType.MeterAutoFormat,
            SonderformatType.Meter ,
			SonderformatType.Kilometer ,
			SonderformatType.Quadratmeter ,
			SonderformatType.Quadratkilometer ,
            SonderformatType.KilometerAlsKilometer,  
            SonderformatType.KilometerAlsMeter,
            SonderformatType.QuadratkilometerAlsQuadratkilometer,
            SonderformatType.QuadratkilometerAlsQuadratmeter,
 
 
 
            SonderformatType.ISBN_A ,
            SonderformatType.ISBN_B ,
            SonderformatType.ISBN_C ,

SonderformatType.SekundenAlsSekunden,
SonderformatType.SekundenAlsStunden,
SonderformatType.SekundenAlsMinuten,
SonderformatType.SekundenAlsTimespan,
SonderformatType.SekundenAlsUhrzeit,

      
        }
 , new string[]
 {
                Common.FormatSettings.FormatSettings_Resources.FmtTausend,
                Common.FormatSettings.FormatSettings_Resources.FmtMillionen,
                Common.FormatSettings.FormatSettings_Resources.FmtMilliarden,
                Common.FormatSettings.FormatSettings_Resources.FmtGradDDMMSS,
                Common.FormatSettings.FormatSettings_Resources.FmtGradDezimal,
                Common.FormatSettings.FormatSettings_Resources.FmtGradAuto,
    
                Common.FormatSettings.FormatSettings_Resources.FmtMeterAuto,
                Common.FormatSettings.FormatSettings_Resources.FmtMeter,
                Common.FormatSettings.FormatSettings_Resources.FmtKilometer,
                Common.FormatSettings.FormatSettings_Resources.FmtQuadratmeter,
                Common.FormatSettings.FormatSettings_Resources.FmtQuadratkilometer,
                Common.FormatSettings.FormatSettings_Resources.FmtKilometerAlsKilometer,
                Common.FormatSettings.FormatSettings_Resources.FmtKilometerAlsMeter,
                Common.FormatSettings.FormatSettings_Resources.FmtQuadratkilometerAlsQuadratkilometer,
                Common.FormatSettings.FormatSettings_Resources.FmtQuadratkilometerAlsQuadratmeter,
  
  
  
                "ISBN x-xxx-xxxxxx-x",
                "ISBN x-xxxx-xxxx-x",
                "ISBN x-xxxxx-xxx-x",
Common.FormatSettings.FormatSettings_Resources.FmtSekunden,
Common.FormatSettings.FormatSettings_Resources.FmtStunden,
Common.FormatSettings.FormatSettings_Resources.FmtMinuten, 
Common.FormatSettings.FormatSettings_Resources.FmtTimespan, 
Common.FormatSettings.FormatSettings_Resources.FmtTime, 
 })


        {
            // Runs once per instance, so a later change of the display settings does not reach an
            // existing converter.
            HandleNonMetric();
        }

        private void HandleNonMetric()
        {
            AppDisplaySizeSettings sett = AppDisplaySizeSettings.Current;
            // Metres keep the default texts; yards replace five entries: metre, square metre,
            // kilometre as metre, square kilometre as square metre and the metre auto format.
            if (sett.GeographicUnit != SizeFloatConverterMeasurementUnit.M)
            {
                if (sett.GeographicUnit == SizeFloatConverterMeasurementUnit.Yard)
                {
                    ChangeDescription(SonderformatType.Meter, Common.FormatSettings.FormatSettings_Resources.FmtYard);
                    ChangeDescription(SonderformatType.Quadratmeter, Common.FormatSettings.FormatSettings_Resources.FmtSqareYard);
                    ChangeDescription(SonderformatType.KilometerAlsMeter, Common.FormatSettings.FormatSettings_Resources.FmtKilometerAlsYard);
                    ChangeDescription(SonderformatType.QuadratkilometerAlsQuadratmeter, Common.FormatSettings.FormatSettings_Resources.FmtQuadratkilometerAlsSquareYard);
                    ChangeDescription(SonderformatType.MeterAutoFormat, Common.FormatSettings.FormatSettings_Resources.FmtUSAutoformat);

                }
                else
                {
                    // Any other non-metric unit keeps the metric texts and is only reported
                    // through TraceHelper.Assert.
                    TraceHelper.Assert(false, "Für diese Einstellung liegen keine Bezeichnungen vor", false);
                }
            }

            // The large-range unit is checked separately, so yards with kilometres or metres with
            // miles each change only their own group of entries.
            if (sett.LargeRangeGeographicUnit != SizeFloatConverterMeasurementUnit.Km)
            {
                if (sett.LargeRangeGeographicUnit == SizeFloatConverterMeasurementUnit.UsMile)
                {
                    // Four kilometre-based entries get mile texts; the auto format is left to the
                    // small-range branch above.
                    ChangeDescription(SonderformatType.Kilometer, Common.FormatSettings.FormatSettings_Resources.FmtMiles);
                    ChangeDescription(SonderformatType.Quadratkilometer, Common.FormatSettings.FormatSettings_Resources.FmtSquareMiles);
                    ChangeDescription(SonderformatType.KilometerAlsKilometer, Common.FormatSettings.FormatSettings_Resources.FmtKilometerAlsMiles);
                    ChangeDescription(SonderformatType.QuadratkilometerAlsQuadratkilometer, Common.FormatSettings.FormatSettings_Resources.FmtQuadratkilometerAlsSquareMiles);
               }
                else
                {
                    TraceHelper.Assert(false, "Für diese Einstellung liegen keine Bezeichnungen vor", false);
                }
            }
        }

        /// <summary>
        /// Replaces the display name of one format type; types not in the list stay unchanged.
        /// </summary>
        private void ChangeDescription(SonderformatType type, string description)
        {
            // Example: Meter is at index 7, so m_Descriptions[7] receives the yard text. A type
            // not in m_Values gives -1 and is skipped. The length check skips an index beyond the
            // end of the description array.
            int index = Array.IndexOf(m_Values, type);
            if (index >= 0 && index < m_Descriptions.Length)
                m_Descriptions[index] = description;
        }
	}
}
