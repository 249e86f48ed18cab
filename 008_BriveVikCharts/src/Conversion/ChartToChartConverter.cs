/*
 * Converts one BaseOneDimChart into another chart type by creating the target type and copying
 * every public property that has the same name, is readable on the source and is writable on the
 * target. ICloneable values are cloned before copying. SizingModel and SizeValueCalculation are
 * left out when the target does not allow users to change them. When MaintainSizeForThisData is
 * set before ConvertTo, the source's chart size for those data is measured first. After copying,
 * the target's ReferenceSize is rescaled so the same data give the same size.
 */
using System;
using BriveVik.Charts;
using System.ComponentModel;
using System.Reflection;

namespace BriveVik.Charts.Conversion
{
    public class ChartToChartConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Acceptance is decided by TypeHelpers.MatchType against BaseOneDimChart.
            return BriveVik.Common.Utilities.TypeHelpers.MatchType(sourceType, typeof(BaseOneDimChart));
        }


        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            BaseOneDimChart sourceChart = value as BaseOneDimChart;
            if (sourceChart == null)
                return null;
            
            // A destination that is not a chart type falls back to the base TypeConverter
            // behaviour.
            if (destinationType == null || !typeof(BaseOneDimChart).IsAssignableFrom(destinationType))
                return base.ConvertTo(context, culture, value, destinationType);
            // Activator needs a public parameterless constructor, and this call sits outside the
            // try block below.
            BaseOneDimChart chart = Activator.CreateInstance(destinationType) as BaseOneDimChart;
            if (chart == null)
                return null;
            
            // For the same type the source instance itself is returned, not a copy, and the new
            // instance is dropped.
            if (sourceChart.GetType() == chart.GetType())
                return sourceChart;

            // The size is measured before copying, while the data still match the source's
            // settings; double.MaxValue means nothing was saved.
            double savedSize = SaveSize(sourceChart);

            try
            {
                PropertyInfo[] props = sourceChart.GetType().GetProperties() as PropertyInfo[];
                foreach (var prop in props)
                {
                    // Properties are matched by name only, so a SetValue with an incompatible type
                    // throws, and the catch below then returns null.
                    var newProp = chart.GetType().GetProperty(prop.Name);
                    if (newProp != null)
                        if (newProp.CanWrite && prop.CanRead)
                        {
                            object val = prop.GetValue(sourceChart, null);
                            // Cloning keeps the two charts from sharing mutable property objects.
                            if (val is ICloneable)
                                val = (val as ICloneable).Clone();
                            
                            if (newProp.Name == "SizingModel" &&
                                chart.AllowUserChangeSizingModel() == false)
                                continue;

                            // If the target cannot read the size value from the data, the last
                            // element is removed from MaintainSizeForThisData. For example, [3, 5,
                            // 8] becomes [3, 5]. The shortened array stays set for later
                            // conversions, and an empty array makes the resize throw, which leads
                            // to null.
                            if (newProp.Name == "SizeValueCalculation" &&
                                chart.AllowUserSizeValueCalculation() == false)
                            {

                                // Angezeigte md-Daten auf neuem Chart nicht mehr verfügbar:
                                // Entfernung zugehöriges Nichtmaßstabskonforme md-Verhältnis
                                if (Equals(val, ChartSizeDataInputModes.LastValueIsSizeValue) &&
                                    MaintainSizeForThisData != null)
                                {
                                    Nullable<double>[] data = MaintainSizeForThisData;
                                    Array.Resize(ref data, MaintainSizeForThisData.Length - 1);
                                    MaintainSizeForThisData = data;
                                }

                                continue;
                            }

                            newProp.SetValue(chart, val, null);
                        }
                }
            }
            catch { return null; }
            // Restoring runs after copying, so the copied ReferenceSize is the one that gets
            // rescaled.
            RestoreSize(chart, savedSize);
            return chart;
        }

        /// <summary>
        /// Wenn beim ConvertTo die Größe beibehalten werden soll, 
        /// dann müssen hier die Daten gesetzt sein.
        /// </summary>
        public Nullable<double>[] MaintainSizeForThisData { get; set; }

        private double SaveSize(BaseOneDimChart chart)
        {
            if (MaintainSizeForThisData == null)
                return double.MaxValue;

            // This is the source's size for the kept data, which RestoreSize later compares
            // against.
            return chart.GetChartSize(MaintainSizeForThisData);

        }

        private void RestoreSize(BaseOneDimChart chart, double savedSize)
        {
            // Nothing is done when no data were set or when SaveSize stored its double.MaxValue
            // marker.
            if (MaintainSizeForThisData == null || savedSize == double.MaxValue)
                return;

            //Mittlerweile enthält der neu angelegte Chart eine Default-
            //Skalierung, obwohl die alten Daten und der alte Chart eine MD haben.
            //Die einfachere und schnellere Lösung ist hier, die Skalierung auf den neuen
            //Chart umzurechnen.

            var autoUpdate = chart as IAutoUpdateChartSettings;
            // Such charts first recompute their scaling from the data sum, so the new size below
            // reflects that scaling.
            if (autoUpdate != null)
            {
                var summe = BaseOneDimChart.GetSumme(MaintainSizeForThisData);
                autoUpdate.AutoUpdateChartSettingsFixed(summe);
            }

            double newSize = chart.GetChartSize(MaintainSizeForThisData);
            // A zero size is skipped to avoid dividing by zero.
            if (newSize != 0)
            {
                // For example, a saved size of 40 and a new size of 20 give f = 2, which doubles
                // ReferenceSize.
                double f = savedSize / newSize;
                chart.ReferenceSize *= f;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // A null destination is refused before TypeHelpers.MatchType is called.
            if (destinationType == null)
                return false;
            
            return BriveVik.Common.Utilities.TypeHelpers.MatchType(destinationType, typeof(BaseOneDimChart));
        }
    }
}
