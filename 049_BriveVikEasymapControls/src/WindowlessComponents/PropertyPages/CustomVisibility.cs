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
        ScaleDependent
    }
}
