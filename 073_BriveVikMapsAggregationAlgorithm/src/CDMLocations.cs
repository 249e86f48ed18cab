/*
 * Wraps the location records of an aggregation structure as CDMLocation objects and manages them
 * for each geography level. CDMLocations needs SetHierarchy before any other call. It maps a level
 * to its index in the hierarchy's Structures, and from that index to the location layer in
 * LocationLayers. Lookups go through GetByStandortKey, which caches one CDMLocation per
 * CDMLocationGlobalID (level ID plus key string), so repeated queries return the same instance
 * until DeleteLocationObjects clears the cache. Add and AssignToDistrict write the
 * district-to-location link through the layer's writable reference, while CDMLocation reads and
 * writes its position and weight through its structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;

namespace BriveVik.Maps.Aggregation.Algorithms
{
	/// <summary>
	/// Stellt einen soziodemografischen Standort dar.
	/// </summary>
	public class CDMLocation
	{
		BriveVik.Maps.Aggregation.Physical.AggregationStructure m_standortStruktur;

		/// <summary>Da für jeden Standort ein Distrikt verwendet wird, wird hier der Schlüssel dieses
		/// entsprechenden Distriktes abgelegt.</summary>
		object m_standortID;

		bool m_bAllowCaching;
		PointF m_cachedPosition;
		float m_fCachedWichte;


		public CDMLocation(BriveVik.Maps.Aggregation.Physical.AggregationStructure ast, string strID)
		{
			// Init runs first because it resets m_standortStruktur to null; the structure is
			// assigned only afterwards.
			Init();
			m_standortStruktur = ast;
			// The string is stored as object, so GetIDObject returns a string here, while the
			// object constructor keeps the key's own type.
			m_standortID = (object)strID;
		}

		public CDMLocation(BriveVik.Maps.Aggregation.Physical.AggregationStructure ast, object strID)
		{
			Init();
			m_standortStruktur = ast;
			m_standortID = strID;
		}

		public CDMLocation(CDMLocation loc)
		{
			// Only the key and the structure are copied; the cached position and weight start
			// empty again through Init, so the copy reads them fresh from the structure.
			Init();
			m_standortID = loc.m_standortID;
			m_standortStruktur = loc.GetStructure();
		}

		public CDMLocation()
		{
			Init();
		}

		/// <summary>
		/// Initialisiert alle Member dieser Klasse. Muss aufgerufen werden, wenn du das CDMLocation wiederverwendest
		/// </summary>
		public void Init()
		{
			// m_standortID is not reset here, so a reused object keeps its previous key.
			m_standortStruktur = null;
			m_bAllowCaching = true;
			m_cachedPosition = new PointF(0, 0);
			m_fCachedWichte = 0f;
		}

		public BriveVik.Maps.Aggregation.Physical.AggregationStructure GetStructure()
		{
			return m_standortStruktur;
		}

		public string GetID()
		{
			return m_standortID.ToString();
		}

		public object GetIDObject()
		{
			return m_standortID;
		}

		public void SetPosition(PointF fpt)
		{
			m_cachedPosition = fpt;
			// The cache is updated before the write, and the point is converted to a geographic
			// coordinate with the structure's projection settings.
			m_standortStruktur.Loc_SetLocation(m_standortID, new BriveVik.Maps.Providers.GeoCoordinate(fpt, m_standortStruktur.ProjectionSettings));
		}

		public PointF GetPosition()
		{
			// The cache is used only when both coordinates are non-zero, so a stored point with X
			// or Y equal to 0, or the (0,0) set by Init, causes a new lookup on each call.
			if(m_bAllowCaching && (m_cachedPosition.X != 0 && m_cachedPosition.Y != 0))
			{
				return m_cachedPosition;
			}
			// When the structure has no location for the key, PointF.Empty is cached and returned.
			return this.m_cachedPosition = m_standortStruktur.Loc_GetLocation(m_standortID)?.ToPoint(m_standortStruktur.ProjectionSettings) ?? PointF.Empty;
		}

		/// <summary>
		/// gibt das Gewicht des Standortes zurück
		/// </summary>
		public float GetWichte()
		{
			// A weight of 0 counts as not cached, so a district whose stored weight is 0 is looked
			// up again on every call.
			if(m_fCachedWichte != 0f)
			{
				return m_fCachedWichte;
			}

			IDistrictData standortDistrictData = m_standortStruktur.DistrictPropertyStore.GetDistrictData(m_standortID);

			// The default aggregate weight is returned without caching it, so a weight stored
			// later is still picked up.
			if (standortDistrictData == null)
				return AggregationStructure.GetDefaultAggregateWeight();

			return m_fCachedWichte = standortDistrictData.Weight; ;			
		}

		public LocationTyp GetLocationTyp()
		{
			return LocationTyp.LocTyp_Distrikt;
		}

		public bool HasLocationLock(CDistManDoc pDoc)
		{
			return false;
		}


		public CDMLocationGlobalID GetGlobalID(CGeoEbene pEbene)
		{
			return GetGlobalID(GetID(), pEbene);
		}

		public static CDMLocationGlobalID GetGlobalID(string locId, CGeoEbene pEbene)
		{
			// The global ID pairs the level's ID with the key string, so the same key on two
			// levels gives two distinct IDs.
			CDMLocationGlobalID id = new CDMLocationGlobalID();
			id.m_locationID = locId;
			id.m_wGeoEbeneID = pEbene.GetEbenenID();
			return id;
		}
		
	}

	/// <summary>
	/// Eindeutige Standortkennung über alle Ebenen hinweg.
	/// </summary>
	public class CDMLocationGlobalID
	{
		/// <summary>Ebenen ID</summary>
		public int m_wGeoEbeneID;
		/// <summary>Ein bestimmter Standortwert aus den Standorttabellen.</summary>
		public string m_locationID;

		/// <summary>
		/// Equality compares the level ID and the key string by value, matching GetHashCode, so
		/// equal IDs find the same entry in the CDMLocations cache.
		/// </summary>
		public static bool operator ==(CDMLocationGlobalID lgi, CDMLocationGlobalID lgi2)
		{
			return lgi2.m_wGeoEbeneID == lgi.m_wGeoEbeneID && lgi2.m_locationID == lgi.m_locationID;
		}

		public static bool operator!=(CDMLocationGlobalID lgi, CDMLocationGlobalID lgi2)
		{
			return lgi2.m_wGeoEbeneID != lgi.m_wGeoEbeneID || lgi2.m_locationID != lgi.m_locationID;
		}

		public override int GetHashCode()
		{
			// XOR of both field hashes; IDs that are equal under == always get the same hash.
			int h1 = m_wGeoEbeneID.GetHashCode();
			int h2 = m_locationID.GetHashCode();
			return h1 ^ h2;
		}

		public override bool Equals (object obj)
		{
			return this == (CDMLocationGlobalID) obj;
		}

	}

	public class CDMLocations : IDisposable
	{
		/// <summary>Ein Cache, für die Standortobjekte.</summary>
		Dictionary<CDMLocationGlobalID, CDMLocation> m_locationGarbageCollector = new Dictionary<CDMLocationGlobalID, CDMLocation>();





		public CDMLocations()
		{
		}




		/// <summary>
		/// Returns the location layer linked to the n-th structure of the hierarchy, or null when
		/// that structure has none.
		/// </summary>
		public AggregationStructure GetLocationStructure(int n)
		{
			AggregationStructure astRet = null;
			var gs = m_sh.Structures[n];
			if(m_sh.LocationLayers.ContainsKey(gs))
			{
				astRet = m_sh.LocationLayers[gs];
			}
			return astRet;
		}
		/// <summary>Diejenige Ebene feststellen, die diesen Standort enthält.</summary>
		public int GetEbenenIndex(AggregationStructure astLoc)
		{
			// Returns the first index whose location layer Equals astLoc, or -1 if there is none.
			for(int i = 0; i < m_sh.Structures.Length; i++)
			{
				if(m_sh.LocationLayers.ContainsKey(m_sh.Structures[i]) && m_sh.LocationLayers[m_sh.Structures[i]].Equals(astLoc))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>Gibt den Stukturindex von der übergebene Ebene zurück</summary>
		/// <param name="ebene">die Ebene, von der der Index zurückgegeben werden soll</param>
		/// <returns>Standortindex der Ebene oder -1 bei Fehlern</returns>
		public int ToStrukturIndex(CGeoEbene ebene)
		{
			for(int i = 0; i < m_sh.Structures.Length; i++)
			{
				// The level is matched by its structure, so the result is the level's position in
				// Structures, not its level ID.
				if(ebene.GetStruktur() == m_sh.Structures[i])
				{
					return i;
				}
			}
			return -1;
		}

		private MStructureHierarchy m_sh = null;
		public void SetHierarchy(MStructureHierarchy sh)
		{
			m_sh = sh;
		}
		
		public bool IsStandortebeneVorhanden(CGeoEbene ebene)
		{
			int s = ToStrukturIndex(ebene);
			if(s < 0) return false;
			else return GetLocationStructure(s) != null;
		}



		public CAreaID GetAreaID(BriveVik.Maps.Providers.IGeographicStructure gs, UInt32 area)
		{
			// A missing element yields an ID holding AID_NULL instead of null.
			var element = gs.Elements[area];
			if (element == null)
				return new CAreaID(CAlphanumericAreaID.AID_NULL);

			return new CAreaID(element.Key);
		}
		public CAreaID GetAreaID(CGeoEbene ebene, UInt32 area)
		{
			return GetAreaID(m_sh.Structures[ToStrukturIndex(ebene)], area);
		}

		/// <summary>
		/// Gibt einen Standort zu einem bestimmten Standortschlüssel zurück.
		/// </summary>
		public CDMLocation GetByStandortKey(CGeoEbene ebene, object key)
		{
			//Den Index der Ebene, die der angegebenen entspricht, raussuchen
			int nEbene = ToStrukturIndex(ebene);
			
			// Null is returned for a level whose structure is not in the hierarchy, for a
			// structure without a location layer, or for a key that is not an element of that
			// layer.
			if (nEbene < 0)
				return null;

			AggregationStructure astLocations = GetLocationStructure(nEbene);
			
			if (astLocations == null)
				return null;

			if(astLocations.Elements[key] == null)
			{
				return null;
			}
			
			//den Standortwere aus der angegebenen Distriktzeile holen
			string strLoc = key.ToString();

			CDMLocation pLocRet = null;
			
			// The cache key uses the key's string form, so keys of different types with the same
			// text share one entry.
			CDMLocationGlobalID id = CDMLocation.GetGlobalID(strLoc, ebene);

			if (m_locationGarbageCollector.TryGetValue(id, out pLocRet)) //Gibt es das Element schon?
				return pLocRet;

			// The location is created with the string form of the key, so its GetIDObject returns
			// a string even when key had another type.
			pLocRet = new CDMLocation(astLocations, strLoc);
			//ins Array tun, wiederfinden
			m_locationGarbageCollector[id] = pLocRet;

			return pLocRet;
		}


		/// <summary>
		/// Gibt die Anzahl der soziodemografischen Standorte einer bestimmten GeographieEbene zurück. 0, wenn kein Standort zur geoEbene existiert.
		/// </summary>
		public uint GetLocationCount(CGeoEbene ebene)
		{
			int n = ToStrukturIndex(ebene);
			if(n < 0) return 0;
			AggregationStructure astLocations = GetLocationStructure(n);
			if(astLocations == null) return 0;

			return astLocations.Elements.Count;
		}
        public bool FindByKey(CGeoEbene ebene, UInt32 area, StandortArray result)
        {
			// Checked here because GetAreaID looks up the structure by this index without checking
			// it.
			if (ToStrukturIndex(ebene) < 0)
				return false;

			CAreaID aid = GetAreaID(ebene, area);

            return FindByKey(ebene, aid, result);
        }
        public bool FindByKey(CGeoEbene ebene, CAlphanumericAreaID aid, StandortArray result)
        {
            int nEbene = ToStrukturIndex(ebene);

            if (nEbene < 0)
                return false;

            AggregationStructure astLocations = GetLocationStructure(nEbene);

            if (astLocations == null)
                return false;


            // result is cleared only after both checks pass, so on an early false it keeps its
            // previous content.
            result.Clear();

            var locationKeys = GetStandortKeysZuDistrikt(astLocations, aid);

            foreach (var locationKey in locationKeys)
            {
                CDMLocation pLoc = GetByStandortKey(ebene, locationKey);

                if (pLoc != null) //The location may not resolve if the key is unreferenced (DBNull)
                    result.Add(pLoc);
            }

            // True only if at least one key resolved to a location.
            return result.Count > 0;
        }

        private IEnumerable<object> GetStandortKeysZuDistrikt(AggregationStructure astLocations, CAlphanumericAreaID aidDistrikt)
        {
            if (astLocations == null)
                throw new ArgumentNullException("astLocations");

            Func<object, bool> checkAreaInFlags = _FilterHelper.IsNotNullOrDbNull;

            // A DBNull district key stands for unassigned locations: those that reference DBNull
            // and those with no reference at all, combined without duplicates.
            if (aidDistrikt.GetKey().GetType() == typeof(System.DBNull))
            {
                var unreferencedLocations = astLocations.Reference.BelongsTo(DBNull.Value).Cast<object>();
                var unreferencedKeys = astLocations.GetUnreferencedKeys().Cast<object>();

                return unreferencedLocations.Union(unreferencedKeys).Distinct();
            }
            else return astLocations.Reference.BelongsTo(aidDistrikt.GetKey()).Cast<object>().Where(checkAreaInFlags);
        }

        /// <summary>
        /// Fügt einen SDP an die angegebene Position hinzu.
        /// </summary>
        /// <param name="ebene">Ebene, in der der Standort liegen soll</param>
        public CDMLocation Add(CGeoEbene ebene, UInt32 area, string id)
        {
            //Den Index der Ebene, die der angegebenen entspricht, raussuchen
            int nEbene = ToStrukturIndex(ebene);
            // Add throws instead of returning null when the level has no location layer.
            if (nEbene < 0)
            {
                throw new Exception("Zu dieser Ebene gibt es keine Standortebene");
            }

            AggregationStructure astLocations = GetLocationStructure(nEbene);


            if (astLocations == null)
            {
                throw new Exception(
                    "Es wurde versucht, über CDMLocations.Add einen Standort hinzuzufügen, wobei CDMLocations mit keiner Aggregatstruktur verbunden ist.");
            }

            AutoDistrictLocationProperties newProperties = new AutoDistrictLocationProperties();
            newProperties.Key = id;

            //Check if we don't already have something with that key
            if (astLocations.DistrictPropertyStore.StoredKeys.Cast<object>().Contains(newProperties.Key))
            {
                // A key that is already stored is replaced by NextFreeKey, and id follows it, so
                // the returned location and its cache entry carry the key that was actually
                // stored.
                newProperties.Key = astLocations.NextFreeKey;
                id = newProperties.Key.ToString();
            }

            astLocations.DistrictPropertyStore.AddDistrictData(newProperties);

            var writableReference = astLocations.Reference as BriveVik.Maps.Aggregation.References.IWritableReference;

            
            // The area index is resolved against the layer's base layer, and that area's key is
            // linked to the new location; RemoveOldReferences drops any earlier links of that
            // area.
            CAreaID aid = GetAreaID(astLocations.BaseLayer, area);
            var key = aid.GetKey();

            writableReference.SetReference(key, new object[] { newProperties.Key },
                BriveVik.Maps.Aggregation.References.ReferenceUpdateMode.RemoveOldReferences);

            CDMLocation pLocRet = new CDMLocation(astLocations, id);
            




            //ins Array tun
            m_locationGarbageCollector[pLocRet.GetGlobalID(ebene)] = pLocRet;

            return pLocRet;
        }
		/// <summary>
		/// Zuordnen eines Standortes zu einem Distrikt
		/// </summary>
		/// <returns>false wenn die zuweisung gescheitert ist.</returns>
		public bool AssignToDistrict(CDMLocation pLoc, CAlphanumericAreaID aidNew, CGeoEbene ebene)
		{
			// The level must be the location's own base layer; otherwise the keys read below would
			// belong to another structure.
			if (pLoc.GetStructure().BaseLayer != ebene.GetStruktur())
			{
				throw new ArgumentException("7295206079: ebene muss gleich der aktuellen Distriktebene des Standorts sein.");
			}

			int n = ToStrukturIndex(ebene);
			if(n < 0)
			{
				throw new Exception("Zu dieser Ebene gibt es keine Standortebene");
			}

			AggregationStructure astLocations = GetLocationStructure(n);

			BriveVik.Maps.Aggregation.References.IWritableReference writableReference = astLocations.Reference as BriveVik.Maps.Aggregation.References.IWritableReference;

			var keyNew = aidNew.GetKey();
			var locationKey = pLoc.GetIDObject();

			bool isSameAsOldRef = false;
			// ToArray fixes the list of current base areas before SetReference changes the
			// references inside the loop.
			foreach (object keyOld in AggregationStructure.GetBaseAreaKeysIn(pLoc.GetStructure(), locationKey, AggregationStructure.CheckAreaInFlags.Empty | AggregationStructure.CheckAreaInFlags.Unplaced).ToArray())
			{
				// Old areas other than the target are reset to DBNull; if the target is already
				// among them, no new link is written and the call returns true.
				if (object.Equals(keyOld, keyNew))
					isSameAsOldRef = true;
				else if (!writableReference.SetReference (keyOld, new object[] { DBNull.Value}, BriveVik.Maps.Aggregation.References.ReferenceUpdateMode.RemoveOldReferences))
				{
					// A failure returns false at once, so references cleared earlier in the loop
					// stay cleared.
					return false;
				}
			}

			if (isSameAsOldRef)
				return true;

			if (!writableReference.SetReference(keyNew, new object[] { locationKey }, BriveVik.Maps.Aggregation.References.ReferenceUpdateMode.RemoveOldReferences))
			{
				return false;
			}
			
			return true;
		}

		/// <summary>Verwandelt die Standortbasisliste in eine Standort-Array.</summary>
		/// <param name="ebene"></param>
		/// <param name="result"></param>
		public void GetArray(CGeoEbene ebene, StandortArray result)
		{
			// Unlike FindByKey, result is cleared first, so it is empty when the level has no
			// location layer.
			result.Clear();
			int n = ToStrukturIndex(ebene);
			if(n < 0)
			{
				return;
			}
			AggregationStructure astLocations = GetLocationStructure(n);

			if(astLocations == null)
			{
				return;
			}
			foreach(BriveVik.Maps.Providers.ILayerElement lel in astLocations.Elements)
			{
				if(lel != null)
				{
					// Each element goes through GetByStandortKey, so the array holds the cached
					// instances.
					CDMLocation pLoc = GetByStandortKey(ebene, lel.Key);
					if (pLoc != null)
					{
						result.Add(pLoc);
					}
				}
			}
		}

		/// <summary>Löscht alle Standortobjekte der Standortstabellen. Die Standortdaten in den
		/// Standortdatentabellen bleiben natürlich erhalten.
		/// </summary>
		public void DeleteLocationObjects()
		{
		    // Empties the cache. Later lookups or Adds on this instance rebuild it.
		    m_locationGarbageCollector.Clear();
		}

		public void Dispose()
		{
			DeleteLocationObjects();
			
		}


	} // class CDMLocations
}
