/*
 * Walks the base-layer links between aggregation structures of one document. Going up, it follows
 * each structure's BaseLayer. Going down, it scans the document's AggregationStructureManager for
 * structures whose BaseLayer is the given structure.
 */
using System.Collections.Generic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Components;

public class AggregationDependencies
{
    private EMDocument m_doc;

    public AggregationDependencies(EMDocument doc)
    {
        Document = doc;
    }

    public EMDocument Document { get => this.m_doc; set => this.m_doc = value; }

    /// <summary>
    /// Yields the direct base layer first. It keeps climbing while that base is itself an
    /// aggregation structure, so the last item yielded is the first base that is not one.
    /// </summary>
    private IEnumerable<IGeographicStructure> GetParentsRecursive(AggregationStructure ast)
    {
        yield return ast.BaseLayer;
        if (ast.BaseLayer is AggregationStructure ast2)
        {
            foreach (var parent2 in GetParentsRecursive(ast2))
            {
                yield return parent2;
            }
        }
    }

    private IGeographicStructure GetParent(AggregationStructure ast)
    {
        return ast.BaseLayer;
    }

    /// <summary>
    /// Depth-first: each direct child is yielded just before its own descendants, and every level
    /// rescans the whole Strukturen list.
    /// </summary>
    private IEnumerable<AggregationStructure> GetChildsRecursive(AggregationStructure ast)
    {
        foreach (var st in Document.AggregationStructureManager.Strukturen)
        {
            if (st.BaseLayer == ast)
            {
                yield return st;
                foreach (var child in GetChildsRecursive(st))
                {
                    yield return child;
                }
            }
        }
    }

    private IEnumerable<AggregationStructure> GetChilds(AggregationStructure ast)
    {
        foreach (var st in Document.AggregationStructureManager.Strukturen)
        {
            if (st.BaseLayer == ast)
            {
                yield return st;
            }
        }
    }
}
