/*
 * Produces the 1-based value class of a classified feature's value, in a double column formatted
 * with no decimal places. Empty values and classless classifications yield DBNull.
 * HideIfKlassenlos hides the column when the feature's classification is classless.
 */
using System;
using System.ComponentModel;
using BriveVik.Classify;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.FormatSettings;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
    /// <summary>
    /// Für den Index der zugeordneten Werteklasse
    /// </summary>
    internal class WerteklasseIndexColumn : BaseKlassifizierungColumn
    {
        public WerteklasseIndexColumn()
            : base(typeof(double))
        {
            // Zero decimals are set only when the default double format is a floating-point
            // format. A format that is not a TypeConverter leaves TypeConverter null.
            var fmt = FormatSettingsProvider.Current.GetDefaultFormatSetting(this.DataType).CloneTyped<IFormatSetting>();
            var toFmt = fmt as FliesskommazahllFormatSetting;
            if (toFmt != null)
            {                
                toFmt.Dezimalstellen = 0;
            }
            this.TypeConverter = fmt as TypeConverter;
        }

        protected override Type GetResultType()
        {
            return typeof(double);
        }

        protected override object GetResultValue(Klassifizierung k, object wert)
        {
            if (wert.IsNullOrDBNullOrEmptyString())
                return DBNull.Value;

            if (!k.Klassenlos)
            {
                int zkIdx = k.AnalyseIndex(wert);
                // The class index is shifted by one so that the first class shows as 1; for
                // example, index 2 becomes 3.
                return (zkIdx + 1);
            }
            else
            {
                return DBNull.Value;
            }
        }

        public void HideIfKlassenlos()
        {
            var k = KlassifizierteAnalyseImplementationProvider?.AnalysisImplementation?.GetKlassifizierung(EditedFeatureIndex);
            // Returns without change when the provider, implementation or classification is
            // missing, or when the classification has classes. This method never makes the column
            // visible.
            if (k == null || !k.Klassenlos)
                return;
            this.Visible = false;
        }
    }
}
