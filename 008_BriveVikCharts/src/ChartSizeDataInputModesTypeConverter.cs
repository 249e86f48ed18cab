namespace BriveVik.Charts {
    /// <summary>
    /// Für <see cref="ChartSizeDataInputModes"/> als UI-Steuerelement
    /// </summary>
    public class ChartSizeDataInputModesTypeConverter : Common.TypeConverter.KlartextTypeConverter {
        /// <summary>
        /// Ct.
        /// </summary>
        public ChartSizeDataInputModesTypeConverter()
            : base(new object[] { ChartSizeDataInputModes.Default, ChartSizeDataInputModes.LastValueIsSizeValue },
                new string[] { Charts.SizeValueCalculations_Default, Charts.SizeValueCalculations_LastValueIsSizeValue }) { }
    }
}
