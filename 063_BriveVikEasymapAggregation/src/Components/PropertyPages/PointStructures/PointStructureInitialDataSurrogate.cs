/*
 * Shows the informational initialization data of a point structure as a nested object under the
 * Basisdaten category. The static constructor registers the type with
 * LtPropertySpecTypeDescriptionProvider before the first instance is used, so its attributes take
 * effect.
 */
using System.Xml.Serialization;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.Components.PointStructures;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages.PointStructures
{
    /// <summary>
    /// Schreibgeschützte Angaben, aus welcher Tabelle die Punkte einer Punktstruktur übernommen wurden.
    /// </summary>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public class PointStructureInitialDataSurrogate
    {
        protected EMPointStructure m_struktur;

        static PointStructureInitialDataSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PointStructureInitialDataSurrogate));
        }

        public PointStructureInitialDataSurrogate(EMPointStructure struktur) { m_struktur = struktur; }

        [CategoryRes(typeof(PropertyPages_Resources), "Basisdaten")]
        [LtNestedObject]
        public IXmlSerializable PointStructureInitializationData
        {
            // Getter only: it reads through to the structure on every access, and nothing is
            // cached here.
            get { return m_struktur.InformationalPointStructureInitializationData; }
        }
    }
}
