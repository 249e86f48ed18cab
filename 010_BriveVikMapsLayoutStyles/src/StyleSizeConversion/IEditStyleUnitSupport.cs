using System.Linq;

namespace BriveVik.Maps.Layout.Styles.StyleSizeConversion
{
    /// <summary>
    /// Suggests a size scale factor when the rendering unit changes from oldUnit to newUnit.
    /// </summary>
    public interface IEditStyleUnitSupport
    {
        /// <summary>
        /// V13 scaling support - try to propose scaling based on the given rendering size unit.
        /// </summary>
        /// <param name="oldUnit">The unit to convert from.</param>
        /// <param name="newUnit">The unit to convert to (the present rendering setting).</param>
        /// <returns>The factor to use for newUnit based sizes.</returns>
        float ProposeScaleForUnitChange(Units oldUnit, Units newUnit);
    }
}
