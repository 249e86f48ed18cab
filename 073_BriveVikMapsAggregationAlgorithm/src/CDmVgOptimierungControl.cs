/*
 * Adapts a two-level area model to an iterative district optimisation. Building blocks of the
 * finest level act as customers, and growable areas of the next coarser level act as sites. Init
 * must run first: it fills parallel mapping lists that translate between compact internal indices
 * and real area indices, drops customers that no site may take, and caches positions and weights.
 * The optimiser then reads positions, weights, neighbours and distances through the provider
 * methods and asks DarfZuordnenZu before each assignment. When a capacity column is set,
 * BeforeIteration and AfterLastIteration shrink per-site radii and add forbidden pairs, and
 * GetZuordnung maps the results back to real district indices.
 */
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Common.Logging;

#region Standard namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime;
#endregion
#region BriveVik namespaces
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Winforms;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.WinApi;
#endregion
#region GeoDatenManVG namespaces
using BriveVik.Maps.Aggregation.Algorithms.Properties;
#endregion
using BriveVik.Common.Registry;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using Resources = BriveVik.Maps.Aggregation.Algorithms.Properties.Resources;
#pragma warning disable CS0660, CS0661, CS8097, CS0164, CS0168

namespace BriveVik.Maps.Aggregation.Algorithms;


/// <summary>
/// All per-run state lives in instance fields, while ShouldAbortFunc is static and shared by every
/// instance.
/// </summary>
internal class CDmVgOptimierungControl : IVGOptimierung
{
    /// <summary>
    /// Supplies geometry, data columns and stored site records; it is set by Init and used by most
    /// methods, so they need Init to have run first.
    /// </summary>
    CDistManDoc pDoc;
    /// <summary>
    /// Site positions and fixed weights, indexed by internal site index; after Init it has the same
    /// length as mappingStandortIDs.
    /// </summary>
    List<CFPointWithWeight> standorte = new List<CFPointWithWeight>();
    /// <summary>
    /// Customer positions indexed by internal customer index; entries are removed together with
    /// mappingKundenIDs so both stay aligned.
    /// </summary>
    List<PointF> kundenpos = new List<PointF>();
    IDistanceCalculation distanceCalculation = new EuklidischeDistanz();
    /// <summary>
    /// Set only through the DistanceCalculation setter, as the same object cast to the batch
    /// interface; it stays null when the calculation lacks that interface, and GetPseudoDistanz
    /// then falls back to single-pair calls.
    /// </summary>
    IDistanceCalculationBatch distanceCalculationBatch;
    /// <summary>
    /// Used as the number of sites per serpentine strip in ReorderDistrikte and as a divisor for
    /// the capacity hint of entferneKunden.
    /// </summary>
    private const int DISTRIKTE_PRO_STREIFEN = 10;

    private const int VK_ESCAPE = 0x1B;
    private const uint MB_ICONQUESTION = 0x20;

    bool bFloatingStandorte;
    bool bRecalcStandorte;

    float fArithGeomFaktor;
    // Geometrisches vs. Arithmetisches Mittel: als seperater Geom. Faktor abgetrennt 0:alles Arithmetisch, 1:Geometrisch
    int nDatenspalte;

    /// <summary>
    /// Chooses how Init places sites: the weighted centroid of the district's customers, the
    /// position of a stored site record, or unplaced at float.MaxValue; see the KOORD_MODUS
    /// constants.
    /// </summary>
    int nKoordModus;
    bool bMitStandortGewichten;
    bool bMitDistriktGewichten;
    int nHierarchieBeachten; // -1 ist nicht beachten, hierarchieebene>=0 beachten
    float fGewichtHierarchGrenze; // als Faktor

    int nDistHierarchieBeachten; // -1 ist nicht beachten, hierarchieebene>0 beachten

    /// <summary>
    /// The mapping lists go from internal index to real area index; the remapping lists go the
    /// other way and hold uint.MaxValue for areas that are not part of the run.
    /// </summary>
    List<uint> mappingKundenIDs = new List<uint>();
    List<uint> remappingKundenIDs = new List<uint>();
    List<uint> mappingStandortIDs = new List<uint>();
    List<uint> remappingStandortIDs = new List<uint>();
    /// <summary>
    /// Real indices of customers removed in Init, sorted with CmpDWORDDesc so GetZuordnung can
    /// binary-search them with the same comparer.
    /// </summary>
    List<uint> aussortierte = new List<uint>();
    /// <summary>
    /// Holds at most one extra neighbour per building block for areas separated by water;
    /// CalcInselNachbarn fills it and GetNachbarn appends the entry.
    /// </summary>
    Dictionary<uint, uint> sundNachbarn = new Dictionary<uint, uint>();
    /// <summary>
    /// Cache from a point to the hierarchy area containing it; keys are exact coordinates, so only
    /// points seen before, such as customer and site positions, hit the cache.
    /// </summary>
    Dictionary<PointF, uint> punkt2Hierarch = new Dictionary<PointF, uint>();
    uint dwMaxDistrikte;
    CGeoEbene pDistEbene;
    CGeoEbene pBausteinEbene;
    CGeoEbene pHierarchieEbene;

    // sollen Standorte/Kunden zugeordnet werden dürfen, die mehr als fMaxDistance weit voneinander entfernt sind
    float fMaxDistance;

    int nConstraintDatenspalte;   // falls -1, wird die Option nicht beachtet und nichts durch Constraint eingeschraenkt
    double dConstraintMaxVal;    // double.MaxValue, solange nicht gesetzt
    bool bAlleDistrikteAmConstraintLimit; // reines Cache für die Optimierung, brauchen wir weil Constraint in jeder Iteration neu gebildet wird

    List<float>			dataConstraintDeterminedMaxDistances = new List<float>();		// analysierte Maxdistanz, um der Datenspalte mit Kapazität gerecht zu werden

    /// <summary>
    /// Customer-site pairs of internal indices that DarfZuordnenZu refuses; LimitDataConstrained
    /// adds pairs to it.
    /// </summary>
    CRelationBag<uint, uint> specialForbiddenAssignments = new CRelationBag<uint, uint>();

    CAreaIDArray m_pVerwendeteDistrikte;

    enum NichtZugeordneteZuordnung { Leave, SetToUnassigned };
    /// <summary>
    /// Decides what GetZuordnung returns for customers the optimiser left unassigned: 0, or the
    /// district the building block currently belongs to.
    /// </summary>
    NichtZugeordneteZuordnung NichtZugeordneteZuordnungOptions;

    /// <summary>
    /// Optimisation group per real area index for the building-block side and the district side; a
    /// list stays empty when no group was created, and every lookup then yields 0.
    /// </summary>
    List<uint> optGruppenBausteine = new List<uint>();
    List<uint> optGruppenDistrikte = new List<uint>();

    int nMaxIterationen;
    bool bUseNachbarschaftsmatrix;

    /// <summary>
    /// 0 while running, 1 when the run is to stop, 2 when it is to stop and be discarded;
    /// GetAborted and GetCancelOpt read it.
    /// </summary>
    int nAborted;
    // optimization canceled either by user directly or by different modules through Undo... etc.

    public CDmVgOptimierungControl()
    {
        bFloatingStandorte = true;
        bRecalcStandorte = true;
        fArithGeomFaktor = 0.1f;
        nDatenspalte = 1;
        bMitStandortGewichten = false;
        nHierarchieBeachten = -1;
        nDistHierarchieBeachten = -1;
        pHierarchieEbene = null;
        nAborted = 0;
        dwMaxDistrikte = uint.MaxValue;
        m_pVerwendeteDistrikte = null;
        fMaxDistance = float.MaxValue;
        NichtZugeordneteZuordnungOptions = NichtZugeordneteZuordnung.SetToUnassigned;
        nConstraintDatenspalte = -1;
        dConstraintMaxVal = double.MaxValue;
        bAlleDistrikteAmConstraintLimit = false;
        pDoc = null;
        pDistEbene = null;
        pBausteinEbene = null;
        // The iteration limit and the neighbourhood-matrix switch are read from the registry once
        // per instance, with 60 and enabled as defaults.
        nMaxIterationen = Registry.Default.ReadValue("Optimierung", "Iterationen", 60);
        bUseNachbarschaftsmatrix = Registry.Default.ReadValue("Optimierung", "Nachbarschaftsmatrix", 1) != 0;
    }



    //////////////
    // IConfigureable

