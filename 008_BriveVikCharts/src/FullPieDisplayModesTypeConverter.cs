namespace BriveVik.Charts {
    /// <summary>
    /// Für <see cref="FullPieDisplayModes"/> im UI
    /// </summary>
    public class FullPieDisplayModesTypeConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter {
        /// <summary>
        /// Ct.
        /// </summary>
        public FullPieDisplayModesTypeConverter()
            : base(new object[] { FullPieDisplayModes.DisplayNotch, FullPieDisplayModes.Circle },
                    new string[] { Charts.FullPieDisplayModes_DisplayNotch, Charts.FullPieDisplayModes_Circle }) { }
    }

}
