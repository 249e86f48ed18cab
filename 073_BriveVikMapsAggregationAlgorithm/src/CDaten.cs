/*
 * Binds a data table to a document's levels. Initialize stores the table, picks the level the rows
 * belong to and builds one CDatenspalte per table property. GetRow finds the row for an area by
 * searching the table for the area's key, and remembers the row position per level and index in a
 * CDatenCache. Columns keep their own value caches, which InvalidateAbove clears from a given
 * level upward. Initialize must run before the other methods, which read the document, table and
 * cache it sets.
 */
using System.ComponentModel;
using System.Collections.Generic;

using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CDaten
    {
        private ITypedList m_dataTable;
        private CDistManDoc m_pDoc;
        private string m_strKeyColumn;
        private CDatenspalte m_pKeyColumn;
        private CDatenCache m_pRowIndexCache;
        private CGeoEbene m_pEbeneDerDaten;

        /// <summary>
        /// Read by CDatenspalte.Initialize: when set, properties other than double, int and string
        /// are treated as text instead of rejected.
        /// </summary>
        public static bool SimulateNonSupportedTypesAsString;

        public List<CDatenspalte> m_Spalten = new List<CDatenspalte>();

	    public CDaten()
	    {
		    m_pKeyColumn=null;
		    m_pDoc=null;
		    m_pRowIndexCache=null;
		    m_pEbeneDerDaten=null;
	    }
	
	    public CDistManDoc GetDocument()
	    {
		    return m_pDoc;
	    }
	
	    public void Initialize(string strKeyColumn, CDistManDoc pDoc, ITypedList dataTable, IGeographicStructure ebeneDerDaten)
	    {
		    m_pDoc = pDoc;
            // Columns bound to an earlier, different table are dropped. With the same table the
            // columns are appended again; FindSpalte keeps finding the first ones, whose
            // aggregation modes and indices callers already hold.
            if (m_dataTable != dataTable)
                this.m_Spalten.Clear();
		    m_dataTable = dataTable;
            m_strKeyColumn = strKeyColumn;

            if (m_pRowIndexCache != null)
            {
                m_pRowIndexCache = null;

            }
            // A new row-index cache on every call, so row positions found for an earlier table are
            // never reused.
            m_pRowIndexCache = new CDatenCache();

            CGeoEbene pEbene = m_pDoc.GetGeo().GetFeinsteEbene();
		    m_pEbeneDerDaten = pEbene;

            // Walks from the finest level to the coarsest and records each level's area count as
            // the size estimate. The data level stays the finest one unless a level's structure
            // matches ebeneDerDaten.
            while (pEbene != null)
            {
                m_pRowIndexCache.SetEstimatedDataCount(pEbene, (int)pEbene.GetAnzahlGebiete());
                if(pEbene.GetStruktur() == ebeneDerDaten)
                {
                    m_pEbeneDerDaten = pEbene;
                }
                pEbene = pEbene.GetGroebereEbene();
            }

            // add all columns to db
            PropertyDescriptorCollection properties = m_dataTable.GetItemProperties(null);
            // Reset so that GetKeyColumn looks the key up again by name in the new column list.
            m_pKeyColumn = null;
            foreach (PropertyDescriptor p in properties)
            {
                string col = p.Name;
                CDatenspalte newColum = new CDatenspalte();
                // CDatenspalte.Initialize throws on an unsupported property type, which ends the
                // loop with only the earlier columns added.
                newColum.Initialize(this, col);
                this.m_Spalten.Add(newColum);
            }
	    }

        public ITypedList GetDataTable()
	    {
		    return m_dataTable;
	    }

        public CDatenspalte GetKeyColumn()
	    {
		    // Resolved lazily; when the key column is missing this returns null and searches again
		    // on the next call.
		    if(m_pKeyColumn != null)
			    return m_pKeyColumn;
		    m_pKeyColumn = FindSpalte(m_strKeyColumn);
		    return m_pKeyColumn;
	    }

	    public object GetRow(uint index, CGeoEbene pEbene)
	    {
		    if(pEbene == null)
			    return null;

		    CAreaID aid = pEbene.IndexToAreaID(index);

            // Find Row that matches key!
		    int rowFound;

            ITypedList list = m_dataTable;
            IBindingList blist = list as IBindingList;

            if(blist == null)
            {
			    return null;
            }

            rowFound = -1;

            // Only a cached VT_I4 skips the search; an empty or VT_NULL entry leads to another
            // Find, whose result then overwrites the entry.
            VARIANT vt = m_pRowIndexCache.GetData(index, pEbene);
            if(vt.vt == VARENUM.VT_I4)
            {
                rowFound = vt.d.intVal;
            }
            else
            {
                CDatenspalte pCol = this.GetKeyColumn();
                if (pCol == null)
                    return null;

                // For an unassigned id, GetKey supplies DBNull as the searched value.
                rowFound = blist.Find(pCol.GetPropertyDescriptor(),
                    aid.GetKey());

                if(rowFound < 0)
                {
                    vt.vt = VARENUM.VT_NULL;
                }
                else
                {
                    vt.vt = VARENUM.VT_I4;
                    vt.d.intVal = rowFound;
                }

                m_pRowIndexCache.StoreData(index, pEbene, vt);
            }

            if (rowFound < 0)
            {
                return null;
            }

            return blist[rowFound];
	    }

        /// <summary>
        /// Exact, case-sensitive name match; returns the first matching column, or null if none
        /// matches.
        /// </summary>
        public CDatenspalte FindSpalte(string name)
	    {
		    int iAnzSpalten = m_Spalten.Count;
		    CDatenspalte pRet = null;
		    for(int iSpalte=0; iSpalte<iAnzSpalten; iSpalte++)
		    {
			    CDatenspalte pSp = m_Spalten[iSpalte];
			    string strSpaltenName = pSp.GetName();
			    if(strSpaltenName == name)
			    {
				    pRet = pSp;
				    break;
			    }
		    }
		    return pRet;
	    }

        /// <summary>
        /// Each column clears its cached values for pEbene and every coarser level; the row-index
        /// cache is left untouched.
        /// </summary>
        public void InvalidateAbove(CGeoEbene pEbene)
	    {
		    int iAnzSpalten = m_Spalten.Count;
		    for(int iSpalte=0; iSpalte<iAnzSpalten; iSpalte++)
		    {

			    CDatenspalte pSp = m_Spalten[iSpalte];
			    pSp.InvalidateAbove(this, pEbene);
		    }
	    }

	    public CGeoEbene GetEbeneDerDaten()
	    {
		    return m_pEbeneDerDaten;
	    }

	    public int AnzSpalten()
	    {
		    return m_Spalten.Count;
	    }
    }
}