    public void Init(CDistManDoc apDoc)
    {
        pDoc = apDoc;

        // Clears every derived list so Init can be called again for a new run on the same
        // instance.
        standorte.RemoveAll();
        kundenpos.RemoveAll();
        mappingKundenIDs.RemoveAll();
        remappingKundenIDs.RemoveAll();
        mappingStandortIDs.RemoveAll();
        remappingStandortIDs.RemoveAll();
        sundNachbarn.RemoveAll();
        punkt2Hierarch.RemoveAll();

        // Levels set earlier through SetAggregatEbene or SetBasisEbene are kept; only missing ones
        // default to the second-finest and the finest level.
        if (pDistEbene == null)
            pDistEbene = pDoc.GetGeo().GetZweitFeinsteEbene();
        if (pBausteinEbene == null)
            pBausteinEbene = pDoc.GetGeo().GetFeinsteEbene();

        // A hierarchy index of -1 disables hierarchy handling; any other value selects that level,
        // and GetPseudoDistanz then penalises pairs that cross its borders.
        if (nHierarchieBeachten != -1)
            // Always GetEbene 0-based here
            pHierarchieEbene = pDoc.GetGeo().GetEbene(nHierarchieBeachten, false);
        else
            pHierarchieEbene = null;

        uint dw, _kunIdx;

        // Internal lists start empty with a growth hint, while each remapping list gets one slot
        // per real area of its level.
        mappingKundenIDs.SetSize(0, 500);
        mappingStandortIDs.SetSize(0, 500);
        remappingKundenIDs.SetSize(pBausteinEbene.GetAnzahlGebiete(), 1);
        remappingStandortIDs.SetSize(pDistEbene.GetAnzahlGebiete(), 1);

        // With an explicit district list, only those districts become sites, in the given order;
        // every other real district maps to uint.MaxValue.
        if (m_pVerwendeteDistrikte != null)
        {
            for (dw = 0; dw < pDistEbene.GetAnzahlGebiete(); dw++)
                remappingStandortIDs[(int)dw] = uint.MaxValue;

            for (int i = 0; i < m_pVerwendeteDistrikte.GetSize(); i++)
            {
                dw = pDistEbene.AreaIDToIndex(m_pVerwendeteDistrikte.GetAt(i));

                TraceHelper.Assert(dw != uint.MaxValue && pDistEbene.CanGrowArea(dw), false);
                mappingStandortIDs.Add(dw);

                remappingStandortIDs[(int)dw] = (uint)(mappingStandortIDs.GetSize() - 1);
            }
        }
        else
            for (dw = 0; dw < pDistEbene.GetAnzahlGebiete(); dw++)
            {
                // Without a list, each growable, assigned district becomes a site until
                // dwMaxDistrikte is reached; the rest map to (uint)-1, which is uint.MaxValue.
                // Example: with dwMaxDistrikte 3, a fourth growable district is skipped.
                bool bMaxMitarbeiterOverflow = mappingStandortIDs.GetSize() >= dwMaxDistrikte;
                bool bMitarbeiterCandidate = pDistEbene.CanGrowArea(dw) && !bMaxMitarbeiterOverflow;

                // nicht zugeordnete Gebiete können KEIN Mitarbeiter sein
                bMitarbeiterCandidate &= (CAlphanumericAreaID)pDistEbene.IndexToAreaID(dw) != CAlphanumericAreaID.NichtZugeordnet;

                if (bMitarbeiterCandidate)
                    mappingStandortIDs.Add(dw);

                remappingStandortIDs[(int)dw] = (uint)(bMitarbeiterCandidate ? mappingStandortIDs.GetSize() - 1 : -1);
            }

        var feinere = pDistEbene.GetFeinereEbene();

        // A building block becomes a customer only when its centroid is not empty, it has no
        // upward reference lock on the level below the districts, and it is not the unassigned
        // area; locked blocks instead add to their district's fixed weight.
        for (dw = 0; dw < pBausteinEbene.GetAnzahlGebiete(); dw++)
        {
            int nOldSiz = mappingKundenIDs.GetSize();

            bool hasLockingGeo = CalcKundePosRealID(dw).IsEmpty == false;

            if (hasLockingGeo && feinere.HasUpwardReferenceLock(dw) == false
                              && (CAlphanumericAreaID)pBausteinEbene.IndexToAreaID(dw) != CAlphanumericAreaID.NichtZugeordnet)
                mappingKundenIDs.Add(dw);

            bool bChanged = nOldSiz < mappingKundenIDs.GetSize();
            remappingKundenIDs[(int)dw] = (uint)(bChanged ? mappingKundenIDs.GetSize() - 1 : -1);
        }


        kundenpos.SetSize(mappingKundenIDs.GetSize(), 1);
        // Stops filling at the first exception without passing it on; later positions keep what
        // SetSize put there.
        try
        {
            for (dw = 0; dw < mappingKundenIDs.GetSize(); dw++)
            {
                kundenpos[(int)dw] = CalcKundePosRealID(mappingKundenIDs[(int)dw]);
                if (pHierarchieEbene != null)
                    punkt2Hierarch[kundenpos[(int)dw]] = pBausteinEbene.BelongsTo(mappingKundenIDs[(int)dw], pHierarchieEbene);
            }
        }
        catch (Exception)
        {
        }

        standorte.SetSize(mappingStandortIDs.GetSize(), 1);
        for (dw = 0; dw < mappingStandortIDs.GetSize(); dw++)
        {
            PointF fpt = default;
            if (nKoordModus == KOORD_MODUS_NEU)
            {
                fpt.Y = fpt.X = float.MaxValue;
            }
            else if (nKoordModus == KOORD_MODUS_SCHWERPUNKT)
            {
                fpt = CalcWeightedStandort(dw);
            }
            else
            {
                StandortArray pStandorteZurEbene = new StandortArray();
                // If the district has no stored site record, the first record of the unassigned
                // district is taken and assigned to this district.
                bool b = pDoc.m_AlleStandorte.FindByKey(pDistEbene, mappingStandortIDs[(int)dw], pStandorteZurEbene);
                if (!b)
                    b = pDoc.m_AlleStandorte.FindByKey(pDistEbene, pDistEbene.GetIndexUnassigned(), pStandorteZurEbene);
                if (b && pStandorteZurEbene.GetSize() > 0)
                {
                    var pStandort = pStandorteZurEbene[0];
                    TraceHelper.Assert(pStandort != null, false);

                    fpt = pStandort.GetPosition();
                    pDoc.m_AlleStandorte.AssignToDistrict(pStandort, pDistEbene.IndexToAreaID(mappingStandortIDs[(int)dw]), pDistEbene);
                }
                else
                {
                    fpt.Y = fpt.X = float.MaxValue;
                }
            }
            standorte[(int)dw] = new CFPointWithWeight(fpt);
            // The fixed weight is the data-column sum over the district's locked fine areas,
            // computed once here.
            standorte[(int)dw].gewicht = CalcStandortFixKundenWeight(dw);
            if (pHierarchieEbene != null)
            {
                // Hierarchy Lookup einrichten
                punkt2Hierarch[fpt] = pHierarchieEbene.AreaFromPoint(fpt);
            }
        }
        // Groups must exist before the reachability check below, because DarfZuordnenZu compares
        // group numbers.
        CalcOptGruppen();

        aussortierte.RemoveAll();
        // Walks backwards so RemoveAt does not shift indices still to be visited; the uint counter
        // ends when decrementing 0 wraps to uint.MaxValue, and with no customers the start value
        // (uint)(0-1) already equals it.
        for (_kunIdx = (uint)(GetKundeCount() - 1); _kunIdx != uint.MaxValue; _kunIdx--)
        {
            if (CanAssignToSomeMitarbeiter(_kunIdx) == false)
            {
                aussortierte.Add(mappingKundenIDs[(int)_kunIdx]);
                mappingKundenIDs.RemoveAt(_kunIdx);
                kundenpos.RemoveAt(_kunIdx);
            }
        }
        List<uint> entferneKunden = new List<uint>();
        // Capacity pre-distribution works on the already reduced lists; entferneKunden holds
        // internal indices in ascending order, so it is also removed from the back.
        InitDataConstrained(entferneKunden);
        for (int i = entferneKunden.GetSize() - 1; i >= 0; i--)
        {
            _kunIdx = entferneKunden[i];

            aussortierte.Add(mappingKundenIDs[(int)_kunIdx]);
            mappingKundenIDs.RemoveAt(_kunIdx);
            kundenpos.RemoveAt(_kunIdx);
        }
        aussortierte.Sort(new CmpDWORDDesc());

        // Customer remapping is rebuilt from scratch because each removal shifted every later
        // internal index.
        for (dw = 0; dw < remappingKundenIDs.GetSize(); dw++)
            remappingKundenIDs[(int)dw] = uint.MaxValue;

        for (dw = 0; dw < mappingKundenIDs.GetSize(); dw++)
            remappingKundenIDs[(int)mappingKundenIDs[(int)dw]] = dw;


        // Normalisation needs pBausteinEbene, which may still have been null when
        // DistanceCalculation was set.
        ApplyDistanceNormalisierung();

        // Writes the mappings to the trace log only when information tracing is on.
        DumpMappings();
    }



    //////////////
    // IVGOptimisationProvider

    public virtual PointF GetStandortPos(uint dw)
    {
        return standorte[(int)dw].p;
    }

