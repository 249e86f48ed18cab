namespace BriveVik.Easymap.Controls.WindowlessComponents.Interfaces
{
    /// <summary>
    /// Gruppenzugehörigkeit für die Sichtbarkeit.
    /// </summary>
    public interface IVisibilityGroup
    {
        /// <summary>
        /// Group name for exclusive visibility.
        /// </summary>
        string GroupExclusive { get; set; }

        /// <summary>
        /// Group name for uniform visibility.
        /// </summary>
        string GroupUniform { get; set; }
    }
}
