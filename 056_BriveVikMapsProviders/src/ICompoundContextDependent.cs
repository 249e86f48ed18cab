using System.Collections.Generic;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Layer that draws depending on the other layers of its compound layer (text layers avoiding
    /// borders, symbols beside areas...).
    /// </summary>
    public interface ICompoundContextDependent
    {
        /// <summary>
        /// Informiert die Ebene über benachbarte Ebenen.
        /// </summary>
        IEnumerable<ILogicalLayer> LayersNearby { get; set; }
    }

    /// <summary>
    /// State of a layer nearby as seen by its compound layer.
    /// </summary>
    public interface ICompoundContextInfos
    {
        bool EffectiveVisible { get; }

        /// <summary>
        /// Whether <see cref="EffectiveVisible"/> is known for certain.
        /// </summary>
        bool IsEffectiveVisibleReliable { get; }

        bool Deleted { get; }
    }
}