    public virtual double GetStandortWeight(uint dw)
    {
        // District weights take precedence over site-record weights; site weights are percentages,
        // so 150 gives 1.5. Without either option, or without a record, the weight is 1.0.
        if (bMitDistriktGewichten)
        {
            uint _distIdx = mappingStandortIDs[(int)dw];
            return pDistEbene.GetWichte(_distIdx);
        }
        else if (bMitStandortGewichten)
        {
            StandortArray pStandorteZurEbene = new StandortArray();
            bool b = pDoc.m_AlleStandorte.FindByKey(pDistEbene, mappingStandortIDs[(int)dw], pStandorteZurEbene);
            if (b && pStandorteZurEbene.GetSize() > 0)
            {
                var pStandort = pStandorteZurEbene[0];
                return pStandort.GetWichte() / 100.0f;
            }
        }

        return 1.0;
    }

    public virtual int GetStandortCount()
    {
        return mappingStandortIDs.GetSize();
    }

    public virtual void SetStandortPos(uint dw, PointF fpt)
    {
        // Replaces the entry but keeps its fixed weight, and stores the new position's hierarchy
        // area so GetHierarchGebiet finds it in the cache.
        standorte[(int)dw] = new CFPointWithWeight(fpt) { gewicht = standorte[(int)dw].gewicht };
        if (pHierarchieEbene != null)
        {
            // Hierarchy Cache aktualisieren
            punkt2Hierarch[fpt] = pHierarchieEbene.AreaFromPoint(fpt);
        }
    }



    public virtual double GetStandortFixKundenWeight(uint dw)
    {
        return standorte[(int)dw].gewicht;
    }

    public virtual string GetStandortBez(uint dw)
    {
        String sStandort = "";

        // Falls back to the level's singular name plus the formatted area id when the area has no
        // text.
        pDistEbene.GetAreatext(mappingStandortIDs[(int)dw], ref sStandort);
        if (sStandort.IsEmpty())
        {
            String sPrefix = pDistEbene.GetSingName();
            String sPostfix = pDistEbene.IndexToAreaID(mappingStandortIDs[(int)dw]).Format(pDistEbene.GetStellenGesamt());
            sStandort = sPrefix + " " + sPostfix;
        }
        return sStandort;
    }


    public void SetDatenspalte(int ds)
    {
        nDatenspalte = ds;
    }
    public int GetDatenspalte()
    {
        return nDatenspalte;
    }
    public virtual PointF GetKundePos(uint dw)
    {
        return kundenpos[(int)dw];
    }
    public virtual double GetKundeWeight(uint dw)
    {
        return GetKundeWeightRealID(mappingKundenIDs[(int)dw]);
    }

    public virtual int GetKundeCount()
    {
        return mappingKundenIDs.GetSize();
    }


    public virtual void GetNachbarn(uint dw, List<uint> nachbarn)
    {
        // Collects real neighbour indices, adds the neighbour across water if one exists, then
        // compacts the list in place into internal indices, dropping areas that are not customers.
        // Example: real neighbours [7, 9] where only 9 is a customer, at internal index 2, give
        // [2].
        pBausteinEbene.GetAreaNeighbours(mappingKundenIDs[(int)dw], nachbarn);

        if (sundNachbarn.TryGetValue(mappingKundenIDs[(int)dw], out var _inSUNDNachbarn))
            nachbarn.Add(_inSUNDNachbarn);

        uint nNachbarn = 0;
        for (uint i = 0; i < nachbarn.GetSize(); i++)
            if (remappingKundenIDs[(int)nachbarn[(int)i]] != uint.MaxValue)
                nachbarn[(int)nNachbarn++] = remappingKundenIDs[(int)nachbarn[(int)i]];

        if (nNachbarn < nachbarn.GetSize())
            nachbarn.SetSize((int)nNachbarn, 1);
    }

    public virtual string GetKundeBez(uint dw)
    {
        String sKunde = "";
        pBausteinEbene.GetAreatext(mappingKundenIDs[(int)dw], ref sKunde);
        return sKunde;
    }

    public double GetKundeWeightRealID(uint dw)
    {
        // Two reserved column values choose non-data weightings: int.MaxValue counts every
        // customer as 1 and 0x7FFFFFFE gives 0. A value that cannot be read also counts as 0.
        if (nDatenspalte == int.MaxValue)
            return 1.0;    // 1 Gewicht pro Kunde
        else if (nDatenspalte == 0x7FFFFFFE)
            return 0.0; // nach Fläche optimieren
        else
        {
            CDatenspalte pDatensp = pDoc.m_Daten.m_Spalten[nDatenspalte];
            bool bOK;
            double dGew = pDoc.GetValueDOUBLE(pDatensp, out bOK, dw, pBausteinEbene);
            if (!bOK)
                dGew = 0.0;
            return dGew;
        }
    }

    public PointF CalcKundePosRealID(uint dw)
    {
        CGeoEbene pEbene = pBausteinEbene;
        return pEbene.GetAreaFSchwerpunkt(dw);
    }

    public uint GetKundeRealID(uint dw)
    {
        return mappingKundenIDs[(int)dw];
    }
    public uint GetStandortRealID(uint dw)
    {
        return mappingStandortIDs[(int)dw];
    }


    public void CalcInselNachbarn()
    {
        // Links islands: shapes built from the level 0 borders are sorted largest first, and each
        // shape is tied to the nearest larger shape, measured from its centroid. The largest shape
        // has no larger one and so gets no link.
        var pGeo = pBausteinEbene.GetMyGeo();
        CGeoEbene? pEbene = pGeo.GetEbene(0, false);

        List<PolygonF> inselShapes = new List<PolygonF>();
        for (int i = 0; i < pEbene.GetAnzahlGrenzen(); i++)
        {
            PointF[]? Koord = default; int AnzKoord = default;
            if (pEbene.GetBorderKoord(i, out Koord, out AnzKoord))
            {
                PolygonF f = new PolygonF();
                f.Attach(Koord);
                inselShapes.Add(f);
            }
        }

        // nach Fläche absteigend sortieren
        inselShapes.Sort(new vglFPolyFlaecheDesc());

        for (int i = 0; i < inselShapes.GetSize(); i++)
        {
            int closestDistanceIndex = int.MaxValue;
            double closestDistanceVal = double.MaxValue;
            for (int j = 0; j < i; j++)
            {
                double dst = inselShapes[j].GetDistanceTo(inselShapes[i].Centroid);
                if (dst < closestDistanceVal)
                {
                    closestDistanceVal = dst;
                    closestDistanceIndex = j;
                }
            }

            if (closestDistanceIndex != int.MaxValue)
            {
                var p1 = inselShapes[i].InnerPoint;
                var p2 = inselShapes[closestDistanceIndex].InnerPoint;

                // Inner points map to building blocks; a link is stored only when both points fall
                // in different blocks and the first block has none yet, so each block gets at most
                // one neighbour across water, recorded in one direction.
                uint dwE1 = pBausteinEbene.AreaFromPoint(p1);
                uint dwE2 = pBausteinEbene.AreaFromPoint(p2);

                if (dwE1 != uint.MaxValue && dwE2 != uint.MaxValue && dwE1 != dwE2
                    && !sundNachbarn.TryGetValue(dwE1, out var handle))
                {
                    OptimierungTrace.TraceInformation("Gebiet " + pBausteinEbene.IndexToAreaID(dwE1).Format(0)
                                                                + " und " + pBausteinEbene.IndexToAreaID(dwE2).Format(0) + " sind Nachbarn übers Meer.");
                    sundNachbarn[dwE1] = dwE2;
                }
            }
        }
    }


    //////////////
    // IVGOptimisationControl

    public virtual float GetGeomArithFaktor()
    {
        return fArithGeomFaktor;
    }

    public void SetGeomArithFaktor(float f)
    {
        fArithGeomFaktor = f;
    }


    public IDistanceCalculationBatchContext GetPseudoDistanceBatchContext(CacheOptions cacheOptions)
    {
        // Returns null when the distance calculation has no batch support; GetPseudoDistanz then
        // uses the single-pair call.
        return this.distanceCalculationBatch?.CreateBatchContext(cacheOptions);
    }

    public PointF CalcWeightedCentroid(IEnumerable<uint> kunden)
    {
        var weightedPoints = kunden.Select(
            _kunIdx => new WeightedPoint { Point = GetKundePos(_kunIdx), Weight = GetKundeWeight(_kunIdx) });
        // The centroid calculation is handed to the distance calculation, so its notion of
        // distance also shapes the centre.
        PointF centroid = this.DistanceCalculation.CalcWeightedCentroid(weightedPoints);
        return centroid;
    }

