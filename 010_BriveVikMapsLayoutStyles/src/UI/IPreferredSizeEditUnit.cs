namespace BriveVik.Maps.Layout.Styles.UI
{
    /// <summary>
    /// V12.x Interface implemented by all edit surrogates that may provide a style template - to
    /// expose the prefarred unit to use.
    /// This should ensure, that the user wants to modify a parameter of the preferred unit, unless
    /// he decides actively to change it.
    /// </summary>
    public interface IPreferredSizeEditUnit
    {
        /// <summary>
        /// Get the preferred unit for editing size properties
        /// </summary>
        Units GetPreferredSizeEditUnit();
    }
}
