/*
 * Holds the ordered list of geographic layers built from a structure hierarchy, one CGeoEbeneExt
 * per structure. It maps between list positions and layer IDs, and it lets callers walk the layers
 * with a CGeoEnumerator cursor. Init numbers the layers so that structure index i gets ID Length −
 * i. GeoIDToStructureIndex inverts that, while the list length matches the structure count. As a
 * result, enumeration by ID starting at 1 visits the list from its last entry down to entry 0, the
 * entry GetFeinsteEbene returns.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;


public class CGeographie : IDisposable
{

    /// <summary>
    /// Area-index marker that is all bits set.
    /// </summary>
    public const uint IDX_NULL = 0xffffffff;

    /// <summary>
    /// Index 0 is the unassigned area. CStdoDistrictMatching relies on this value to mean that a
    /// location has not yet been claimed.
    /// </summary>
    public const uint IDX_UNASSIGNED = 0;

    private MStructureHierarchy? m_sh;
    private List<CGeoEbeneExt> m_ebenen = [];

    public CGeographie(MStructureHierarchy sh)
    {
        this.m_sh = sh;
        this.Init();
    }

    public CGeographie(IGeographicStructure gs)
    {
        m_sh = new MStructureHierarchy();
        m_sh.Structures = new IGeographicStructure[1];
        m_sh.Structures[0] = gs;
        Init();
    }

    /// <summary>
    /// Here the IDs count up from 0 in the order the layers are enumerated.
    /// </summary>
    public CGeographie(IEnumerable<ILogicalBorderLayer> topoLayers)
    {
        m_ebenen.Clear();
        ushort id = 0;
        foreach (var layer in topoLayers)
        {
            m_ebenen.Add(new CGeoEbeneExt(this, id, layer));
            id++;
        }
    }

    public void Dispose()
    {
        this.m_ebenen = null!;
        this.m_sh = null;
    }

    private void Init()
    {
        if (this.GetStructureHierarchy() == null)
            throw new System.InvalidOperationException("m_sh == nullptr");
        if (this.GetStructureHierarchy().Structures == null)
            throw new System.InvalidOperationException("m_sh->Structures == nullptr");

        this.m_ebenen = [];

        // With three structures, indices 0, 1 and 2 get IDs 3, 2 and 1.
        for (var i = 0; i < this.GetStructureHierarchy().Structures.Length; i++)
        {
            this.m_ebenen.Add(new CGeoEbeneExt(this, this.StructureIndexToGeoID(i), this.GetStructureHierarchy().Structures[i]));
        }
    }

    public MStructureHierarchy? GetStructureHierarchy()
    {
        var sh = this.m_sh;
        return sh;
    }

    /// <summary>
    /// With three layers, ID 3 maps to index 0 and ID 1 maps to index 2.
    /// </summary>
    public int GeoIDToStructureIndex(int dw)
    {
        return this.m_ebenen.Count - dw;
    }

    public int StructureIndexToGeoID(int dw)
    {
        return this.m_sh.Structures.Length - dw;
    }

    public CGeoEbeneExt GetFeinsteEbeneRestricted()
    {
        return this.m_ebenen[0];
    }

    public CGeoEbeneExt GetFeinsteEbene()
    {
        return this.m_ebenen[0];
    }

    public CGeoEbeneExt GetZweitFeinsteEbene()
    {
        return this.m_ebenen[1];
    }

    public int GetEbenenCount()
    {
        return this.m_ebenen.Count;
    }

    public int GetAreaEbenenCount()
    {
        return this.m_ebenen.Count;
    }

    /// <summary>
    /// With bIsID, the value is converted to a list index, and an index past the end gives null.
    /// Otherwise the first layer whose Grenztyp matches is returned, or null if there is none.
    /// </summary>
    public CGeoEbeneExt? GetEbene(int wGrenztyp, bool bIsID = false)
    {
        if (bIsID)
        {
            var idx = this.GeoIDToStructureIndex(wGrenztyp);
            return idx >= this.m_ebenen.Count ? null : this.m_ebenen[idx];
        }

        for (var i = 0; i < this.m_ebenen.Count; i++)
        {
            if (this.m_ebenen[i].GetGrenztyp() == wGrenztyp)
            {
                return this.m_ebenen[i];
            }
        }
        return null;
    }

    public CGeoEbeneExt? GetFirstAreaEbene(ref CGeoEnumerator e, bool bDrawingOrder = false)
    {
        e.Reset();
        BriveVik.Common.Logging.TraceHelper.Assert(e.GetPos() == 0, false);
        return GetNextAreaEbene(ref e);
    }

    /// <summary>
    /// The cursor is incremented before it is used, so the first call reads ID 1. The ID equal to
    /// the layer count maps to index 0 and is the last to be returned.
    /// </summary>
    public CGeoEbeneExt? GetNextAreaEbene(ref CGeoEnumerator e)
    {
        e.Inc();

        if (e.GetPos() <= GetEbenenCount())
            return GetEbene(e.GetPos(), bIsID: true);
        else
            return null;
    }

    /// <summary>
    /// The bounds come from the physical map of structure 0. An empty structure array throws.
    /// </summary>
    public RectangleF GetGstv()
    {
        if (this.m_sh.Structures.Length == 0)
        {
            throw new System.InvalidOperationException();
        }

        return this.m_sh.Structures[0].PhysicalLayer.PhysicalMap.Bounds;
    }
}