    public virtual double GetPseudoDistanz(PointF fpt1, PointF fpt2, IDistanceCalculationBatchContext batchContext)
    {
        double dist = 0;

        if (this.distanceCalculationBatch != null && batchContext != null)
        {
            dist = this.distanceCalculationBatch.GetComparableDistance(fpt1, fpt2, batchContext);
        }
        else
        {
            dist = this.DistanceCalculation.GetComparableDistance(fpt1, fpt2);
        }

        double dBonus = 1.0;

        // A pair in different hierarchy areas gets factor fGewichtHierarchGrenze × 2, halved back
        // when the areas are adjacent. Example: 1.5 gives 3.0 for non-adjacent and 1.5 for
        // adjacent areas. The same area, or a point outside the hierarchy level, keeps 1.0.
        if (pHierarchieEbene != null)
        {
            uint dwE1 = GetHierarchGebiet(fpt1);
            uint dwE2 = GetHierarchGebiet(fpt2);
            if (dwE1 != dwE2 && dwE1 != uint.MaxValue && dwE2 != uint.MaxValue)
            {
                dBonus *= fGewichtHierarchGrenze;
                dBonus *= 2.0;
                List<uint> vAnliegende = new List<uint>();
                pHierarchieEbene.GetAreaNeighbours(dwE1, vAnliegende);
                for (int i = 0; i < vAnliegende.GetSize(); i++)
                {
                    if (vAnliegende[i] == dwE2)
                    {
                        dBonus /= 2.0;
                        break;
                    }
                }
            }
        }

        double res = dist * dBonus;
        return res;
    }

    public double GetRealMeterDistanz(PointF fpt1, PointF fpt2)
    {
        double res = this.DistanceCalculation.GetRealDistance(fpt1, fpt2);
        return res;
    }


    public virtual bool UseFloatingStandorte()
    {
        return bFloatingStandorte;
    }
    public void SetUseFloatingStandorte(bool b)
    {
        bFloatingStandorte = b;
    }
    public virtual bool RecalcStandorte()
    {
        return bRecalcStandorte;
    }
    public void SetRecalcStandorte(bool b)
    {
        bRecalcStandorte = b;
    }

    public virtual double GetMaxDist()
    {
        // Upper bound from the diagonal of the whole geography's bounding rectangle: width 3000
        // and height 4000 give 5000.
        RectangleF bndRect = pBausteinEbene.GetMyGeo().GetGstv();
        return Math.Sqrt(bndRect.Width * bndRect.Width + bndRect.Height * bndRect.Height);
    }

    internal static double Distanz(PointF pt1, PointF pt2)
    {
        // Plain Euclidean distance computed in double precision: (0,0) to (3,4) gives 5.
        var res = Math.Sqrt(((double)pt1.X - (double)pt2.X) * ((double)pt1.X - (double)pt2.X) + ((double)pt1.Y - (double)pt2.Y) * ((double)pt1.Y - (double)pt2.Y));
        return res;
    }

    internal static bool _IsFeinsteEbene(CGeoEbene eb)
    {
        // True only when eb has the same level id as its geography's finest level.
        int nFeinste = eb.GetMyGeo().GetFeinsteEbene().GetEbenenID();

        return eb.GetEbenenID() == nFeinste;
    }

    public virtual void ProgressCallback(string? meldung = null)
    {
        // A null message sets the empty string, clearing the status text.
        string pText = "";
        if (meldung != null)
            pText = meldung;

        pDoc.SetStatusText(pText);
    }
    public virtual void DebugCallback(string? meldung = null)
    {
        if (meldung == null)
            return;

        var pText = meldung;
        pDoc.DoDebugMessage(pText);
    }


    public virtual int GetMaxIterationen()
    {
        return nMaxIterationen;
    }

    public virtual int GetMinIterationen()
    {
        // Returns 0 when no capacity constraint is active; otherwise it returns 20, which also
        // sets the length of the radius schedule in BeforeIteration.
        if (nConstraintDatenspalte < 0 || dConstraintMaxVal == double.MaxValue)
            return 0;   // es wird nur ein Ziel verfolgt

        return 20;  // 2 Ziele: Radius und Kapazität, mindestens 20 Schritte
    }


    public virtual bool AskAbort()
    {
        // ShouldAbortFunc is polled first; the dialog appears only when it reports an abort
        // request.
        bool bAbort = ShouldAbortFunc();
        if (!bAbort)
            return false;

        int answer = pDoc.Question(MB_ICONQUESTION, Resources.IDS_APPLY, Resources.IDS_CANCEL, Resources.IDS_CONTINUE, Resources.IDP_OPTGEB_APPLYINTERMEDIATE, 2);

        TraceHelper.Assert(nAborted == 0, false);	// should be called only first time when nAborted==0

        // Answer 1 sets nAborted to 1 and answer 2 sets it to 2; any other answer continues and
        // leaves nAborted unchanged.
        if (answer == 1)
        {
            nAborted = 1;
        }
        else if (answer == 2)
        {
            nAborted = 2;
        }

        if (answer == 1 || answer == 2)
            return true;

        return false;	// continue with the optimisation...
    }

    public virtual bool DarfZuordnenZu(uint dwKunde, uint dwMitarbeiter)
    {
        // Distance checks run when a global maximum distance is set or this site already has a
        // radius entry from LimitDataConstrained, and only when the customer level is the finest
        // level.
        bool bConstraints = !(fMaxDistance == float.MaxValue);
        bConstraints |= (dwMitarbeiter < dataConstraintDeterminedMaxDistances.GetSize());
        bConstraints &= _IsFeinsteEbene(GetBasisebene());

        // Indices that map to nothing arrive as uint.MaxValue and are refused.
        if (dwKunde == uint.MaxValue || dwMitarbeiter == uint.MaxValue)
            return false;

        if (bConstraints)
        {
            var fptStandort = GetStandortPos(dwMitarbeiter);
            var fptKunde = GetKundePos(dwKunde);

            float fDistance = (float)GetRealMeterDistanz(fptStandort, fptKunde);

            // The global maximum is scaled by the site weight: 5000 m with weight 1.2 allows 6000
            // m. The per-site radius from the capacity pass is checked after that.
            if (fDistance > fMaxDistance * GetStandortWeight(dwMitarbeiter))
                return false;

            if (dwMitarbeiter < dataConstraintDeterminedMaxDistances.GetSize())
                if (fDistance > dataConstraintDeterminedMaxDistances[(int)dwMitarbeiter])
                    return false;
        }

        if (false == specialForbiddenAssignments.IsEmpty())
            if (specialForbiddenAssignments.ExistRelation(dwKunde, dwMitarbeiter))
                return false;

        // As the last rule, the customer's and the site's optimisation groups must match; with no
        // groups both are 0, so every pair passes.
        long dwOG1 = GetOptGruppeBaustein(dwKunde);
        long dwOG2 = GetOptGruppeDistrikt(dwMitarbeiter);
        return dwOG1 == dwOG2;
    }

    public virtual bool DuerfenAustauschen(uint dwMitarbeiter1, uint dwMitarbeiter2)
    {
        if (dwMitarbeiter1 == uint.MaxValue || dwMitarbeiter2 == uint.MaxValue)
            return false;

        // Sites may exchange customers only within the same optimisation group.
        long dwOG1 = GetOptGruppeDistrikt(dwMitarbeiter1);
        long dwOG2 = GetOptGruppeDistrikt(dwMitarbeiter2);
        return dwOG1 == dwOG2;
    }


    public virtual bool UseNachbarschaftsmatrix()
    {
        return bUseNachbarschaftsmatrix;
    }


    public virtual bool UsesDynamicConstraints()
    {
        // Test also dConstraintMaxVal to see if it was initialized
        if (nConstraintDatenspalte < 0 || dConstraintMaxVal == double.MaxValue)
            return false; // nothing changes in any iteration
        else
            return true;
    }

    public virtual void BeforeIteration(int nIteration, object pCallingAlgorithm)
    {
        // Test also dConstraintMaxVal to see if it was initialized
        if (nConstraintDatenspalte < 0 || dConstraintMaxVal == double.MaxValue)
            return;

        // Radius schedule: iterations up to 3 run unlimited, later ones scale capacity by a factor
        // falling from near 2 to 1, and the last two of the minimum iterations use exactly 1. With
        // 20 minimum iterations, iteration 4 gives 2 − 1/15 ≈ 1.93, iteration 17 ≈ 1.07, and 18
        // onward 1.0.
        int nFirstIterationWorkWithClosestassignments = 3;
        int nKeepConstraintBuffer = 2;

        float factor = 1.0f;

        // Once every site hit its limit in the previous limiting pass, the factor stays at 1.
        if (nIteration <= nFirstIterationWorkWithClosestassignments)
            factor = 10.0f; // anfänglich weiter Radius
        else if (bAlleDistrikteAmConstraintLimit)
            factor = 1.0f;
        else if (nIteration >= GetMinIterationen() - nKeepConstraintBuffer)     // die letzten Schritte mit dem Endradius
            factor = 1.0f;
        else
        {
            // Ab Iterationsschritt 3 sanft herunterschneiden auf den Minimal Radius
            float factorScale = (float)(nIteration - nFirstIterationWorkWithClosestassignments)
                                / (float)(GetMinIterationen() - nKeepConstraintBuffer - nFirstIterationWorkWithClosestassignments);

            factor = 2.0f - factorScale;
        }

        if (nIteration > nFirstIterationWorkWithClosestassignments) // erste Iterationen ohne Limit arbeiten
        {
            // A one-element array serves as the counter of sites that reached capacity; when it
            // equals the site count, the flag above is set for the next iteration.
            var count = new int[] { 0 };

            LimitDataConstrained(dConstraintMaxVal, factor, pCallingAlgorithm, true, count);

            bAlleDistrikteAmConstraintLimit = count[0] == GetStandortCount();
        }
    }


