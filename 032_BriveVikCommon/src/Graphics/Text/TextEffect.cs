using System.ComponentModel;

namespace BriveVik.Common.Graphics.Text
{
    /// <summary>
    ///     Enumeration provides set of effects for drawing text.
    /// </summary>
    [TypeConverter(typeof(TextEffectTypeConverter))]
    public enum TextEffect
    {
        /// <summary>
        /// None effect applied
        /// </summary>
        None = 0,
        /// <summary>
        /// Halo effect has been applied
        /// </summary>
        Halo = 1,
        /// <summary>
        /// Shadow effect has been applied
        /// </summary>
        Shadow = 2
    }
}
