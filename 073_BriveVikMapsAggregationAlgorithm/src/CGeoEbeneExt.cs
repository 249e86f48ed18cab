/*
 * Extends a geographic layer with editing operations on its areas. AddArea registers a new
 * district record in the layer's aggregation structure and returns the new area's index.
 * SetAreatext renames the element at an area index. An empty text restores the structure's default
 * name. SetTabletext and SetAreasymbol both delegate to SetAreatext.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using BriveVik.Drawing;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

using System;


public class CGeoEbeneExt : CGeoEbene
{
    /// <summary>
    /// Counter passed to GetDefaultAggregateFill and post-incremented on each AddArea. Successive
    /// areas therefore request their default fill with a different key. Being static, it is shared
    /// by every layer instance.
    /// </summary>
    private static long s_defFillVirtKey = 1397878538L;

    public CGeoEbeneExt(CGeographie pGeo, int wID, IGeographicStructure struktur) :
        base(pGeo, wID, struktur)
    {
    }


    /// <summary>
    /// The structure lookup throws InvalidOperationException when GetStruktur yields null.
    /// Invalidation comes after the district data is stored, so any cached values are recomputed
    /// with the new area included. The returned index comes from AreaIDToIndex, which is asked only
    /// once the area exists.
    /// </summary>
    public uint AddArea(CAreaID aid)
    {
        var s = (AggregationStructure)this.GetStruktur() ?? throw new System.InvalidOperationException();
        var pProps = new AutoDistrictProperties();
        pProps.Key = aid.GetKey();
        pProps.Name = AggregationStructure.GetDefaultAggregateName(s, pProps.Key);
        pProps.Fill = AggregationStructure.GetDefaultAggregateFill(s_defFillVirtKey++);
        s.DistrictPropertyStore.AddDistrictData(pProps);

        this.InvalidateWichte();

        return this.AreaIDToIndex(aid);
    }

    public bool SetAreatext(uint dwAreaIndex, System.String? lpszText = null, BriveVik.Drawing.PointF? pfptTextpunkt = null, ushort? wTextDarstIndex = null, ushort? wWinkel = null, ushort? wAusrichtung = null, byte? btDisplayTyp = null, byte? btBindung = null)
    {
        // An index whose element slot holds null yields false and changes nothing.
        var pElemente = (AggregationStructureElement)m_structure.Elements[dwAreaIndex];

        if (pElemente == null)
        {
            return false;
        }

        // A null text leaves the name untouched. An empty text falls back to the default name when
        // a structure exists. Any other text is stored as given.
        if (lpszText.IsNotNull())
        {
            if (string.IsNullOrEmpty(lpszText) && GetStruktur() != null)
            {
                pElemente.Name = AggregationStructure.GetDefaultAggregateName(GetStruktur(), IndexToAreaID(dwAreaIndex).GetKey());
            }
            else
            {
                pElemente.Name = lpszText;
            }
        }

        return true;
    }

    public bool SetTabletext(uint dwAreaIndex, System.String strText) => this.SetAreatext(dwAreaIndex, strText);

    /// <summary>
    /// The text argument is null, so the element's name stays as it was; the call still returns
    /// false for an empty element slot.
    /// </summary>
    public bool SetAreasymbol(uint dwAreaIndex, BriveVik.Drawing.PointF fptSymbolpunkt, ushort wSymbolDarstIndex) =>
        this.SetAreatext(dwAreaIndex, null, fptSymbolpunkt, null, null, null, null, null);
}