    public virtual void AfterIteration(int nIteration, object pCallingAlgorithm)
    {
    }


    public virtual void AfterLastIteration(int nIteration, object pCallingAlgorithm)
    {
        // Test also dConstraintMaxVal to see if it was initialized
        if (nConstraintDatenspalte < 0 || dConstraintMaxVal == double.MaxValue)
            return;

        // Final pass with factor 1 and ignoreUnterversorgte false, so every site gets a radius
        // even when it stays under capacity.
        LimitDataConstrained(dConstraintMaxVal, 1.0, pCallingAlgorithm, false, null);
    }

    //////////////
    // getter/setters

    const int KOORD_MODUS_SCHWERPUNKT = 0;
    /// <summary>
    /// Values for nKoordModus used by Init; any value other than NEU and SCHWERPUNKT looks up
    /// stored site records.
    /// </summary>
    const int KOORD_MODUS_STANDORT = 1;
    const int KOORD_MODUS_NEU = 2;

    public void SetKoordModus(int n)
    {
        nKoordModus = n;
    }
    public int GetKoordModus()
    {
        return nKoordModus;
    }

    public bool GetMitStandortGewichten()
    {
        return bMitStandortGewichten;
    }

    public void SetMitStandortGewichten(bool b)
    {
        bMitStandortGewichten = b;
    }
    public bool GetMitDistriktGewichten()
    {
        return bMitDistriktGewichten;
    }
    public void SetMitDistriktGewichten(bool b)
    {
        bMitDistriktGewichten = b;
    }
    // zu beachtende Hierarchieebene
    public void SetHierarchieebeneBeachten(int n)
    {
        nHierarchieBeachten = n;
    }
    public int GetHierarchieebeneBeachten()
    {
        return nHierarchieBeachten;
    }

    public void SetDistHierarchieebeneBeachten(int n)
    {
        nDistHierarchieBeachten = n;
    }
    public int GetDistHierarchieebeneBeachten()
    {
        return nDistHierarchieBeachten;
    }
    public void SetWeightHierarchGrenze(float f)
    {
        fGewichtHierarchGrenze = f;
    }
    public float GetWeightHierarchGrenze()
    {
        return fGewichtHierarchGrenze;
    }

    public void SetMaxDistrikte(uint n)
    {
        dwMaxDistrikte = n;
    }
    public uint GetMaxDistrikte()
    {
        return dwMaxDistrikte;
    }
    public CGeoEbene GetBasisebene()
    {
        return pBausteinEbene;
    }
    public void SetBasisEbene(CGeoEbene pEbene)
    {
        pBausteinEbene = pEbene;
    }
    public CGeoEbene GetAggregatebene()
    {
        return pDistEbene;
    }
    public void SetAggregatEbene(CGeoEbene pEbene)
    {
        pDistEbene = pEbene;
    }
    public CAreaIDArray VerwendeteDistrikte
    {
        get
        {
            return m_pVerwendeteDistrikte;
        }
        set
        {
            m_pVerwendeteDistrikte = value;
        }
    }

    public IDistanceCalculation DistanceCalculation
    {
        get
        {
            return distanceCalculation;
        }
        set
        {
            // Rejects null, caches the batch interface of the new calculation, and reapplies the
            // normalisation.
            if (value == null)
                throw new System.ArgumentNullException();

            distanceCalculation = value;
            distanceCalculationBatch = distanceCalculation as IDistanceCalculationBatch;

            ApplyDistanceNormalisierung();
        }
    }

    private void ApplyDistanceNormalisierung()
    {
        if ((object)DistanceCalculation == null || pBausteinEbene == null) return;
        // The norm factor is one hundredth of the geography height: height 250000 gives 2500.
        DistanceCalculation.Normierungsfaktor = pBausteinEbene.GetMyGeo().GetGstv().Height / 100.0f;
    }

    public bool GetAborted()
    {
        // optimization must be stopped (entirely)
        return nAborted != 0;
    }
    public bool GetCancelOpt()
    {
        // optimization should be discarded (e.g. User intitated Cancel Command)
        return nAborted == 2;
    }
    public void SetCancelOpt(int aAborted)
    {
        nAborted = aAborted;
    }

    public uint GetZuordnung(uint dwVon, CVGOptimierung? pVgOpt)
    {
        // aussortierte is sorted with the same comparer, so the binary search is consistent;
        // removed customers report district 0.
        if (0 <= aussortierte.BinarySearch(dwVon, new CmpDWORDDesc()))
            return 0;   // aussortierte Kunden gelten als nicht zugeordnet

        // Building blocks that never took part in the run return uint.MaxValue.
        uint dw = remappingKundenIDs[(int)dwVon];
        if (dw == uint.MaxValue)
            return uint.MaxValue;

        // else remap
        uint ret = pVgOpt.GetZuordnung(dw);
        // 0x7fffffff marks a customer the optimiser left unassigned; any other result is an
        // internal site index and is mapped to the real district index.
        if (ret != 0x7fffffff)
        {
            // Distrikt-Zuordnung
            ret = mappingStandortIDs[(int)pVgOpt.GetZuordnung(dw)];
        }

        if (ret == 0x7fffffff)
        {
            if (NichtZugeordneteZuordnungOptions == NichtZugeordneteZuordnung.SetToUnassigned)
                ret = 0;
            else if (NichtZugeordneteZuordnungOptions == NichtZugeordneteZuordnung.Leave)
                ret = GetBasisebene().BelongsTo(dwVon, GetAggregatebene());
        }

        return ret;
    }

    public PointF CalcWeightedStandort(uint dwStdo)
    {
        CGeoEnumerator iter = new CGeoEnumerator();
        CGeoEbene feinere = pDistEbene.GetFeinereEbene();

        // In area mode the site sits at the centre of the district's bounding rectangle.
        if (nDatenspalte == 0x7FFFFFFE)
        {
            // nach Fläche: Mitte des Gebietsrechtecks
            RectangleF rect = RectangleF.Empty;
            pDistEbene.GetAreaGstv(mappingStandortIDs[(int)dwStdo], ref rect);
            return rect.Center;
        }


        // Weighted centroid over all fine areas of the district; if locked areas exist with
        // positive total weight, only they count. Example: locked weights 2 at x=0 and 4 at x=3
        // give x=2. A total weight of 0 returns PointF.Empty.
        uint _kunIdx = pDistEbene.GetFirstAreaIn(ref iter, feinere, mappingStandortIDs[(int)dwStdo]);

        // weighted schwerpunkt
        float x = 0.0f, y = 0.0f, gew = 0.0f;
        // weighted schwerpunkt der gelockten Gebiete
        float xNoLock = 0.0f, yNoLock = 0.0f, gewNoLock = 0.0f;
        bool bLockExist = false;

        while (_kunIdx != uint.MaxValue)
        {
            float fGew = (float)GetKundeWeightRealID(_kunIdx);
            var fpt = CalcKundePosRealID(_kunIdx);

            float xx = fpt.X * fGew;
            float yy = fpt.Y * fGew;
            x += xx;
            y += yy;
            gew += fGew;

            if (feinere.HasUpwardReferenceLock(_kunIdx))
            {
                xNoLock += xx;
                yNoLock += yy;
                gewNoLock += fGew;
                bLockExist = true;
            }

            _kunIdx = pDistEbene.GetNextAreaIn(ref iter);
        }
        // The enumeration is ended before the result is computed.
        pDistEbene.EndGetNextAreaIn(ref iter);

        // hier wollen wir wirklich nur haben, was auf jeden Fall gelockt ist
        if (bLockExist && gewNoLock > 0)
        {
            gew = gewNoLock;
            x = xNoLock;
            y = yNoLock;
        }

        if (0.0f == gew)
            return PointF.Empty;

        x /= gew;
        y /= gew;

        return new PointF(x, y);            // schwerpunkt der Kunden
    }

    public void SetMaxMeterDistanceConstraint(float f)
    {
        fMaxDistance = f;
    }
    public float GetMaxMeterDistanceConstraint()
    {
        return fMaxDistance;
    }

    public void SetDatenspalteConstraint(int n)
    {
        nConstraintDatenspalte = n;
    }
    public int GetDatenspalteConstraint()
    {
        return nConstraintDatenspalte;
    }
    public void SetMaxWertConstraint(double f)
    {
        dConstraintMaxVal = f;
    }
    public double GetMaxWertConstraint()
    {
        return dConstraintMaxVal;
    }

