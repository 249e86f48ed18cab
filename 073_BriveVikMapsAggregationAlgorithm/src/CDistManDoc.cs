/*
 * Keeps the state for aggregation work on a structure hierarchy: the geography of its levels, an
 * optional barrier geography, a progress reporter and lazily computed projection and restriction
 * flags. Distances between points are planar unless the first structure has projection settings
 * that are not transverse Mercator. Assignments of finer areas to areas on the next coarser level
 * all go through InternalDoZuordnung; afterwards the callers invalidate the data above the target
 * level and its neighbour information. GenerateColors gives areas palette colours so that
 * neighbours differ, ranking areas by how many relevant neighbours they have.
 * NichtZugeordneteZuordnen attaches each unassigned finest area to the nearest district it may
 * join, collecting all pairs first and then applying them in one batch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Algorithms.Properties;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Algorithms
{
	/// <summary>
	/// Owns the two geographies it creates and disposes them in Dispose; the hierarchy and the
	/// public location and data collections are shared with callers.
	/// </summary>
	public class CDistManDoc : IDisposable
	{
		private MStructureHierarchy m_sh;
		private CProgress m_progress;
		private CGeographie m_pBarrieren;
		private CGeographie m_pGeo;
		/// <summary>
		/// Tri-state cache: 2 means not yet computed, 1 means restrictions exist, 0 means none.
		/// </summary>
		private byte m_btForbiddenZuordnungExist;
		/// <summary>
		/// Null means distances are computed in the plane; it is refreshed only by
		/// EnsureProjectionSettingsValid.
		/// </summary>
		private SpatialReference m_projectionSettings;
		private bool m_bProjectionSettingsValid;

		public CGeoEbene m_toEbene;
		public CDMLocations m_AlleStandorte = new CDMLocations();
		public CDaten m_Daten = new CDaten();
		public bool m_bHideMoveKeyMessages;

		/// <summary>
		/// Reads the projection of the first structure once and caches it behind
		/// m_bProjectionSettingsValid. A "tmerc" projection, matched without regard to case, is
		/// replaced by null, which switches CalcRealDistance to planar distances.
		/// </summary>
		void EnsureProjectionSettingsValid()
		{
			if (m_bProjectionSettingsValid)
				return;


			// update the projection settings, the first structure might have changed
			if (m_sh.Structures.Length > 0)
			{
				var struc = m_sh.Structures[0];
				m_projectionSettings = struc.ProjectionSettings;
			}

			if (m_projectionSettings != null &&
			   string.Equals(m_projectionSettings.ProjectionParameter, "tmerc",
						    StringComparison.InvariantCultureIgnoreCase
			   )
			  )
				// Transverse is only an Approximative Projection, so it doe not work well for
				// Distance Calculations. So a Euclidian Calculation is the better use.
				m_projectionSettings = null;

			m_bProjectionSettingsValid = true;
		}

		/// <summary>
		/// The barrier geography exists only when the hierarchy has barrier layers; otherwise
		/// GetBarrierenGeo returns null.
		/// </summary>
		public CDistManDoc( MStructureHierarchy sh )
		{
			m_sh = sh;
			m_pGeo = new CGeographie( sh );
			m_progress = new CProgress( m_sh );
			m_pBarrieren = null;

			if( m_sh.BarriereLayers != null )
				m_pBarrieren = new CGeographie( m_sh.BarriereLayers );

			m_AlleStandorte.SetHierarchy( m_sh );
			// 2 defers the restriction scan until ForbiddenZuordnungExist is first called.
			m_btForbiddenZuordnungExist = 2;

			// in general we don't know; i.e. the algorithm will test all possible assignments
			m_bProjectionSettingsValid = false;
		}

		/// <summary>
		/// The progress object is only released, not disposed, because it was not given a dispose
		/// call here.
		/// </summary>
		public void Dispose()
		{
			if( m_pGeo != null )
				m_pGeo.Dispose();

			if( m_pBarrieren != null )
				m_pBarrieren.Dispose();

			m_progress = null;
		}

		public CGeographie GetGeo()
		{
			return m_pGeo;
		}

		/// <summary>
		/// An area counts as unassigned only when it equals the NichtZugeordnet value of
		/// CAlphanumericAreaID.
		/// </summary>
		public static bool IsAreaIDUnassigned( CAreaID aid )
		{
			return ((CAlphanumericAreaID)aid) == CAlphanumericAreaID.NichtZugeordnet;
		}

		public static bool IsAreaIndexUnassigned( CGeoEbene pEbene, uint dwIndex )
		{
			return IsAreaIDUnassigned( pEbene.IndexToAreaID( dwIndex ) );
		}

		/// <summary>
		/// Sets the progress maximum to zero before showing the text; nothing happens when there is
		/// no progress object.
		/// </summary>
		public void SetStatusText( string text )
		{
			if( GetProgress() != null )
			{
				GetProgress().SetMaxProgress( 0, 0 );
				GetProgress().SetProgressText( text );
			}
		}

		public void DoDebugMessage( string text )
		{			
		}

		/// <summary>
		/// Walks from the finest level through each coarser level until none is left. Levels with
		/// 100, 10 and 2 areas give 112.
		/// </summary>
		public int GetAnzahlGebieteInsgesamt()
		{
			int nGebiete = 0;
			for( var pEbene = m_pGeo.GetFeinsteEbene(); pEbene != null; pEbene = pEbene.GetGroebereEbene() )
				nGebiete += pEbene.GetAnzahlGebiete();

			return nGebiete;
		}
			
		/// <summary>
		/// Without projection settings this is the plain Euclidean distance, so (0,0) and (3,4)
		/// give 5; otherwise the distance is computed from the projection settings.
		/// </summary>
		public double CalcRealDistance( PointF pt1, PointF pt2 )
		{
			if( !ShouldUseRealDistance() )
			{
				double dx = pt1.X-pt2.X;
				double dy = pt1.Y-pt2.Y;
				return Math.Sqrt(dx*dx+dy*dy);
			}
			double dist = DistanceCalculation.CalcDistance( pt1, pt2, m_projectionSettings );
			return dist;
		}
			
		/// <summary>
		/// Calling this first triggers the lazy evaluation of the projection settings.
		/// </summary>
		public bool ShouldUseRealDistance()
		{
			EnsureProjectionSettingsValid();
			return m_projectionSettings != null;
		}
			
		public CProgress GetProgress()
		{
			return m_progress;
		}

		public double GetValueDOUBLE( CDatenspalte ds, out bool bValid, uint index, CGeoEbene pEbene )
		{
			return ds.helperGetDataDOUBLE( index, out bValid, pEbene );
		}

		/// <summary>
		/// Only the table text is written; the optional point and display arguments are ignored.
		/// </summary>
		public static void SetAreatextRaw( CGeoEbeneExt pEbene, uint dwIndex, string name, PointF? pPoint = null, ushort? pwDarstellung = null )
		{
			pEbene.SetTabletext( dwIndex, name );
		}


		/// <summary>
		/// Maps an area index on the finer level to a target index on the next coarser level;
		/// uint.MaxValue means the area is left as it is.
		/// </summary>
		public delegate uint CZuordnungsFunc( uint dwArea );

		/// <summary>
		/// Wraps every assignment in one complex assignment on the coarser level's structure. Areas
		/// with an upward reference lock are skipped. EndComplexAssignment sits in finally so the
		/// bracket is closed even when an assignment throws. Invalidation happens only after the
		/// bracket is closed.
		/// </summary>
		public bool DoZuordnungAtomic( string strOp, CGeoEbene pEbeneFrom, CZuordnungsFunc assignment )
		{
			if( m_sh.Assignment == null )
				throw new InvalidOperationException( "MStructureHierarchy.Assignment ist nicht gesetzt." );

			// The target is always the level directly above pEbeneFrom, which matches how
			// InternalDoZuordnung derives source IDs from the target's finer level.
			CGeoEbene pEbeneTo = pEbeneFrom.GetGroebereEbene();
			m_sh.Assignment.BeginComplexAssignment( pEbeneTo.GetStruktur() );
			bool bRet = true;
			try
			{
				for( uint dwAreaOnEbene = 0; dwAreaOnEbene < pEbeneFrom.GetAnzahlGebiete(); dwAreaOnEbene++ )
				{
					if( pEbeneFrom.HasUpwardReferenceLock( dwAreaOnEbene ) )
						continue;

					uint dwAreaOnAssignEbene = assignment( dwAreaOnEbene );
					if( dwAreaOnAssignEbene == uint.MaxValue )
						continue;

					bRet &= InternalDoZuordnung( dwAreaOnAssignEbene, pEbeneTo, dwAreaOnEbene, pEbeneFrom, true );
				}
			}
			finally
			{
				m_sh.Assignment.EndComplexAssignment( pEbeneTo.GetStruktur() );
			}

			m_Daten.InvalidateAbove( pEbeneTo );
			pEbeneTo.InvalidateNeighbours();

			return bRet;
		}

		/// <summary>
		/// idxsFrom[i] is assigned to idxsTo[i]; lists of different lengths return false before
		/// anything is changed.
		/// </summary>
		public bool DoZuordnungAtomicForArray( string strOp, CGeoEbene pEbeneFrom, List<uint> idxsFrom, CGeoEbene pEbeneTo, List<uint> idxsTo )
		{
			if( idxsFrom.Count != idxsTo.Count )
				return false;

			if( m_sh.Assignment == null )
				throw new InvalidOperationException( "MStructureHierarchy.Assignment ist nicht gesetzt 1." );

			m_sh.Assignment.BeginComplexAssignment( pEbeneTo.GetStruktur() );
			bool bRet = true;
			bool bLoopCompleted = false;
			try
			{
				for( int i = 0; i < idxsFrom.Count; ++i )
				{
					uint dwAreaOnAssignEbene = idxsTo[i];
					uint dwAreaOnEbene = idxsFrom[i];
					bRet &= InternalDoZuordnung( dwAreaOnAssignEbene, pEbeneTo, dwAreaOnEbene, pEbeneFrom, true );
				}
				bLoopCompleted = true;
			}
			finally
			{
				// If EndComplexAssignment fails after the loop finished, its exception is
				// rethrown. If the loop itself threw, End's exception is swallowed so the loop's
				// original exception keeps propagating.
				try
				{
					m_sh.Assignment.EndComplexAssignment( pEbeneTo.GetStruktur() );
				}
				catch( Exception )
				{
					bRet = false;
					if( bLoopCompleted )
						throw;
				}
			}

			m_Daten.InvalidateAbove( pEbeneTo );
			pEbeneTo.InvalidateNeighbours();
			return bRet;
		}

		/// <summary>
		/// A single assignment without the complex-assignment bracket; bAllowDelay is false so it
		/// is not deferred.
		/// </summary>
		public bool DoZuordnung( uint toArea, CGeoEbene toEbene, uint fromArea, CGeoEbene fromEbene )
		{
			if( m_sh.Assignment == null )
				throw new InvalidOperationException( "MStructureHierarchy.Assignment ist nicht gesetzt 2." );

			bool bSuccess = InternalDoZuordnung( toArea, toEbene, fromArea, fromEbene, /* bAllowDelay = */ false );
			m_Daten.InvalidateAbove( toEbene );

			if( toEbene != null )
				toEbene.InvalidateNeighbours();

			return bSuccess;
		}

		/// <summary>
		/// Source indices are resolved on toEbene's finer level, not on fromEbene, so callers must
		/// pass a fromArea index of that level. Returns true whenever DoAssignment does not throw.
		/// </summary>
		protected bool InternalDoZuordnung( uint toArea, CGeoEbene toEbene, uint fromArea, CGeoEbene fromEbene, bool bAllowDelay )
		{
			if( m_sh.Assignment == null )
				throw new InvalidOperationException( "MStructureHierarchy.Assignment ist nicht gesetzt 3." );

			var fromAID = toEbene.GetFeinereEbene().IndexToAreaID( fromArea );
			var toAID = toEbene.IndexToAreaID( toArea );

			m_sh.Assignment.DoAssignment( toEbene.GetStruktur(), fromAID.GetKey(), toAID.GetKey(), bAllowDelay );

			return true;
		}

		/// <summary>
		/// Scans the area levels 1 to the count inclusive. Any structure whose reference reports
		/// non-atomic assignment restrictions sets the flag, which is then stored as 1 or 0.
		/// </summary>
		protected void CalcForbiddenZuordnungExist()
		{
			bool bExist = false;
			int aeCount = GetGeo().GetAreaEbenenCount();

			for( int euint = 1; euint <= aeCount; euint++ )
			{
				var pEbene = GetGeo().GetEbene( euint, false );
				var struc = pEbene.GetStruktur();
				if( struc == null )
					continue;

				var par = struc.Reference as IPretestAssignmentRestictions;
				if( par != null )
					bExist |= par.ExistNonatomarAssignmentRestictions;
			}

			m_btForbiddenZuordnungExist = (byte)(bExist ? 1 : 0);
		}

		/// <summary>
		/// Delegates to the static optimisation control and instance, so the result depends on
		/// whatever optimisation is currently set there.
		/// </summary>
		public uint GetZuordnungForOptimierung( uint areaOnAssignEbene )
		{
			uint tmp = CDmVgOptimierung.s_pOptControl.GetZuordnung( areaOnAssignEbene, CDmVgOptimierung.s_pOpt );
			return tmp;
		}

		// Loescht die unzugeordneten Gebiete der Ebene
		public void DeleteUnassignedAreas( CGeoEbene pEbene )
		{
			var pStruct = pEbene.GetStruktur();
			if( pStruct == null )
				return;

			// Keys are collected first so that districts are removed outside the enumeration of
			// CurrentDistrictKeys.
			var removeAreas = new List<object>();

			foreach( var area in pStruct.CurrentDistrictKeys )
			{
				// DBNull keys are kept even when their aggregate is empty.
				if( pStruct.IsAggregateEmpty( area ) && area.GetType() != typeof( DBNull ) )
					removeAreas.Add( area );
			}

			CProgress pProgress = GetProgress();
			pProgress.SetProgressText( Resources.IDS_DEL_UNASSIGNED_AREAS );
			pProgress.BeginProgress( (uint)removeAreas.Count, 0 );

			// Distinct prevents removing the same key twice; the progress maximum uses the count
			// before duplicates are removed.
			foreach( var area in removeAreas.Distinct() )
			{
				pStruct.DistrictPropertyStore.RemoveDistrict( area );
				pProgress.IncrementProgress( 1, 0 );
			}

			pProgress.EndProgress( 0 );
		}

		/// <summary>
		/// The restriction scan runs at most once, on the first call while the cache is still 2.
		/// </summary>
		public bool ForbiddenZuordnungExist()
		{
			if( m_btForbiddenZuordnungExist == 2 )
				CalcForbiddenZuordnungExist();

			return m_btForbiddenZuordnungExist != 0;
		}

		public CGeographie GetBarrierenGeo()
		{
			return m_pBarrieren;
		}

		public void NichtZugeordneteZuordnen()
		{
			OnBearbeitenNichtzugeordnetezuordnen();
		}

		/// <summary>
		/// Callers use 1-based options and the handler uses 0-based ones. A default of 1 is passed
		/// as 0, and a handler result of 2 comes back as 3. Without a handler the 1-based default
		/// is returned unchanged.
		/// </summary>
		public int Question( uint nIconStyle, string option1, string option2, string option3, string question, int defaultOption )
		{
			if( m_sh.QuestionHandler == null )
			{
				TraceHelper.Assert( false, "Kein QuestionHandler in der MStructureHierarchy gesetzt! Der Default-Wert wird zurückgeliefert.", false );
				return defaultOption;
			}
			defaultOption--;
			int nRet = m_sh.QuestionHandler( question, option1, option2, option3, defaultOption, nIconStyle );
			return nRet + 1;
		}

		/// <summary>
		/// LowIndexPriority does one greedy pass and then renumbers the colours by usage;
		/// BalancePriority repeats passes to even out how often each colour is used.
		/// </summary>
		public enum GenerateColorsModes
		{
			LowIndexPriority,
			BalancePriority
		}

		/// <summary>
		/// Colour 0 is the fallback: the greedy passes choose only from palette indices 1 to
		/// nFarben-1, and areas left without a free colour get farben[0]. usedcolors receives the
		/// highest palette index chosen. Returns false when such an overflow happened.
		/// </summary>
		public bool GenerateColors( CGeoEbene pEbene, List<Color> farben, ref int usedcolors, GenerateColorsModes modes )
		{
			var countGebiete = pEbene.GetAnzahlGebiete();

			var gebietsnachbarn = new CGebietsNachbarnUsw[countGebiete];
			for( uint i = 0; i < countGebiete; ++i )
			{
				var rNachbarn = new List<uint>();
				pEbene.GetAreaNeighbours( i, rNachbarn );
				var nachbarncount = rNachbarn.Count;

				gebietsnachbarn[i] = new CGebietsNachbarnUsw();
				gebietsnachbarn[i].index = i;
				gebietsnachbarn[i].count = nachbarncount;
				gebietsnachbarn[i].nachbarn.AddRange( rNachbarn );
			}

			int nFarben = farben.Count;
			var nFarbnutzung = new int[nFarben];

			// Leere Gebiete ignorieren
			uint dwIndexUnassigned = pEbene.GetIndexUnassigned();

			// Both count helpers index the array by area index, which holds only before the sort,
			// so they must run first. Ignored areas keep count2 at zero.
			SetRelevanteNachbarnCounts( gebietsnachbarn, countGebiete, nFarben );
			SetNachbarsnachbarnCounts( gebietsnachbarn, countGebiete );

			// Areas with the most relevant neighbours, then the most neighbours' neighbours, are
			// coloured first.
			Array.Sort( gebietsnachbarn, new NachbarComparator() );

			// sortarray maps an original area index to its position in the sorted array; neighbour
			// lists store original indices and are resolved through it.
			var sortarray = new uint[countGebiete];
			for( uint i = 0; i < countGebiete; ++i )
			{
				sortarray[gebietsnachbarn[i].index] = i;
			}

			// Every record starts with colour 0, so that colour's usage starts at the area count.
			nFarbnutzung[0] = (int)countGebiete;
			for( int i = 1; i < nFarben; i++ )
				nFarbnutzung[i] = 0;

			bool bOverflow = false;
			int nMaxIterations = 20;


			usedcolors = 0;

			// The initial pass gives each area the lowest colour that none of its neighbours has.
			VerteileFarben( pEbene, true, nFarben, countGebiete, ref bOverflow, ref usedcolors, gebietsnachbarn, sortarray, nFarbnutzung );
			OptimierungTrace.TraceInformation(string.Format("Ebene {0}: usedcolors={1}",pEbene.GetPlurName(),usedcolors));


			if( modes == GenerateColorsModes.BalancePriority )
			{
				// Rekursive Aufrufe und Zuordnung aendern, bis es nicht besser	wird
				bool bWereChanges = true;
				int nIterations = 0;
				// The loop ends when a pass changes nothing, or breaks once the counter passes 20,
				// which allows at most 22 balancing passes.
				while( bWereChanges )
				{
					bWereChanges = VerteileFarben( pEbene, false, nFarben, countGebiete, ref bOverflow, ref usedcolors, gebietsnachbarn, sortarray, nFarbnutzung );
					if( nIterations++ > nMaxIterations )
					{
						// was ist? in einem Test blieb ich hier haengen, bei jeder Iteration trat einer der Faelle
						// auf, einer der wirklich nicht ordentlich funkt
						TraceHelper.Assert( false, false );
						break;
					}
				}
			}
			else
			{
				FarbenSortierenNachNutzung( nFarben, countGebiete, gebietsnachbarn, nFarbnutzung );
			}

			// Alle Gebiete bekommen Ihre Farben
			for( uint dwIndex = 0; dwIndex < countGebiete; dwIndex++ )
			{
				var index = sortarray[dwIndex];

				// The unassigned area and areas with a district lock keep their current colour.
				if( dwIndex == dwIndexUnassigned
				    || pEbene.HasDistrictLock( dwIndex ) )
					continue;

				if( gebietsnachbarn[index].farbe < 0 )
					pEbene.SetAreaColor( farben[0], dwIndex );
				else
					pEbene.SetAreaColor( farben[gebietsnachbarn[index].farbe], dwIndex );
			}

			// bOverflow setzt das Programm auf auf TRUE,
			// wenn es die Gruppen nicht fuer die vorhandenen
			// Farben normal unterteilen konnte.
			//
			// In dem Fall wurde die Farbe 0 fuer mehrere Geb. verw.
			return !bOverflow;
		}

		// Gebiete mit weniger als k-1 Nachbarn gelten als nicht relevant
		static bool IgnoriereGebiet( CGebietsNachbarnUsw pCurrGebInfo, int nFarben )
		{
			// With 5 colours, an area with 3 neighbours is ignored and one with 4 neighbours is
			// relevant.
			return pCurrGebInfo.count < ( nFarben - 1 );
		}

		// gibt true zureck, falls eine Zuordnung eines Gebietes zu einer anderen Gruppe
		// vorgenommen wurde, falls sie verbesert wird.
		static bool VerteileFarben( CGeoEbene pEbene, bool bInitial, int nFarben, int ngeb, ref bool bOverflow, ref int usedcolors,
		                            CGebietsNachbarnUsw[] gebietsnachbarn, uint[] sortarray, int[] nFarbnutzung )
		{
			var bWeitere = false;

			var dwIndexUnassigned = pEbene.GetIndexUnassigned();

			for( int index = 0; index < ngeb; ++index )
			{
				var pGebInfo = gebietsnachbarn[index];
				var alteFarbe = pGebInfo.farbe;
				if( bInitial )
					TraceHelper.Assert( alteFarbe == 0, false );

				// Marks the colours already used by neighbours; only colours above 0 are marked,
				// so 0 and the overflow value -1 never block a choice.
				var bFarben = new bool[nFarben];
				for( int j = 0; j < pGebInfo.nachbarn.Count; ++j )
				{
					var realnachbar = sortarray[pGebInfo.nachbarn[j]];
					var pNGebInfo = gebietsnachbarn[realnachbar];
					if( pNGebInfo.farbe > 0 )
						bFarben[pNGebInfo.farbe] = true;
				}

				// gewuenschtes Gebiet finden, Alte Farbe
				var k = alteFarbe;
				var m = 0;
				// In the initial pass the first free colour wins. In a balancing pass a free
				// colour is accepted only if its usage is at least 2 below the colour chosen so
				// far. For example, with the old colour used 10 times, free colour 2 used 7 times
				// and free colour 3 used 6 times, colour 2 is taken, and colour 3 fails because
				// 7-6 is less than 2.
				for( int i = 1; i < nFarben; i++ )
				{
					if( !bFarben[i] ) // Freie Farbe entdeckt
					{
						if( bInitial || ( nFarbnutzung[k] - nFarbnutzung[i] >= 2 ) )
						{
							// Farbe verwendbar
							m = i;
							// usedcolors also counts colours that a balancing pass accepts and
							// then replaces with a later one.
							if( m > usedcolors )
								usedcolors = m;

							if( bInitial )
								break; // die Farbe wird bei der Initiali- sierung immer genommen

							// Die kuenftig verwendeten Farben sollen Abstand zueinander haben, sonst nimmt man die alte.
							k = m;
						}
					}
				}

				// Zuordnung geaendert
				// Test auf die "Unassigned" Area
				// Gebiete mit Festgesetzten Farben werden auch ignoriert
				if( ( bInitial || ( m != 0 ) ) && pGebInfo.index != dwIndexUnassigned && !pEbene.HasDistrictLock( pGebInfo.index ) )
				{
					// m stays 0 only in the initial pass when no colour is free; the area is
					// marked -1 and the overflow is reported.
					if( m == 0 )
					{
						TraceHelper.Assert( bInitial, false );

						// Der Doc.Farben[0] wird bei diesem Gebiet verwendet
						if( alteFarbe >= 0 && alteFarbe < nFarben ) // defensive
							nFarbnutzung[alteFarbe]--;

						pGebInfo.farbe = -1;
						bOverflow = true;
						bWeitere = true;
					}
					else
					{
						// Moves one use from the old colour to the new one so the usage counts
						// stay consistent with the records.
						if( alteFarbe >= 0 && alteFarbe < nFarben ) // defensive
							nFarbnutzung[alteFarbe]--;

						if( m >= 0 && m < nFarben ) // defensive
							nFarbnutzung[m]++;

						pGebInfo.farbe = m;
						bWeitere = true;
					}
				}
			}
			return bWeitere;
		}

		// Sortiert die Farben so um, dass Farben, die viel genutzt werden, niedrige Nummern bekommen
		// Das geht mit den gegebenen Datenstrukturen rasch und einfach
		static void FarbenSortierenNachNutzung( int nFarben, int ngeb, CGebietsNachbarnUsw[] gebietsnachbarn, int[] nFarbnutzung )
		{
			// die Farben soweit umsortieren, dass die am haeufigsten ver-
			// wendeten Farben eine kleine Zahl haben
			for( int i = 1; i < nFarben; i++ )
			{
				// Works like a selection sort from position 1: it finds the later colour with the
				// highest usage that is strictly above position i's usage and swaps the two
				// labels. Usages [x,2,5,3] become [x,5,2,3] and then [x,5,3,2]. Colour 0 is never
				// moved.
				var max = -1;
				var k = 0;
				var wert = nFarbnutzung[i];

				for( int j = i + 1; j < nFarben; j++ )
				{
					if( nFarbnutzung[j] > wert )
					{
						max = j;
						wert = nFarbnutzung[j];
					}
				}

				// haeufigere Farben tauschen
				if( max >= 0 )
				{
					// The labels are swapped in every area record, so areas that shared a colour
					// still share one afterwards.
					for( int j = 0; j < ngeb; j++ )
					{
						var pGebInfo = gebietsnachbarn[j];
						if( pGebInfo.farbe == i )
						{
							pGebInfo.farbe = max;
						}
						else if( pGebInfo.farbe == max )
						{
							pGebInfo.farbe = i;
						}
					}

					// interne Datenstrukturen
					k = nFarbnutzung[i];
					nFarbnutzung[i] = nFarbnutzung[max];
					nFarbnutzung[max] = k;
				}
			}
		}

		/// <summary>
		/// Stores each area's relevant-neighbour count plus the relevant-neighbour counts of its
		/// neighbours. It relies on count2 already being set and on the array still being in
		/// area-index order. Neighbour indices above n are skipped.
		/// </summary>
		static void SetNachbarsnachbarnCounts( CGebietsNachbarnUsw[] pGebInfos, int n )
		{
			for( int i = 0; i < n; i++ )
			{
				var rBaseInfo = pGebInfos[i];
				var count = rBaseInfo.count2;

				for( int j = 0; j < rBaseInfo.nachbarn.Count; ++j )
				{
					var nachbar = rBaseInfo.nachbarn[j];
					if( nachbar > n )
						continue;

					var pNGebInfo = pGebInfos[nachbar];
					count += pNGebInfo.count2;
				}

				rBaseInfo.countNachbarsnachbarn = count;
			}
		}

		// Zaehlt die relevanten Nachbaren der Gebiede
		static void SetRelevanteNachbarnCounts( CGebietsNachbarnUsw[] pGebInfos, int n, int nFarben )
		{
			// count2 becomes the number of neighbours that are themselves relevant; ignored areas
			// are not visited and keep count2 at zero.
			for( int i = 0; i < n; i++ )
			{
				var pBaseInfo = pGebInfos[i];

				if( IgnoriereGebiet( pBaseInfo, nFarben ) )
					continue;

				var dwCount = 0;
				for( int j = 0; j < pBaseInfo.nachbarn.Count; ++j )
				{
					var nachbar = pBaseInfo.nachbarn[j];
					if( nachbar > n )
						continue;

					var pNGebInfo = pGebInfos[nachbar];
					if( !IgnoriereGebiet( pNGebInfo, nFarben ) )
						dwCount++;
				}

				// Ignorierte Gebiete haben die count2 0
				pBaseInfo.count2 = dwCount;
			}
		}

		/// <summary>
		/// Each finest area that does not yet belong to a district is matched by its centre point
		/// to the closest district, at the second finest level, that it may be assigned to. All
		/// pairs are collected first and then applied with one DoZuordnungAtomicForArray call.
		/// </summary>
		private void OnBearbeitenNichtzugeordnetezuordnen()
		{
			var pEbeneBausteine = GetGeo().GetFeinsteEbene();
			var pEbeneDistrikte = GetGeo().GetZweitFeinsteEbene();
			var pProgress = GetProgress();

			pProgress.SetProgressText( Resources.IDS_UNDO_ASSIGN_UNASSIGNED );
			pProgress.BeginProgress( (uint)pEbeneBausteine.GetAnzahlGebiete(), 0 );

			var bausteinIDs = new List<uint>();
			var zuordnungIDs = new List<uint>();

			var districtPolygons = new PolyPolygonF[pEbeneDistrikte.GetAnzahlGebiete()];
			var pretestDistrictPolygons = new PolygonF[pEbeneDistrikte.GetAnzahlGebiete()];

			// GetAreaFPolygon is in general not thread safe, but we have special support for it
			var allowParallelGetPolygon = MultithreadingSupportHelper.SupportsMultithreading(
				pEbeneBausteine.GetGeographicStructure(),
				MultithreadedAccessType.PolygonAccess,
				false);

			var schwerpunkte = new PointF[pEbeneBausteine.GetAnzahlGebiete()];
			// For a degenerate polygon whose centre is the origin and whose area is zero, the
			// top-left corner of the bounding box is used instead, unless that corner is the
			// origin too.
			Action<int> getAreaPolygonFunc = dw =>
			{
				var polygon = pEbeneBausteine.GetAreaFPolygon((uint)dw);
				schwerpunkte[dw] = polygon.CentralPoint;
				if (schwerpunkte[dw].X == 0f && schwerpunkte[dw].Y == 0f && polygon.Area == 0) {
					if (!(polygon.BoundingBox.Left == 0f && polygon.BoundingBox.Top == 0f)) {
						schwerpunkte[dw] = new PointF(polygon.BoundingBox.Left, polygon.BoundingBox.Top);
					}
				}

			};
			// Polygons are read in parallel only when the structure reports that parallel polygon
			// access is supported.
			if( allowParallelGetPolygon)
				Parallel.For(0, pEbeneBausteine.GetAnzahlGebiete(),getAreaPolygonFunc );
			else
				Enumerable.Range(0, pEbeneBausteine.GetAnzahlGebiete()).Foreach(getAreaPolygonFunc,false);

			for( uint dwDistrikt = 0; dwDistrikt < pEbeneDistrikte.GetAnzahlGebiete(); dwDistrikt++ )
			{
				districtPolygons[dwDistrikt] = pEbeneDistrikte.GetAreaFPolygon( dwDistrikt );
			}

			// es werden weitaus mehr Bausteinpolys als Distrikte gebraucht, deswegen statt dessen hier die
			// Distrikt-Vereinigungspolys vereinfachen, wobei die tlw. schon gecasht sein duerfen
			Parallel.For( 0, pEbeneDistrikte.GetAnzahlGebiete(), dwDistrikt =>
			                                  {
							  if (districtPolygons[dwDistrikt] != null && !districtPolygons[dwDistrikt].IsEmpty) {
							  	PolygonF pt = districtPolygons[dwDistrikt].ConvexHull;
							  	PolygonF polygonSimpleFScaled = pt.Simplify (pt.BoundingBox.Width / 1000 );
							  	pretestDistrictPolygons[dwDistrikt] = polygonSimpleFScaled;
							  } else {
							  	pretestDistrictPolygons[dwDistrikt] = new PolygonF();
							  }
			                                  } );

			// Caches aktualisieren, ist zwar langsam, aber: AreaID->Index-Abfragen vorher initialisieren
			// Ansonsten laufen viele Threads auf, die doppelt initialisieren
			pEbeneDistrikte.ValidateCaches();
			pEbeneDistrikte.GetFeinereEbene().ValidateCaches();
			pEbeneBausteine.ValidateCaches();

			var notYetAssignedBausteine = new List<int>();
			// collecting these ids is done seriously sequentially, so do not use maps or something similar!!
			for( var dw = 0; dw < pEbeneBausteine.GetAnzahlGebiete(); dw++ )
			{
				// Areas whose district index is non-zero, or that have an upward lock, are counted
				// as done. District 0 is treated as the unassigned area and is excluded as a
				// target below.
				if( pEbeneBausteine.BelongsTo( (uint)dw, pEbeneDistrikte ) != 0
				    || pEbeneBausteine.HasUpwardReferenceLock( (uint)dw ) )
				{
					pProgress.IncrementProgress( 1, 0 );
					continue;
				}
				notYetAssignedBausteine.Add( dw );
			}
			var pEbeneDistrikteCount = pEbeneDistrikte.GetAnzahlGebiete();
			BitArray forbiddenAssignments = null;
			// Flattens a pair into a bit index: with 3 districts, area 4 and district 2 map to 14.
			Func<int, uint, int> getForbiddenAssignIndex = ( baustein, distrikt ) =>
			{
				return baustein * pEbeneDistrikteCount + (int)distrikt;
			};
			// Without parallel polygon support, the assignment tests are all made here, one after
			// another, because the parallel loop below always runs on several threads.
			if (!allowParallelGetPolygon) {
				// IPretestAssignmentRestictions.TestAssignment is not thread safe
				forbiddenAssignments = new BitArray( pEbeneBausteine.GetAnzahlGebiete() * pEbeneDistrikte.GetAnzahlGebiete() );
				foreach( var baustein in notYetAssignedBausteine ) {
					for( uint distrikt = 0; distrikt < pEbeneDistrikte.GetAnzahlGebiete(); distrikt++ ) 
					{
						forbiddenAssignments[getForbiddenAssignIndex (baustein,distrikt)] = 
							!pEbeneDistrikte.AllowAssignTo((uint)baustein, distrikt);
					}
				}
			}

			// sync guards the progress object and sync2 guards both result lists, so each area and
			// its district are added as a pair and the lists stay aligned.
			var sync = new object();
			var sync2 = new object();

			Parallel.ForEach(notYetAssignedBausteine, dw =>
			{
				lock (sync)
				{
					pProgress.IncrementProgress( 1, 0 );
				}

				var schwerpunkt = schwerpunkte[dw];

				double distBester = double.MaxValue;
				uint zuordBester = uint.MaxValue;

				// A distance of MaxValue marks a district as excluded, because it is district 0 or
				// a forbidden target; a centre point inside the hull gets distance 0.
				var pretestAbstaende = new _PretestAbstand[pEbeneDistrikte.GetAnzahlGebiete()];
				// die Abstaende der Polygone vorab bestimmen, dies ist laut Doku relativ billig

				for( uint dwDistrikt = 0; dwDistrikt < pEbeneDistrikte.GetAnzahlGebiete(); dwDistrikt++ )
				{
					pretestAbstaende[dwDistrikt] = new _PretestAbstand();
					pretestAbstaende[dwDistrikt].m_dwDistrikt = dwDistrikt;
					pretestAbstaende[dwDistrikt].dAbstand = double.MaxValue;

					if( forbiddenAssignments == null) {
						// wir sind in parallelem Modus
						TraceHelper.Assert( allowParallelGetPolygon, false );
						if( dwDistrikt == 0 )
							continue; // Unassigned soll nicht zugeordnet werden

						// nicht zuordnungswillig? 
						if (!pEbeneDistrikte.AllowAssignTo ((uint)dw, dwDistrikt))
							continue;
					} else {
						if (dwDistrikt == 0 || forbiddenAssignments[getForbiddenAssignIndex(dw,dwDistrikt)])
							continue;
					}

					if( pretestDistrictPolygons[dwDistrikt].Contains(schwerpunkt) )
					{
						pretestAbstaende[dwDistrikt].dAbstand = 0;
						continue;
					}

					pretestAbstaende[dwDistrikt].dAbstand = pretestDistrictPolygons[dwDistrikt].GetDistanceTo(schwerpunkt);
				}

				// die Polygone sortieren, naeheres final Treffen
				Array.Sort( pretestAbstaende, new AbstandComparator() );
				for( var i = 0; i < pretestAbstaende.Length; i++ )
				{
					if( pretestAbstaende[i].dAbstand == double.MaxValue )
						break;

					// nicht dichter dran
					if( pretestAbstaende[i].dAbstand > distBester )
						continue;

					var districtId = pretestAbstaende[i].m_dwDistrikt;
					TraceHelper.Assert( districtId != 0, false );
					if( forbiddenAssignments == null ) {
						TraceHelper.Assert (pEbeneDistrikte.AllowAssignTo ((uint)dw, districtId), false);
					} else {
						TraceHelper.Assert(!forbiddenAssignments[getForbiddenAssignIndex(dw,districtId)], false);
					}

					// The exact distance is measured to the full district polygon, not to the
					// simplified hull.
					var polygonF = districtPolygons[districtId];
					if( !polygonF.IsEmpty )
					{
						double dist = polygonF.GetDistanceTo(schwerpunkt);
						if( dist < distBester )
						{
							distBester = dist;
							zuordBester = districtId;
							continue;
						}
					}


				}

				// An area with no allowed district is not added, so it stays unassigned.
				if( zuordBester != uint.MaxValue )
				{
					lock (sync2) {
						bausteinIDs.Add ((uint)dw);
						zuordnungIDs.Add (zuordBester);
					}
				}
				else
				{
					TraceHelper.Assert(false, false);
				}
			} );

			// The district polygons are disposed once the search is over; the collected pairs are
			// in no particular order because they were added in parallel.
			for( int j = 0; j < pEbeneDistrikte.GetAnzahlGebiete(); j++ )
			{
				districtPolygons[j].Dispose();
			}

			// DoZuordnung invalidiert ebene aus der aus gerechnet wird, also muessen wir sammeln
			DoZuordnungAtomicForArray( Resources.IDS_UNDO_ASSIGN_UNASSIGNED, pEbeneBausteine,
				bausteinIDs, pEbeneDistrikte, zuordnungIDs );

			pProgress.EndProgress( 0 );
		}
	}

	/// <summary>
	/// Per-area record for colouring: index is the original area index, farbe is the current colour
	/// (0 at start, -1 after an overflow), count is the number of neighbours, count2 the number of
	/// relevant neighbours, and countNachbarsnachbarn the second-level score.
	/// </summary>
	class CGebietsNachbarnUsw
	{
		public uint index;
		public int farbe;
		public int count;
		public int count2;
		public int countNachbarsnachbarn;
		public List<uint> nachbarn = new List<uint>();
		public int freiefarben;

		public CGebietsNachbarnUsw()
		{
			farbe = 0;
			freiefarben = 0;
			count = 0;
			countNachbarsnachbarn = 0;
			freiefarben = int.MaxValue;
		}
	}

	/// <summary>
	/// Sorts in descending order by count2, then by countNachbarsnachbarn; records that are equal
	/// on both compare as 0.
	/// </summary>
	class NachbarComparator : IComparer<CGebietsNachbarnUsw>
	{
		public int Compare( CGebietsNachbarnUsw x, CGebietsNachbarnUsw y )
		{
			int c = x.count2;
			int d = y.count2;
			if( c < d )
				return 1;

			if( c > d )
				return -1;

			c = x.countNachbarsnachbarn;
			d = y.countNachbarsnachbarn;
			if( c < d )
				return 1;

			if( c > d )
				return -1;

			return 0;
		}
	}

	/// <summary>
	/// Pairs a district index with its estimated distance; MaxValue marks an excluded district.
	/// </summary>
	class _PretestAbstand
	{
		public uint m_dwDistrikt;
		public double dAbstand;
	}

	/// <summary>
	/// Sorts in ascending order by estimated distance, so excluded districts end up last.
	/// </summary>
	class AbstandComparator : IComparer<_PretestAbstand>
	{
		public int Compare( _PretestAbstand x, _PretestAbstand y )
		{
			if( x.dAbstand < y.dAbstand )
				return -1;

			if( x.dAbstand == y.dAbstand )
				return 0;

			return 1;
		}
	}
}
