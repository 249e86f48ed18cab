/*
 * Multimap from keys of type T1 to lists of T2 values, with duplicates allowed. Lists are created
 * on the first AddRelation for a key. A key is dropped when its last value is removed by
 * RemoveRelation, or all at once by RemoveRelations. Lookups for unknown keys return null, false
 * or 0 rather than throwing.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using System;
using System.Collections.Generic;

internal class CRelationBag<T1, T2>
{
    /// <summary>
    /// Values are stored as object and cast back to List&lt;T2&gt; in GetRelationArray.
    /// </summary>
    private Dictionary<T1, object?> m_relationMap = [];

    public CRelationBag()
    {
    }

    public bool IsEmpty()
    {
        return this.m_relationMap.IsEmpty();
    }

    public void Clear()
    {
        foreach (var key in new List<T1>(this.m_relationMap.Keys))
            this.m_relationMap[key] = null;
        this.m_relationMap.RemoveAll();
    }

    public void AddRelation(T1 d1, T2 d2)
    {
        var v = this.GetRelationArray(d1);

        if (v != null)
        {
            v.Add(d2);
        }
        else
        {
            m_relationMap[d1] = v = new List<T2>
            {
                d2,
            };
        }
    }

    public bool RemoveRelation(T1 d1, T2 d2)
    {
        var v = this.GetRelationArray(d1);
        if (v == null)
        {
            return false;
        }

        for (var i = 0; i < v.GetSize(); i++)
        {
            // Equals is called on the stored element, so a null stored value would throw here.
            if (v.GetAt(i)!.Equals(d2))
            {
                // Only the first equal value is removed. A pair added twice needs two calls to
                // disappear.
                v.RemoveAt(i);
                if (v.IsEmpty())
                {
                    this.m_relationMap.RemoveKey(d1);
                }

                return true;
            }
        }

        return false;
    }

    public bool RemoveRelations(T1 d1)
    {
        var v = this.GetRelationArray(d1);

        if (v == null)
        {
            return false;
        }

        this.m_relationMap.RemoveKey(d1);
        return true;
    }

    public bool ExistRelation(T1 d1, T2 d2)
    {
        var v = this.GetRelationArray(d1);
        if (v == null)
        {
            return false;
        }

        for (var i = 0; i < v.GetSize(); i++)
        {
            if (v.GetAt(i)!.Equals(d2))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the stored list instance itself, so changes made by the caller affect the bag.
    /// </summary>
    public List<T2>? GetRelations(T1 d1)
    {
        var v = this.GetRelationArray(d1);

        if (v == null)
        {
            return null;
        }

        return v;
    }

    public int GetRelationsCount(T1 d1)
    {
        var v = this.GetRelationArray(d1);
        if (v == null)
        {
            return 0;
        }
        else
        {
            return v.GetSize();
        }
    }

    protected List<T2>? GetRelationArray(T1 d1)
    {
        if (m_relationMap.ContainsKey(d1))
            return (List<T2>?)m_relationMap[d1];
        return null;
    }
}
