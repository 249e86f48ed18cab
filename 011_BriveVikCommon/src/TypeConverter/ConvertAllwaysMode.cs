namespace BriveVik.Common.TypeConverter {
    public enum ConvertAllwaysMode {
        /// <summary>
        /// No TypeConverter settings, the default behaviour is used
        /// </summary>
        None,

        Allways,

        Never
    }
}
