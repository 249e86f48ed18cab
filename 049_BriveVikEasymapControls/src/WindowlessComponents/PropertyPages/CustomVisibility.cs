namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    public enum CustomVisibility : int
    {
        /// <summary>
        /// Never visible.
        /// </summary>
        NotVisible,
        
        AlwaysVisible,
        
        /// <summary>
        /// Visibility depends on the map scale.
        /// </summary>
        ScaleDependent,

        // Names used by the analysis pages for the same values.
        Never = NotVisible,
        Always = AlwaysVisible,
        Custom = ScaleDependent
    }
}
