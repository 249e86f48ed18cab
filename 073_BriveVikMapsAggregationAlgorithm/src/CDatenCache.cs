/*
 * Caches one VARIANT per area index, in a separate array for each level keyed by its level ID.
 * VT_EMPTY means nothing is cached, VT_NULL means a value was looked up and found missing, and any
 * other type is a stored value.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CDatenCache
    {
        private Dictionary<int, CVariantArray> m_storedData = new Dictionary<int, CVariantArray>();

        private Dictionary<int, int> m_DataCounts = new Dictionary<int, int>();

	    public CDatenCache()
	    { 

	    }
	
	    public void SetEstimatedDataCount(CGeoEbene pEbene, int maxIndex)
	    {
		    int ebenenId = pEbene.GetEbenenID();
		    // Read only when a level's array is first created, so an estimate set later has no
		    // effect on an existing array.
		    m_DataCounts[ebenenId] = maxIndex;
	    }
	
	    public void Invalidate(CGeoEbene pEbene)
	    {
		    CVariantArray dataArray;
            if (!m_storedData.TryGetValue(pEbene.GetEbenenID(), out dataArray))
			    return;

		    if(dataArray != null && dataArray.GetSize() > 0)
		    {
			    // Empties the array, so GetData returns VT_EMPTY for every index of this level
			    // until values are stored again.
			    dataArray.SetSize(0, 1);
		    }
	    }
	
	    public bool ContainsData(uint index, CGeoEbene pEbene)
	    {
		    VARIANT vt = GetData(index, pEbene);
		    // VT_EMPTY is 0, so a cached VT_NULL also counts as present.
		    return (uint)vt.vt != 0;
	    }
	
	    public void StoreData(uint index, CGeoEbene pEbene, VARIANT vt)
	    {
		    CVariantArray dataArray;
		    if(!m_storedData.TryGetValue(pEbene.GetEbenenID(), out dataArray))
		    {
			    dataArray = new CVariantArray();
			    int inisize = 500;
			    int dataCount;
			    if(m_DataCounts.TryGetValue(pEbene.GetEbenenID(), out dataCount))
			    {
				    // Example: a level with 120 areas starts with 500, and one with 8000 starts
				    // with 8000.
				    inisize = Math.Max(inisize, dataCount);
			    }
			    dataArray.SetSize(0, inisize);

                m_storedData[pEbene.GetEbenenID()] = dataArray;
		    }
		    dataArray.SetAtGrow(index, vt);
	    }
	
	    public VARIANT GetData(uint index, CGeoEbene pEbene)
	    {
            CVariantArray dataArray;
            if (m_storedData.TryGetValue(pEbene.GetEbenenID(), out dataArray) == false || dataArray == null || dataArray.GetSize() <= index)
            {
                return new VARIANT() { vt = VARENUM.VT_EMPTY };
            }
            VARIANT result = dataArray.GetAt(index);
            return result;
	    }
    }
}
