/*
 * Counts, per data source, how many wrappers currently hold it, in a static dictionary shared by
 * all instances. Begin collects the distinct data sources of the document's structures, increments
 * each count and remembers those sources. End releases exactly the remembered sources and removes
 * an entry once its count reaches zero. Example: two wrappers begin over the same source, giving
 * 2; the first End leaves 1, and the second drops it to 0 and removes the key.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.Assignment;

internal class DisableEventsOnVisualOutputListsWrapper
{
    public DisableEventsOnVisualOutputListsWrapper(EMDocument doc)
    {
        m_doc = doc;
    }


    /// <summary>
    ///  Die Liste der Datenlisten die sich im Rendering befinden
    /// </summary>
    private IEnumerable<DataSourceBase> VisualOutputDataSources
    {
        get
        {
            // The foreach casts each structure to EMAggregationStructureComponent, so every
            // structure must be one. A structure can yield two sources: its own list and its
            // reference's invariant data source.
            foreach (EMAggregationStructureComponent X in m_doc.AggregationStructureManager.Strukturen)
            {
                // Suche nach datensourcen in den Strukturen
                IDataSourceSource? t = X as IDataSourceSource;
                DataSourceBase? L = t?.GetList() as DataSourceBase;
                if (L != null)
                {
                    yield return L;
                }

                if (X.Reference is EMDataSourceReference E && E.InvariantDataSource != null)
                {
                    yield return E.InvariantDataSource;
                }
            }
        }
    }



    public void Begin()
    {
        // Distinct stops a source that two structures yield from being counted twice by one
        // wrapper.
        var X = VisualOutputDataSources.Distinct();
        foreach (var Y in X)
        {
            if (!s_disableRefCounts.ContainsKey(Y))
            {
                s_disableRefCounts[Y] = 0;
            }
            s_disableRefCounts[Y]++;

            m_dataSourceDisabledEvents.Push(Y);
        }
    }

    public void End()
    {
        var L = new List<DataSourceBase>();
        while (m_dataSourceDisabledEvents.Count() > 0)
        {
            var ds = m_dataSourceDisabledEvents.Pop();
            s_disableRefCounts[ds]--;
            if (s_disableRefCounts[ds] == 0)
            {
                L.Add(ds);
                s_disableRefCounts.Remove(ds);
            }
        }
    }

    private static Dictionary<DataSourceBase, int> s_disableRefCounts = []; // Gesamtzahl der zurzeit disablierten Referenzen
    private Stack<DataSourceBase> m_dataSourceDisabledEvents = new Stack<DataSourceBase>();
    private EMDocument m_doc;
}
