using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Data;

    /// <summary>
    /// Factory die aus IGeographicStructures IEnumberable erstellen (IList, ITypedList, etc.)
    /// </summary>
    public class GeneralListFactory
    {
        /// <summary>
        /// Singleton Instance
        /// </summary>
        public static GeneralListFactory Instance = new GeneralListFactory();

        /// <summary>
        /// Holds the cached lists for singleton mode, keyed by structure; entries are never removed
        /// here, so each cached structure stays referenced by the singleton.
        /// </summary>
        private readonly Dictionary<IGeographicStructure, IList>
            createdLists = new Dictionary<IGeographicStructure, IList>();

        /// <summary>
        /// Erstellt ein Datenobjekt einer angegebenen <see cref="IGeographicStructure">IGeographicStructure</see>
        /// </summary>
        /// <param name="gs">Die <see cref="IGeographicStructure">IGeographicStructure</see></param>
        /// <param name="bSingleton">Gibt an, ob ein gecachtes Objekt im Singletonmodus(bereitgestellt wird) soll</param>
        /// <returns>Ein Datenobjekt auf der Datenstruktur</returns>
        public IList CreateFor(IGeographicStructure gs, bool bSingleton)
        {
            // Without singleton mode, every call builds a new data source, and callers never share
            // state.
            if (!bSingleton)
            {
                var llds = new LogicalLayerDataSource(gs);
                llds.AutoGenerateColumns();
                return llds;
            }

            IList list;
            // In singleton mode the first request per structure builds and caches the data source;
            // later calls return that same instance, whose columns were generated only once.
            if (createdLists.TryGetValue(gs, out list) == false)
            {
                var llds = new LogicalLayerDataSource(gs);
                llds.AutoGenerateColumns();
                list = llds;
                createdLists[gs] = list;
            }

            return list;
        }
    }
