/*
 * Provides one table column as double values for any area on any level, caching each result per
 * level and index. At the data level the value comes from the row that CDaten.GetRow finds for the
 * area. On a level with a lower level ID it is aggregated over the data-level areas inside the
 * area, and on any other level it is missing. The aggregation mode decides whether values are
 * summed, counted or only the first usable one taken. Each result is cached as VT_R8, or as
 * VT_NULL when no number came out, until InvalidateAbove clears that level.
 */
using System;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    using System.ComponentModel;

    public class CDatenspalte
    {
        private string m_colName;

        private CDaten m_pDaten;

        private PropertyDescriptor m_pd;

        private CDatenCache m_pCache;

        /// <summary>
        /// Defaults to summing; a changed mode affects only values that are not cached yet.
        /// </summary>
        private AGGMODES m_aggMode;


        // --------------


        public DATENTYP m_dtyp;

	    public CDatenspalte()
	    {
            m_pDaten = null;
            m_pCache = null;
            m_aggMode = AGGMODES.AGGMODE_SUM;
	    }
	
	    public string GetName()
	    {
		    return m_colName;
	    }
	
	    /// <summary>
	    /// In den zählenden Modi wird der Wert eines Bausteins durch seinen Beitrag zur Anzahl ersetzt (1 oder 0);
	    /// die Summe über die Bausteine ist dann die Anzahl. Summe und Erster Wert lassen den Wert unverändert.
	    /// </summary>
	    private object ApplyCountingMode(object value)
	    {
		    switch (m_aggMode)
		    {
			    case AGGMODES.AGGMODE_COUNT:
				    // Any value counts here, text included, even when it is not a number.
				    return (value is IConvertible) ? 1.0 : 0.0;
			    case AGGMODES.AGGMODE_ANZAHLBAUSTEINE:
				    return 1.0;
			    // A value counts when it converts to a non-zero number: 3 and "2" give 1, while 0,
			    // "abc" and null give 0.
			    case AGGMODES.AGGMODE_NUMBERWITHSPECIFICATTRIBUTE:
				    return (CanGetAsDouble(value) && GetAsDouble(value) != 0.0) ? 1.0 : 0.0;
			    default:
				    return value;
		    }
	    }

	    public AGGMODES GetAggregationMode()
	    {
		    return m_aggMode;
	    }
	
	    public void SetAggregationMode(AGGMODES aggMode)
	    {
		    m_aggMode = aggMode;
	    }
	
	    /// <summary>
	    /// Position of this object in its CDaten's column list, compared by reference, or -1 when
	    /// absent; requires Initialize to have run.
	    /// </summary>
	    public int GetIndex()
	    {
		    for( int  i = 0; i < m_pDaten.m_Spalten.Count; i ++ )
			    if ( m_pDaten.m_Spalten[i] == this )
				    return i;
		    return -1;
	    }
	
	    public void Initialize(CDaten pDaten, String colName)
	    {
		    m_pDaten = pDaten;
		    m_colName = colName;

            // The value cache gets the same per-level size estimates as CDaten's row-index cache.
            CGeoEbene pEbene = pDaten.GetDocument().GetGeo().GetFeinsteEbene();
            m_pCache = new CDatenCache();
            while(pEbene != null)
            {
                m_pCache.SetEstimatedDataCount(pEbene, (int)pEbene.GetAnzahlGebiete());
            	pEbene = pEbene.GetGroebereEbene();
            }           

		    PropertyDescriptor pd = GetPropertyDescriptor();
		
		    if(pd == null)
			    throw new ArgumentException("PropertyDescriptor nicht enthalten");

            // Only double, int and string map directly. Any other type becomes DAT_STRING when the
            // CDaten flag is set and throws otherwise, in which case m_pd stays unset.
            if (pd.PropertyType == typeof(Double))
            {
                m_dtyp = DATENTYP.DAT_DOUBLE;
            }
            else if (pd.PropertyType == typeof(int))
            {
                m_dtyp = DATENTYP.DAT_INT;
            }
            else if(pd.PropertyType == typeof(string))
            {
			    m_dtyp = DATENTYP.DAT_STRING;
            }
		    else if(CDaten.SimulateNonSupportedTypesAsString == true)
		    {
			    m_dtyp = DATENTYP.DAT_STRING;
		    }
		    else
		    {
			    throw new ArgumentException("Nicht unterstützter Datentyp");
		    }

            m_pd = pd;
	    }
	
	    public void InvalidateAbove(CDaten pDaten, CGeoEbene pEbene)
	    {
		    while(pEbene != null)
		    {
		    	m_pCache.Invalidate(pEbene);
		    	pEbene = pEbene.GetGroebereEbene();
		    }
	    }
	
	    public PropertyDescriptor GetPropertyDescriptor()
	    {
            // After Initialize this returns the stored descriptor. Before that it searches the
            // table's properties by exact name and returns null when none matches.
            PropertyDescriptor cachedValue = m_pd;
		    if(cachedValue != null)
			    return cachedValue;

            if (m_pDaten == null)
			    throw new InvalidOperationException("DataTable nicht gesetzt.");

		    String searchCol = m_colName;

		    PropertyDescriptorCollection properties = m_pDaten.GetDataTable().GetItemProperties(null);
            foreach( PropertyDescriptor p in properties ) {
                if(p.Name.Equals( searchCol ) )
                {
                 return p;
                }
            }
		    return null;
	    }

        /// <summary>
        /// Drops the validity flag, so a missing value reads as 0.
        /// </summary>
        public double GetValueForceDouble(uint index, CGeoEbene pEbene)
	    {
		    bool bValid;
		    double val = this.helperGetDataDOUBLE(index, out bValid, pEbene);
		    return val;
	    }
	
	    public double helperGetDataDOUBLE(uint index, out bool bValid, CGeoEbene pEbene)
	    {
            // VT_R8 and VT_NULL are cache hits; VT_EMPTY, the uncached state, leads to a
            // computation that stores its result.
            VARIANT vt = m_pCache.GetData(index, pEbene);
            if(vt.vt == VARENUM.VT_R8)
            {
				bValid = true;
				return vt.d.dblVal;
            }
            else if(vt.vt == VARENUM.VT_NULL)
            {
                bValid = false;
				return 0;
			}
            else
            {
				return storeNewDataDOUBLE(index, out bValid, pEbene);
			}
	    }
	
	    private double storeNewDataDOUBLE(uint index, out bool bValid, CGeoEbene pEbene)
	    {
		    CGeoEbene pEbeneDerDaten = m_pDaten.GetEbeneDerDaten();

            object coldata = null;
                
            // The data level reads its own row; a level with a lower ID aggregates the data-level
            // areas inside the area; any other level yields no value.
            if(pEbene == pEbeneDerDaten)
		    {
                object pRow = m_pDaten.GetRow(index, pEbene);

                coldata = (pRow == null) ? null : GetPropertyDescriptor().GetValue(pRow);
                coldata = ApplyCountingMode(coldata);
            }
            else if(pEbene.GetEbenenID() < pEbeneDerDaten.GetEbenenID())
		    {
			    //use children
                CGeoEnumerator pEnumerator = new CGeoEnumerator();

			    double dSum = 0;
			    bool bFirst = false;
			    uint i = pEbene.GetFirstAreaIn(ref pEnumerator, pEbeneDerDaten, index);
			    while (i != uint.MaxValue)
			    {

                    object pRow = m_pDaten.GetRow(i, pEbeneDerDaten);

                    object childData = (pRow == null) ? null : GetPropertyDescriptor().GetValue(pRow);
                    // Example over three areas holding 4, "x" and no row. In AGGMODE_COUNT, 4 and
                    // "x" become 1 and the missing row 0, for a sum of 2. In
                    // AGGMODE_ANZAHLBAUSTEINE each gives 1, even the one without a row, for 3. In
                    // AGGMODE_SUM, "x" and the missing row are skipped, giving 4.
                    childData = ApplyCountingMode(childData);

                    // bFirst records that at least one contained area gave a usable number;
                    // without one the result is missing rather than 0.
                    if(this.CanGetAsDouble(childData))
				    {
					    dSum += GetAsDouble(childData);
					    bFirst = true;
				    }

                    i = pEbene.GetNextAreaIn(ref pEnumerator);

                    // Checked after advancing, so in first-value mode the loop stops right after
                    // the first usable number, which forms dSum alone.
                    if (this.m_aggMode == AGGMODES.AGGMODE_FIRST && bFirst == true)
						    break;
			    }
			    // Also reached after the break, so the enumeration is ended in every case.
			    pEbene.EndGetNextAreaIn(ref pEnumerator);


			    if(bFirst)
				    coldata = dSum;
			    else
				    coldata = null;
		    }
		    else
		    {
			    //use parents
			    coldata = null;
		    }

            if (coldata != null && coldata.GetType() == typeof(System.Double))
            {
                System.IConvertible convertible = coldata as System.IConvertible;
                if (convertible != null)
                {
                    try
                    {
                        coldata = convertible.ToDouble(null);
                    }
                    catch(System.Exception)
                    {
                    }
                }
            }

            // Both outcomes are cached, so a missing value is not looked up again until its level
            // is invalidated.
            if (CanGetAsDouble(coldata))
		    {
			    VARIANT vt = new VARIANT();
                vt.vt = VARENUM.VT_R8;
                vt.d.dblVal = GetAsDouble(coldata);
                m_pCache.StoreData(index, pEbene, vt);
                bValid = true;				
			    return GetAsDouble(coldata);
	    }
		    else
		    {

                VARIANT vt = new VARIANT();
                vt.vt = VARENUM.VT_NULL;
                m_pCache.StoreData(index, pEbene, vt);
                bValid = false;				
			    return 0;
		    }
	    }

        private Boolean CanGetAsDouble(Object wert)
	    {
            if (wert == null)
			    return false;
		    if(wert.GetType() == typeof(Double))
			    return true;

		    // Any IConvertible, including strings, counts as usable only when its conversion
		    // succeeds.
		    IConvertible con = wert as IConvertible;
		    if (con == null)
			    return false;
		    try
		    {
			    // A null format provider makes string conversion use the current culture's number
			    // format.
			    con.ToDouble(null);
			    return true;
		    }
		    catch (System.Exception)
		    {
			    return false;
		    }
	    }

	    private double GetAsDouble(Object wert)
	    {
		    if(wert == null)
			    return 0;
		    if(wert.GetType() == typeof(Double))
			    return Convert.ToDouble(wert);
			
		    IConvertible con = wert as IConvertible;
            if (con != null)
            {
                try
                {
                    return con.ToDouble(null);
                }
                catch (System.Exception)
                {
                    // A failed conversion, such as non-numeric text, yields 0. Callers check
                    // CanGetAsDouble first, so such values are marked absent instead.
                    return 0;
                }
            }

		    return 0;
	    }
    }
}