    public uint MapStandortToExt(uint dw)
    {
        return mappingStandortIDs[(int)dw];
    }
    public uint MapStandortToInt(uint dw)
    {
        return remappingStandortIDs[(int)dw];
    }

    public uint MapKundeToExt(uint dw)
    {
        return mappingKundenIDs[(int)dw];
    }
    public uint MapKundeToInt(uint dw)
    {
        return remappingKundenIDs[(int)dw];
    }

    public void ReorderDistrikte()
    {
        // No reordering takes place while the document has forbidden assignments.
        if (pDoc != null && pDoc.ForbiddenZuordnungExist())
            // keine Umsortierung der Distrikte, wenn eh spezielle Zuordnung sind!
            return;

        List<COrderedDistrict> sorter = new List<COrderedDistrict>(GetStandortCount());
        sorter.SetSize(GetStandortCount(), 1);

        uint dw;
        RectangleF bndRect = pDoc.GetGeo().GetGstv();

        TraceHelper.Assert(bndRect.Top < bndRect.Bottom, false);

        // Strip height is chosen so about ten sites fall in each strip: height 1000 with 40 sites
        // gives 250.
        float streifenhoehe = bndRect.Height * DISTRIKTE_PRO_STREIFEN / GetStandortCount();

        for (dw = 0; dw < GetStandortCount(); dw++)
        {
            sorter[(int)dw].dwDistrikt = dw;

            // Odd strips sort by distance from the right edge and even strips by X, giving a
            // serpentine order across strips.
            int currStreifenNr = (int)(-(GetStandortPos(dw).Y - bndRect.Top) / streifenhoehe);
            // With fewer than ten sites there are no strips, and sites sort by -Y alone.
            if (GetStandortCount() < DISTRIKTE_PRO_STREIFEN)
                sorter[(int)dw].sort1 = -GetStandortPos(dw).Y;
            else
                sorter[(int)dw].sort1 = currStreifenNr;

            if (currStreifenNr % 2 != 0)
                sorter[(int)dw].sort2 = bndRect.Right - GetStandortPos(dw).X;
            else
                sorter[(int)dw].sort2 = GetStandortPos(dw).X;
        }

        sorter.Sort(COrderedDistrict.vgl);

        List<uint> mapNeu = new List<uint>();
        mapNeu.SetSize(mappingStandortIDs.GetSize(), 1);

        // remappingStandortIDs and mapNeu are rebuilt from the same permutation, so
        // MapStandortToExt(MapStandortToInt(real)) still returns real.
        for (dw = 0; dw < remappingStandortIDs.GetSize(); dw++)
            remappingStandortIDs[(int)dw] = remappingStandortIDs[(int)dw] == uint.MaxValue
                ? uint.MaxValue
                : sorter[(int)remappingStandortIDs[(int)dw]].dwDistrikt;

        for (dw = 0; dw < mapNeu.GetSize(); dw++)
            mapNeu[(int)sorter[(int)dw].dwDistrikt] = mappingStandortIDs[(int)dw];

        mappingStandortIDs.RemoveAll();
        mappingStandortIDs.Append(mapNeu);
    }

    public void DumpMappings()
    {
        // Skips all work when tracing is off; otherwise it lists every customer and site with real
        // id, text and group.
        if (!OptimierungTrace.DoTraceInformation)
            return;

        // fein: Bausteine
        string plurFein = pBausteinEbene.GetPlurName();
        OptimierungTrace.TraceInformation($"\nKunden (Anzahl:{GetKundeCount()}, Ebene:{plurFein})");
        string bez;
        for (uint _kunIdx = 0; _kunIdx < GetKundeCount(); ++_kunIdx)
        {
            uint rid = mappingKundenIDs[(int)_kunIdx];
            var hex = pBausteinEbene.IndexToAreaID(rid);
            bez = pBausteinEbene.GetTabletext(rid);
            uint OG = GetOptGruppeBaustein(_kunIdx);

            OptimierungTrace.TraceInformation($"{_kunIdx} . {hex.Format(pBausteinEbene.GetStellenGesamt())} {bez} (OG {OG})");
        }

        // grob: Distrikte
        string plurGrob = pDistEbene.GetPlurName();
        OptimierungTrace.TraceInformation($"\nStandorte (Anzahl:{GetStandortCount()}, Ebene:{plurGrob})");
        for (uint _distIdx = 0; _distIdx < GetStandortCount(); ++_distIdx)
        {
            uint rid = mappingStandortIDs[(int)_distIdx];
            var hex = pDistEbene.IndexToAreaID(rid);
            bez = pDistEbene.GetTabletext(rid);
            uint OG = GetOptGruppeDistrikt(_distIdx);

            OptimierungTrace.TraceInformation($"{_distIdx} . {hex.Format(pDistEbene.GetStellenGesamt())} {bez} (OG {OG})\n");
        }
    }

    //////////////
    // protected:


    // dieselbe Funktion nur auf int-Basis (mitarbeiter-int, kunde-ext-basis)
    protected double GetKundeConstraintWeight(uint dw)
    {
        // Converts the internal customer index to the real one before reading the constraint
        // column.
        return GetKundeConstraintWeightRealID(mappingKundenIDs[(int)dw]);
    }

    protected double GetKundeConstraintWeightRealID(uint dw)
    {
        CDatenspalte pDatensp = pDoc.m_Daten.m_Spalten[nConstraintDatenspalte];

        // Without a constraint column, each customer weighs 1.0.
        double dGew = pDatensp != null ? pDatensp.GetValueForceDouble(dw, pBausteinEbene) : 1.0;

        return dGew;
    }


    // Berechnet das Standortgebundene Gewicht: Summe der Werte der gelockten Gebiete der feineren Ebene im Distrikt
    protected double CalcStandortFixKundenWeight(uint dwDistrikt)
    {
        return CalcStandortFixKundenData(dwDistrikt, nDatenspalte);
    }
    protected double CalcStandortFixKundenConstraintWeight(uint dwDistrikt)
    {
        return CalcStandortFixKundenData(dwDistrikt, this.nConstraintDatenspalte);
    }


    protected double CalcStandortFixKundenData(uint dwDistrikt, int nDatSpalte)
    {
        // Maps the internal site to its real district and sums data over the district's locked
        // fine areas.
        dwDistrikt = mappingStandortIDs[(int)dwDistrikt];
        CGeoEnumerator iter = new CGeoEnumerator();
        bool bOK = false;

        double dGew = 0.0;
        CGeoEbene feinere = pDistEbene.GetFeinereEbene();
        uint dw;

        dw = pDistEbene.GetFirstAreaIn(ref iter, feinere, dwDistrikt);
        // Column indices from 2147483627 up, which include the reserved values int.MaxValue and
        // 0x7FFFFFFE, count each locked area as 1.0; an unreadable value adds 0.
        CDatenspalte? pDSpalte = nDatSpalte < 2147483627 ? pDoc.m_Daten.m_Spalten[nDatSpalte] : null;

        for (; dw != uint.MaxValue;)
        {
            if (feinere.HasUpwardReferenceLock(dw))
            {
                double dWert;
                if (pDSpalte == null)
                {
                    bOK = true;
                    dWert = 1.0;
                }
                else
                    dWert = pDoc.GetValueDOUBLE(pDSpalte, out bOK, dw, feinere);
                if (!bOK)
                    dWert = 0.0;

                dGew += dWert;
                dw = pDistEbene.GetNextAreaIn(ref iter);
            }
            else
                dw = pDistEbene.GetNextAreaIn(ref iter);
        }
        pDistEbene.EndGetNextAreaIn(ref iter);

        OptimierungTrace.TraceInformation($"CalcStandortFixKundenWeight: {pDistEbene.GetTabletext(dwDistrikt)}: {dGew}");
        return dGew;
    }

    // Gibt das Hierarchiegebiet zurück, in dem der Punkt liegt (mit Cache)
    protected uint GetHierarchGebiet(PointF fpt)
    {
        // Returns uint.MaxValue without a hierarchy level, and GetPseudoDistanz then applies no
        // border factor.
        if (pHierarchieEbene == null)
            return uint.MaxValue;

        // A cache miss looks the point up on the hierarchy level and stores the result for the
        // next call.
        if (punkt2Hierarch.TryGetValue(fpt, out uint handle))
            return handle;

        var result = pHierarchieEbene.AreaFromPoint(fpt);
        punkt2Hierarch[fpt] = result;
        return result;
    }


    /// <summary>
    /// Esc counts only when GetAsyncKeyState reports it and the focused window is a child of the
    /// foreground window.
    /// </summary>
    public static bool DefShouldAbort()
    {
        // abort optimization when ESC is pressed (but only if this app is the topmost app)
        return (Win32.GetAsyncKeyState(VK_ESCAPE) != 0 &&
            Win32.IsChild(Win32.GetForegroundWindow(), Win32.GetFocus()));
    }

    // Make the delegate type.
    public delegate bool AbortFunc();
    // Now make the delegate object.
    public static AbortFunc ShouldAbortFunc = new AbortFunc(DefShouldAbort);

