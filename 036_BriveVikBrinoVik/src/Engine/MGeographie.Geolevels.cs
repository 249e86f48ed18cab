namespace BriveVik.BrinoVik
{
    public partial class MGeographie
    {
        /// <summary>
        /// The PROJ.4 settings the engine holds for maps of a geo level (data version). The
        /// stand-in has no such table, so there are none (null) for every level; callers then
        /// find no level by its projection.
        /// </summary>
        public static string GetProj4SettingsForGeolevel(uint geolevel)
        {
            return null;
        }
    }
}
