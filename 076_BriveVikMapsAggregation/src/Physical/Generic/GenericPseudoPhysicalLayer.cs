using System.Collections.Generic;

using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Physical.Generic
{
    /// <summary>
    /// Physischer Layer, der keine Datei hat, sondern eine Struktur des Dokuments (Aggregationsstruktur,
    /// Punktstruktur) als Layer einer physischen Karte zeigt. Die logischen Layer liefert die Ableitung.
    /// </summary>
    /// <typeparam name="T">Art der Struktur</typeparam>
    public abstract class GenericPseudoPhysicalLayer<T> : IPhysicalLayer where T : class
    {
        private readonly T m_structure;
        private readonly IPhysicalMap m_physicalMap;

        protected GenericPseudoPhysicalLayer(T structure, IPhysicalMap pm)
        {
            m_structure = structure;
            m_physicalMap = pm;
        }

        /// <summary>
        /// Die Struktur, die dieser Layer zeigt
        /// </summary>
        public T Structure
        {
            get { return m_structure; }
        }

        public abstract IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args);

        public virtual string ID
        {
            get { return Name; }
        }

        public virtual string Name
        {
            get { return m_structure == null ? string.Empty : m_structure.ToString(); }
        }

        public IPhysicalMap PhysicalMap
        {
            get { return m_physicalMap; }
        }
    }
}