    protected bool CanAssignToSomeMitarbeiter(uint dwKunde)
    {
        uint dwKundeRealID = mappingKundenIDs[(int)dwKunde];
        // welches Distriktgebiet überdeckt den Kunden?
        CGeoEbene lObenNichtgesynct = pBausteinEbene;
        // The owning district is looked up through the attached level when there is one, and it is
        // tested first; otherwise every site is scanned, returning true at the first allowed one.
        if (lObenNichtgesynct.GetAttachedEbene() != null)
            lObenNichtgesynct = lObenNichtgesynct.GetAttachedEbene();
        uint pDistrikt = lObenNichtgesynct.BelongsTo(dwKundeRealID, pDistEbene);

        if (pDistrikt != pDistEbene.GetIndexUnassigned())
        {
            // The owning district may not be a site; the remapping then gives uint.MaxValue, which
            // DarfZuordnenZu refuses.
            uint dwMAD = remappingStandortIDs[(int)pDistrikt];

            if (DarfZuordnenZu(dwKunde, dwMAD))
                return true;
        }

        for (uint _distIdx = 0; _distIdx < GetStandortCount(); _distIdx++)
        {
            if (DarfZuordnenZu(dwKunde, _distIdx))
                return true;
        }

        return false;
    }

    protected void InitDataConstrained(List<uint> entferneKunden)
    {
        // Jeder Distrikt sortiert die zulässigen Kunden nach Distanz und nimmt reihum die nächsten Kunden auf,
        // bis seine Kapazität erreicht ist. Kunden, die keinem Distrikt zufallen, werden in entferneKunden eingetragen.

        double restnachfrage = 0.0;
        // Total capacity and total demand decide whether pre-distribution runs at all; customers
        // never claimed are appended to entferneKunden in ascending order, as Init expects.
        double restkapa = 0.0;

        entferneKunden.SetSize(0, GetKundeCount() / DISTRIKTE_PRO_STREIFEN + 1);

        // Returns with an empty list when no constraint column is set.
        CDatenspalte? pConstrainSpalte = nConstraintDatenspalte < 0 ? null : pDoc.m_Daten.m_Spalten[nConstraintDatenspalte];

        if (pConstrainSpalte == null)
            return;

        for (uint dw = 0; dw < GetStandortCount(); dw++)
        {
            double prKapa = dConstraintMaxVal * GetStandortWeight(dw);
            restkapa += prKapa;
        }

        for (uint dw = 0; dw < GetKundeCount(); dw++)
        {
            restnachfrage += GetKundeConstraintWeight(dw);
        }

        // Example: 2 sites with capacity 100 and weight 1 give 200, so a demand of 150 returns
        // without removing anyone.
        if (restnachfrage < restkapa)
            return;

        ProgressCallback(Resources.IDS_OPT_INITDATACONSTRAINT);
        _MaData[] mitarbeiter = new _MaData[GetStandortCount()];

        bool[] bEntscheidung = new bool[GetKundeCount()];

        var batchContext = this.GetPseudoDistanceBatchContext(CacheOptions.MakeCached);

        for (uint dw = 0; dw < GetStandortCount(); dw++)
        {
            // Each site's used capacity starts with the constraint data of its locked areas.
            var ma = mitarbeiter[dw] = new _MaData();

            ma.kapazitaetVergeben = CalcStandortFixKundenConstraintWeight(dw);
            ma.kapazitaet = dConstraintMaxVal * GetStandortWeight(dw);

            // The list holds every customer; forbidden pairs get uint.MaxValue and double.MaxValue
            // distance, so the claiming loop skips them.
            ma.kundenSortiertNachEntf.SetSize(GetKundeCount(), 1);

            uint count = 0;
            for (uint dwKunde = 0; dwKunde < GetKundeCount(); dwKunde++)
            {
                _KundeMitDistanz be = ma.kundenSortiertNachEntf[(int)count++];
                if (!DarfZuordnenZu(dwKunde, dw))
                {
                    be.dwKunde = uint.MaxValue;
                    be.distanz = double.MaxValue;
                    continue;
                }

                be.dwKunde = dwKunde;
                be.distanz = GetPseudoDistanz(GetKundePos(dwKunde), GetStandortPos(dw), batchContext);
            }

            // die weit entfernten Kunden weiter rausschieben
            ma.kundenSortiertNachEntf.Sort(new vglSortMa());
        }

        ///////////////
        // Hauptberechnung: Kapazitäten verteilen

        double s = 1.05;

        // Round-robin: each pass gives every eligible site at most one nearest undecided customer
        // and ends when a pass assigns nothing. A site stops at 1.05 × capacity: with capacity 100
        // it still takes a customer at 104 and stops at 105.
        double qCurr = double.MaxValue;
        bool bNochZuordnungenGestartet = true;
        while (bNochZuordnungenGestartet)
        {
            bNochZuordnungenGestartet = false;

            double qMin = double.MaxValue;

            for (uint dwMaID = 0; dwMaID < GetStandortCount(); dwMaID++)
            {
                _MaData ma = mitarbeiter[dwMaID];

                if (ma.NochZuordnungenMoeglich() == false)
                    continue;

                double q = ma.kapazitaetVergeben / ma.kapazitaet;

                if (ma.kapazitaetVergeben >= ma.kapazitaet * s)
                    continue;

                // Sites whose ratio exceeds 1.1 × the lowest ratio of the previous pass wait: with
                // qCurr 0.5, a site at 0.56 is skipped while one at 0.54 continues. The first pass
                // has no such limit.
                if (qCurr != double.MaxValue && q > 1.1 * qCurr && qCurr > 0)
                    continue;

                // find (first) available Kunde
                while (ma.nCurrInx < ma.kundenSortiertNachEntf.GetSize())
                {
                    // nCurrInx is not advanced after a claim, so the next pass rechecks that
                    // entry, finds it decided and moves on.
                    uint dwKundeID = ma.kundenSortiertNachEntf[ma.nCurrInx].dwKunde;
                    if (dwKundeID != uint.MaxValue && !bEntscheidung[dwKundeID])
                    {
                        bEntscheidung[dwKundeID] = true;

                        double dAdd = GetKundeConstraintWeight(dwKundeID);
                        ma.kapazitaetVergeben += dAdd;

                        bNochZuordnungenGestartet = true;

                        break;
                    }
                    else
                        ma.nCurrInx++;
                }

                // Only sites that reach this point feed qMin; skipped sites do not lower the next
                // pass's reference ratio.
                q = ma.kapazitaetVergeben / ma.kapazitaet;
                qMin = Math.Min(q, qMin);
            }

            qCurr = qMin;
        }

        ///////////////
        // unversorgte Kunden eintragen

        for (uint dwKundeID = 0; dwKundeID < GetKundeCount(); dwKundeID++)
            if (false == bEntscheidung[dwKundeID])
                entferneKunden.Add(dwKundeID);
    }

    protected void LimitDataConstrained(double dMaxPotenzial, double dAdditionalAllowedFactor, object pCallingAlgorithm
        , bool ignoreUnterversorgte, int[]? pZaehleVollversorgte)
    {
        // pCallingAlgorithm is cast to CVGOptimierung; a null caller means every customer is
        // listed for every site.
        CVGOptimierung pVgOpt = (CVGOptimierung)pCallingAlgorithm;
        long distrikteAnzahl = GetStandortCount();

        // alle Zuordnungen vorbereiten
        List<List<uint>> zuordnungen = new List<List<uint>>();
        zuordnungen.SetSize(GetStandortCount(), 1);      // Zuordnungen nach Distrikten in zuordnungen

        if (pZaehleVollversorgte != null)
            pZaehleVollversorgte[0] = 0;

        if (pVgOpt != null)
        {
            for (uint kundeInt = 0; kundeInt < GetKundeCount(); kundeInt++)
            {
                uint zuordnungDatensatzInt = pVgOpt.GetZuordnung(kundeInt);

                // Customers are grouped by their current site; unassigned ones, marked 0x7fffffff,
                // appear in no list.
                if (zuordnungDatensatzInt != 0x7fffffff)
                {
                    List<uint> add = zuordnungen[(int)zuordnungDatensatzInt];
                    // Reserves space with an integer-division estimate before the first entry.
                    if (add.GetCount() == 0)
                        add.SetSize(0, GetStandortCount() / GetKundeCount() * 2); // Speicher voreservieren

                    add.Add(kundeInt);
                }
            }
        }
        else
        {
            List<uint> zuordnungMitArbeiterInt = new List<uint>();

            zuordnungMitArbeiterInt.SetSize(0, GetKundeCount());
            for (uint kundeInt = 0; kundeInt < GetKundeCount(); kundeInt++)
                zuordnungMitArbeiterInt.Add(kundeInt);

            for (uint distriktInt = 0; distriktInt < distrikteAnzahl; distriktInt++)
            {
                List<uint> add = zuordnungen[(int)distriktInt];
                add.Append(zuordnungMitArbeiterInt);
            }
        }

        CDatenspalte pConstraintSpalte = pDoc.m_Daten.m_Spalten[nConstraintDatenspalte];

        List<float> prevDeterminedRadiusMap = new List<float>();

        // Previous radii are copied before all entries are reset to float.MaxValue, so they can
        // cap the new radii at the end.
        prevDeterminedRadiusMap.Append(dataConstraintDeterminedMaxDistances);
        dataConstraintDeterminedMaxDistances.SetSize(GetStandortCount(), 1);
        for (int i = 0; i < dataConstraintDeterminedMaxDistances.GetSize(); i++)
            dataConstraintDeterminedMaxDistances[i] = float.MaxValue;

        // Each parallel body writes only to its own district's list; the comparer receives the
        // average customer weight of that list.
        Parallel.For(
            0,
            distrikteAnzahl,
            lMitarbeiter =>
            {
                uint dwMitarbeiterID = (uint)lMitarbeiter;

                // Zuordnungen dieses Distrikts nach Distanz sortieren
                var liste = zuordnungen[(int)dwMitarbeiterID];

                // durchschnittliches Kundengewicht
                double durchschnittsgewicht = 0.0;
                for (int i = 0; i < liste.GetSize(); i++)
                    durchschnittsgewicht += GetKundeWeight(liste[i]);

                if (liste.GetSize() > 0)
                    durchschnittsgewicht /= (double)liste.GetSize();

                liste.Sort(new VglKundeStandortDistanzExt(this, dwMitarbeiterID, durchschnittsgewicht));
            }
        );

        for (uint dwMitarbeiterID = 0; dwMitarbeiterID < GetStandortCount(); dwMitarbeiterID++)
        {
            List<uint> liste = zuordnungen[(int)dwMitarbeiterID];

            double kapaVergeben = 0;
            int i;
            // Capacity is the maximum times site weight times the schedule factor: 100 × 1 × 1.5 =
            // 150.
            double kapa = dMaxPotenzial * GetStandortWeight(dwMitarbeiterID) * dAdditionalAllowedFactor;
            double maxDist = 0.0;

            uint nOverLimitem = 0;

            for (i = 0; i < liste.GetSize(); i++)
            {
                uint dwKundeID = liste[i];

                // Tolerance for overshoot grows with position and the geometric factor: i=50 with
                // factor 1 allows 5 over-limit customers, with 0.1 none. Over-limit customers
                // before the break still add to maxDist and kapaVergeben.
                uint zeitgewinnAbbruch = (uint)(i * 0.1 * GetGeomArithFaktor());

                double kapaAdd = pConstraintSpalte != null ? pConstraintSpalte.GetValueForceDouble(mappingKundenIDs[(int)dwKundeID], pBausteinEbene) : 1.0;

                if (kapaVergeben + kapaAdd > kapa)
                {
                    specialForbiddenAssignments.AddRelation(dwKundeID, dwMitarbeiterID);

                    nOverLimitem++;
                    if (nOverLimitem > zeitgewinnAbbruch)
                        break;
                }

                double kundenDist = GetRealMeterDistanz(GetKundePos(dwKundeID), GetStandortPos(dwMitarbeiterID));
                maxDist = Math.Max(kundenDist, maxDist);

                kapaVergeben += kapaAdd;
            }

            // Example: a farthest customer at 2000 m gives a radius of 2002 m.
            maxDist *= 1.001; // für PunktGenauigkeit angepasst

            // With ignoreUnterversorgte true, sites under capacity keep float.MaxValue, so during
            // iterations only full sites get a radius.
            if (nOverLimitem > 0 || !ignoreUnterversorgte)
                dataConstraintDeterminedMaxDistances[(int)dwMitarbeiterID] = (float)maxDist;

            if (nOverLimitem > 0)
            {
                if (pZaehleVollversorgte != null)
                {
                    pZaehleVollversorgte[0]++;
                }
            }

            // Radius nie größer werden lassen als der aus dem vorherigen Schritt
            if (prevDeterminedRadiusMap.GetSize() > dwMitarbeiterID)
                dataConstraintDeterminedMaxDistances[(int)dwMitarbeiterID] = Math.Min(dataConstraintDeterminedMaxDistances[(int)dwMitarbeiterID], prevDeterminedRadiusMap[(int)dwMitarbeiterID]);

            // The radius per site is sent to DebugCallback, which ignores nothing but a null text.
            String sDebug = String.Format("Einschränkung des Radius für {0} auf {1} Meter\n", GetStandortBez(dwMitarbeiterID)
                , dataConstraintDeterminedMaxDistances[(int)dwMitarbeiterID]);
            DebugCallback(sDebug);

            // Customers after the break that still lie within the radius are forbidden for this
            // site; those beyond it already fail the radius check.
            for (; i < (int)liste.GetSize(); i++)
            {
                uint dwKundeID = liste[i];
                var distLastMNTowardsCustomer =
                    GetRealMeterDistanz(GetKundePos(dwKundeID), GetStandortPos(dwMitarbeiterID));
                if (distLastMNTowardsCustomer <= dataConstraintDeterminedMaxDistances[(int)dwMitarbeiterID])
                    specialForbiddenAssignments.AddRelation(dwKundeID, dwMitarbeiterID);
            }
        }
    }

    internal float GetKundeStandortDistanzExtComparisonValue(uint dwKunde, uint dwStandort, double dDataNormFaktor)
    {
        // Returns the real meter distance between the customer and site positions.
        float dist = (float)GetRealMeterDistanz(GetKundePos(dwKunde), GetStandortPos(dwStandort));
        return dist;
    }


    //
    // Distrikt-Kundenzuordnungs-Beschränkungen durch Optimierungsgruppen.
    //

    protected uint GetOptGruppeBaustein(uint dw)
    {
        // Converts to the real index; indices beyond the table, including all indices when it is
        // empty, give group 0.
        dw = mappingKundenIDs[(int)dw];
        if ((int)dw >= optGruppenBausteine.GetSize())
            return 0;
        return optGruppenBausteine[(int)dw];
    }
    protected uint GetOptGruppeDistrikt(uint dw)
    {
        dw = mappingStandortIDs[(int)dw];
        if ((int)dw >= optGruppenDistrikte.GetSize())
            return 0;
        return optGruppenDistrikte[(int)dw];
    }

    protected void CalcOptGruppen()
    {
        // Numbers groups from the coarsest level down, so each area inherits its parent's group
        // unless it starts a new one.
        optGruppenBausteine.RemoveAll();
        optGruppenDistrikte.RemoveAll();

        var feinere = pDistEbene.GetFeinereEbene();

        // getting grobste Ebene
        CGeoEbene grobste = feinere;
        // Climbs from the level below the districts to the coarsest level.
        while (grobste.GetGroebereEbene() != null)
            grobste = (CGeoEbene)grobste.GetGroebereEbene();

        List<uint> mapVorEbene = null;
        uint dwCurrGroup = 0;

        // Immer Vor-Nachebene-Paare abrufen
        for (; grobste != null; grobste = (CGeoEbene)grobste.GetFeinereEbene())
        {
            List<uint> mapDerEbene = new List<uint>();
            mapDerEbene.SetSize(grobste.GetAnzahlGebiete(), 1);
            CGeoEbene nFeinereMesh = grobste;

            for (uint dwNr = 0; dwNr < grobste.GetAnzahlGebiete(); dwNr++)
            {
                // A new group starts at each boundary-locked area above the level below the
                // districts, and at each area of the level whose id equals
                // nDistHierarchieBeachten; the coarsest level otherwise gets 0, and other areas
                // inherit their parent's group. Example: a locked area given group 3 passes 3 to
                // its children.
                if (nFeinereMesh != feinere		// die feinste Ebene wird nicht auf Grenz-Locks geprüft
                        && nFeinereMesh.IsAreaBoundaryLocked(dwNr))
                {
                    mapDerEbene[(int)dwNr] = ++dwCurrGroup;
                }
                else if (nDistHierarchieBeachten == nFeinereMesh.GetEbenenID())
                {
                    mapDerEbene[(int)dwNr] = ++dwCurrGroup;
                }
                else if (mapVorEbene == null)
                    mapDerEbene[(int)dwNr] = 0;
                else
                {
                    uint dwParentID = nFeinereMesh.BelongsTo(dwNr, (CGeoEbene)nFeinereMesh.GetGroebereEbene());
                    mapDerEbene[(int)dwNr] = dwParentID == uint.MaxValue ? 0 : mapVorEbene[(int)dwParentID];
                }
            }

            mapVorEbene = mapDerEbene;

            // Tables are kept only for the district level and the level directly below it, and
            // only once at least one group was created.
            if (nFeinereMesh == pDistEbene && dwCurrGroup > 0)
                optGruppenDistrikte.Append(mapDerEbene);
            else if (nFeinereMesh == feinere && dwCurrGroup > 0)
                optGruppenBausteine.Append(mapDerEbene);
        }
    }

}
