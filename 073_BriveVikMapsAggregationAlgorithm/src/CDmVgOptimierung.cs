/*
 * Runs a multi-level district optimization driven by wizard settings. OnOptimieren first prepares
 * a sorted list of districts to use for each hierarchy level. It recycles unused unlocked
 * districts and creates extra ones under their coarser parents, and for the location-based method
 * it attaches free locations to districts. It then configures a single CDmVgOptimierungControl,
 * runs CVGOptimierung on the first level and again on each coarser level it reaches, and writes
 * every result through the document's atomic assignment calls. Control settings carry over between
 * levels, so each level overwrites the ones that must differ, and the static s_pOpt and
 * s_pOptControl are replaced with the objects of the level being applied.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Maps.Layout;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    /// <summary>
    /// Holds only the cancel delegate as instance state; the current optimizer, its control and the
    /// color seed are static and shared by every instance.
    /// </summary>
    public class CDmVgOptimierung
    {
        // Gebietsneuoptimierung erlaubt alle Standorte
        private const int GEBOPTMETHOD_ALLESNEU = 0;
        // Ausgleichen ohne die neuentstandenen Distrikte + Zuordnungen zu erhalten.
        private const int GEBOPTMETHOD_AUSGLEICHEN = 1;
        // (Nach Standorten) Stimmt ungefähr mit der heutigen Funktionalität überein.
        private const int GEBOPTMETHOD_NACHSTANDORTEN = 2;

        //Startpunkt ist der Schwerpunkt des Objekts.
        private const int KOORD_MODUS_SCHWERPUNKT = 0;
        // Ist das vorhandene Standort-Index Objekt (Shopping/Gewerbe) ==> StdoIndex
        private const int KOORD_MODUS_STANDORT = 1;
        // Startpunkte sind die vorgeschlagenen Standorte.
        private const int KOORD_MODUS_NEU = 2;

        /// <summary>
        /// Optimizer of the level most recently run; set before that level's assignment and
        /// replaced by each later level.
        /// </summary>
        internal static CVGOptimierung s_pOpt;

        /// <summary>
        /// Control of the current run; one instance serves all levels, and this field is set before
        /// the first optimization and again before each coarser level's assignment.
        /// </summary>
        internal static CDmVgOptimierungControl s_pOptControl;

        /// <summary>
        /// Invoked by Rollback when set; the constructor leaves it null.
        /// </summary>
        private CDmVgOptimierung.cancel_delegate OnActionCancelled;
        /// <summary>
        /// Seed for new district colors, advanced by 2 on each GenerateNewDistrictColor call, so
        /// the first call uses 2; being static, the sequence continues across instances and runs.
        /// </summary>
        private static ulong _repColorSeed;

        /// <summary>
        /// Maps the wizard method to the start-coordinate mode: AUSGLEICHEN and the value 4 start
        /// from area centroids, ALLESNEU from proposed new locations, and every other value,
        /// NACHSTANDORTEN included, from existing locations.
        /// </summary>
        private int KoordModusFromMethode(int a)
        {
            switch (a)
            {
                case GEBOPTMETHOD_AUSGLEICHEN:
                case 4:
                    return KOORD_MODUS_SCHWERPUNKT;

                case GEBOPTMETHOD_ALLESNEU:
                    return KOORD_MODUS_NEU;
            }

            return KOORD_MODUS_STANDORT;
        }

        public CDmVgOptimierung()
        {
            OnActionCancelled = null;
        }

        /// <summary>
        /// Wizard lists are indexed from the second-finest level upward, entry 0 being that level.
        /// Any cancel rolls back through the delegate, sets m_bCancelled and returns before later
        /// levels and post steps run.
        /// </summary>
        public void OnOptimieren(COptWizard optWiz)
        {
            CDistManDoc pDoc = optWiz.m_pDistManDoc;
            // Last answer from the 'no optimization possible' dialog; it keeps its value across
            // levels, and 1 is treated as a cancel.
            int eUserAction = 0;

            pDoc.SetStatusText(Properties.Resources.IDS_PREP_OPT);

            // Multi-column data is rejected before any district is changed.
            if (optWiz.m_bMultiData)
            {
                throw new ArgumentException("optWiz.m_bMultiData wird nicht unterstützt");
            }

            // Evaluated once, before districts are recycled or created, and reused for every
            // level's decision whether to move new districts by their location.
            bool bAlleDatenSindNull = CheckAlleDatenNull(optWiz);

            // Die Benutzergegebene Anzahl Distrikte anpassen.
            if (optWiz.m_nMethode == GEBOPTMETHOD_ALLESNEU)
            {
                // A complete reorganization starts from empty used-district lists, so every
                // unlocked district counts as unused below.
                for (int i = 0; i < optWiz.m_verwendeteDistrikte.GetSize(); i++)
                {
                    optWiz.m_verwendeteDistrikte[i].RemoveAll();
                }
            }

            // Unused unlocked districts are recycled up to the requested count per level before
            // any new ones are generated.
            if (optWiz.m_verwendeteDistrikte.GetSize() != 0)
            {
                DeleteUnusedDistrikte(optWiz.m_verwendeteDistrikte, optWiz.m_dwAnzDistrikte, (int)optWiz.m_wFeinsteEbene, pDoc);
            }

            // Nun die benötigten Distrikte generieren.
            pDoc.SetStatusText(Properties.Resources.IDS_OPT_CREATENEWDISTRICTS);
            // One list of newly created district IDs per requested level, indexed like
            // m_dwAnzDistrikte; ReassignNewCreatedDistrictsByStandortLocation only moves districts
            // found here.
            List<CAreaIDArray> neuErzeugteDistrikte = new List<CAreaIDArray>();
            for (uint i = 0; i < optWiz.m_dwAnzDistrikte.GetSize(); i++)
            {
                neuErzeugteDistrikte.Add(new CAreaIDArray());
            }
            // Pairs level number wEbene, counting up from 1, with list index i, counting down from
            // the last entry. The last entry is processed first and gets no parent list, so each
            // later entry receives a parent list that is already extended. Example with three
            // entries: level 1 uses index 2 with no parent, level 2 uses index 1 under list 2, and
            // level 3 uses index 0 under list 1.
            for (int wEbene = 1, i = optWiz.m_dwAnzDistrikte.GetSize() - 1; wEbene <= optWiz.m_wFeinsteEbene && i >= 0; wEbene++, i--)
            {
                // A requested count of zero is raised to one so GenerateZusatzDistrikte targets at
                // least one district; the assertion below checks the result.
                if (optWiz.m_dwAnzDistrikte[i] == 0)
                {
                    optWiz.m_dwAnzDistrikte[i] = 1;
                }
                GenerateZusatzDistrikte(pDoc, pDoc.GetGeo().GetEbene(wEbene, false), optWiz.m_dwAnzDistrikte[i], optWiz.m_verwendeteDistrikte[i], i + 1 >= optWiz.m_verwendeteDistrikte.GetSize() ? null : optWiz.m_verwendeteDistrikte[i + 1], optWiz.m_nDatenspalte, optWiz.m_nDistHierarchieBeachten, neuErzeugteDistrikte[i]);

                TraceHelper.Assert(optWiz.m_verwendeteDistrikte[i].GetSize() >= 1);
            }

            CGeoEbene pZweitFeinsteEbene = pDoc.GetGeo().GetFeinsteEbene();

            // Initializierung für die Optimierung
            CGeoEbene pBasisEbene = pZweitFeinsteEbene.GetGroebereEbene();
            // The status line names the level directly above the finest, which the first
            // optimization assigns to.
            string strMsg = string.Format(Properties.Resources.IDS_OPTLOG_INITIALIZE_FOR_EB, pBasisEbene.GetSingName());
            pDoc.SetStatusText(strMsg);
            pDoc.SetStatusText(Properties.Resources.IDS_OPT_PREPARATION);

            // For the location-based method, free locations are first attached to the used
            // districts. New districts are then moved under the coarser area that holds their
            // location only when no data column is chosen or all data are zero; the single |
            // evaluates both operands.
            if (optWiz.m_nMethode == GEBOPTMETHOD_NACHSTANDORTEN)
            {
                DoStandortMatching(pDoc.GetGeo().GetZweitFeinsteEbene(), pDoc, optWiz.m_verwendeteStandorte[0], optWiz.m_verwendeteDistrikte[0]);
                if (optWiz.m_nDatenspalte < 0 | bAlleDatenSindNull)
                {
                    // Wenn Datenspalte nicht 'nil' ist, werden diese Neudistrikte mit Zuordnung aber ohne
                    // Standortneustandortszentrierung erzeugt. Nur wenn die Zuordnung 'nil' ist, wird hier
                    // eine Neustandortszentrierung probiert.
                    ReassignNewCreatedDistrictsByStandortLocation(pDoc.GetGeo().GetZweitFeinsteEbene(), pDoc, optWiz.m_verwendeteDistrikte[0], neuErzeugteDistrikte[0]);
                }
            }

            // Settings made here persist for all levels unless a later level overwrites them, as
            // happens below for the constraints and the geometric/arithmetic factor.
            CDmVgOptimierungControl optControl = new CDmVgOptimierungControl();
            optControl.SetRecalcStandorte(optWiz.m_nMethode == GEBOPTMETHOD_ALLESNEU);
            // Locations may float with every method except NACHSTANDORTEN, and they are recomputed
            // only for ALLESNEU.
            optControl.SetUseFloatingStandorte(optWiz.m_nMethode != GEBOPTMETHOD_NACHSTANDORTEN);
            // The wizard gives the factor in percent; for example, 50 becomes 0.5.
            optControl.SetGeomArithFaktor(optWiz.m_nGeomArithFakt / (float)100.0);
            optControl.SetDatenspalte(optWiz.m_nDatenspalte);
            optControl.SetKoordModus(KoordModusFromMethode(optWiz.m_nMethode));
            optControl.SetMitStandortGewichten(optWiz.m_bMitStandortGewichtung);
            optControl.SetMitDistriktGewichten(optWiz.m_bMitDistriktGewichtung);
            optControl.SetHierarchieebeneBeachten(optWiz.m_nHierarchieBeachten);
            optControl.SetDistHierarchieebeneBeachten(optWiz.m_nDistHierarchieBeachten);
            optControl.SetWeightHierarchGrenze(optWiz.m_fGewichtHierarchGrenze);
            optControl.SetMaxMeterDistanceConstraint(optWiz.m_fConstraintMaxDistance == float.MaxValue ? float.MaxValue : optWiz.m_fConstraintMaxDistance);
            optControl.SetDatenspalteConstraint(optWiz.m_nConstraintDatenspalte);
            optControl.SetMaxWertConstraint(optWiz.m_dConstraintMaxWert);
            optControl.DistanceCalculation = optWiz.DistanceCalculation;

            // Nun die tatsächlichen Optimierungen durchführen

            // Wir fangen bei der feinsten Ebene an...
            if (optWiz.m_wFeinsteEbene >= pBasisEbene.GetEbenenID())
            {
                // Reached only when the requested finest level is at least the base level's ID;
                // otherwise the run goes straight to the abort check and the coarser-level loop.
                optControl.SetMaxDistrikte(optWiz.m_dwAnzDistrikte[0]);
                if (optWiz.m_verwendeteDistrikte[0].GetSize() != 0)
                {
                    optControl.VerwendeteDistrikte = (optWiz.m_verwendeteDistrikte[0]);
                }
                optControl.Init(pDoc);

                // After Init the control is expected to hold at least one customer and one
                // location.
                TraceHelper.Assert(optControl.GetKundeCount() != 0 && optControl.GetStandortCount() != 0);

                // Published before either path runs, so it is set for the multi-assignment path as
                // well.
                s_pOptControl = optControl;
                if (!optWiz.m_bUseMehrfachzuordnung)
                {
                    CVGOptimierung pOpt = new CVGOptimierung(optControl);
                    s_pOpt = pOpt;
                    // Repeats the optimization while it reports failure and the user answers with
                    // a value above 2. Answers up to 2 leave the loop and keep the current result,
                    // and 1 is then handled as a cancel below.
                    while (!pOpt.DoOptimierung())
                    {
                        eUserAction = ShowNoOptPossible(pDoc);
                        if (eUserAction <= 2) // WIZABORT|WIZFINISH|WIZCONTINUE
                            break;
                    }
                    // Either a cancel inside the optimizer or the dialog's cancel answer undoes
                    // the run through Rollback and marks the wizard cancelled.
                    if (optControl.GetCancelOpt() || eUserAction == 1) // WIZCANCEL
                    {
                        Rollback(pDoc);
                        optWiz.m_bCancelled = true;
                        return;
                    }

                    // Districts are reordered only for a complete reorganization that ignores
                    // district hierarchy (-1).
                    if (optWiz.m_nMethode == GEBOPTMETHOD_ALLESNEU && optWiz.m_nDistHierarchieBeachten == -1)
                    {
                        // ehemals erezeugte verwendete Districte
                        optControl.ReorderDistrikte();
                    }

                    // The target level is set on the document before the atomic assignment, which
                    // is given GetZuordnungForOptimierung as the source of the finest level's new
                    // assignment.
                    pDoc.m_toEbene = pDoc.GetGeo().GetZweitFeinsteEbene();
                    {
                        pDoc.DoZuordnungAtomic(Properties.Resources.IDS_OPTIMIERUNG, pDoc.GetGeo().GetFeinsteEbene(), pDoc.GetZuordnungForOptimierung);
                    }
                }
                else
                {
                    // Die spezielle Zuordnungsmethode für Mehrfacheichung wird verwendet.
                    List<uint> idxsFrom = new List<uint>();
                    List<uint> idxsTo = new List<uint>();

                    // Multi-assignment bypasses CVGOptimierung: each customer is paired with every
                    // allowed location in range. Customers without a match go to the unassigned
                    // index of the second-finest level.
                    OnStandortumkreiseErzeugen(pDoc, optControl, idxsFrom, idxsTo, pDoc.GetGeo().GetZweitFeinsteEbene().GetIndexUnassigned());
                    if (optControl.GetCancelOpt())
                    {
                        Rollback(pDoc);
                        optWiz.m_bCancelled = true;
                        return;
                    }

                    // All pairs are applied in one atomic step with an empty caption, and a
                    // customer may appear in several pairs.
                    pDoc.DoZuordnungAtomicForArray("", pDoc.GetGeo().GetFeinsteEbene(), idxsFrom, pDoc.GetGeo().GetZweitFeinsteEbene(), idxsTo);
                }

                if (optWiz.m_bDoAutoNaming)
                {
                    CAutoDistrictNaming.GenerateStadtNamesForDistricts((CGeoEbeneExt)pBasisEbene, pDoc.GetGeo(), null);
                }
            }

            // An aborted control ends the run here without rollback, coarser levels or post steps;
            // the check runs even when the first optimization was skipped.
            if (optControl.GetAborted())
            {
                return;
            }

            CGeographie pGeo = pDoc.GetGeo();
            // Counts levels passed in the loop, so index nAnzDistrikte + 1 selects the wizard
            // entry of the current aggregate level.
            int nAnzDistrikte = 0; // Distrikte auf Zweitfeinster Ebene
            // Each pass optimizes aggregate level wEbene - 1 from base level wEbene. The loop
            // stops once wEbene - 1 is at or below m_nDistHierarchieBeachten, which never happens
            // for -1. Levels above m_wFeinsteEbene are skipped but still counted. Example: with
            // five levels and m_wFeinsteEbene 2, wEbene 4 is skipped, then aggregate level 2 uses
            // index 2 and level 1 uses index 3.
            for (int wEbene = pGeo.GetAreaEbenenCount() - 1; wEbene > 1; wEbene--)
            {
                // 0 ist TUs; 1 ist ZweitFeinste === Aggregate auf dieser Ebene wird noch brauchen,
                // aber diese müssen nicht mehr optimiert werden, da die vorherige Optimierung bereits
                // das Resultat von wDistriktBeachten ist.
                if (wEbene - 1 <= optWiz.m_nDistHierarchieBeachten)
                {
                    break;
                }
                if (wEbene - 1 > optWiz.m_wFeinsteEbene)
                {
                    nAnzDistrikte++;
                    continue;
                }

                CGeoEbeneExt pBasisEbene2 = pGeo.GetEbene(wEbene, false);

                CGeoEbene pAggregatEbene2 = pGeo.GetEbene(wEbene - 1, false);
                strMsg = string.Format(Properties.Resources.IDS_OPTLOG_INITIALIZE_FOR_EB, pAggregatEbene2.GetSingName());
                pDoc.SetStatusText(strMsg);

                // Without a requested count for this index, every existing area of the aggregate
                // level may be used.
                if (optWiz.m_dwAnzDistrikte.GetSize() > nAnzDistrikte + 1)
                {
                    optControl.SetMaxDistrikte(optWiz.m_dwAnzDistrikte[nAnzDistrikte + 1]);
                }
                else
                {
                    optControl.SetMaxDistrikte((uint)pAggregatEbene2.GetAnzahlGebiete());
                }
                if (optWiz.m_verwendeteDistrikte[nAnzDistrikte + 1].GetSize() != 0)
                {
                    optControl.VerwendeteDistrikte = (optWiz.m_verwendeteDistrikte[nAnzDistrikte + 1]);
                }

                // Same location matching as for the first level, applied to this aggregate level
                // and its list entries.
                if (optWiz.m_nMethode == GEBOPTMETHOD_NACHSTANDORTEN)
                {
                    DoStandortMatching(pAggregatEbene2, pDoc, optWiz.m_verwendeteStandorte[nAnzDistrikte + 1], optWiz.m_verwendeteDistrikte[nAnzDistrikte + 1]);
                    if (optWiz.m_nDatenspalte < 0 | bAlleDatenSindNull)
                    {
                        ReassignNewCreatedDistrictsByStandortLocation(pAggregatEbene2, pDoc, optWiz.m_verwendeteDistrikte[nAnzDistrikte + 1], neuErzeugteDistrikte[nAnzDistrikte + 1]);
                    }
                }

                optControl.SetBasisEbene(pBasisEbene2);
                optControl.SetAggregatEbene(pAggregatEbene2);

                // Nur wenn auf der vorherigen eine Optimierung passierte
                // wird die nachfolgende auch optimieren.
                if (optWiz.m_wFeinsteEbene != wEbene - 1)
                {
                    // The factor is zeroed unless this aggregate level is the requested finest
                    // one; because the control is shared, it then stays zero for every later
                    // level.
                    optControl.SetGeomArithFaktor(0);
                }
                // Distance, column and value constraints apply only to the first optimization and
                // are lifted for every coarser level.
                optControl.SetMaxMeterDistanceConstraint(float.MaxValue);
                optControl.SetDatenspalteConstraint(-1);
                optControl.SetMaxWertConstraint(Double.MaxValue);

                // Setting null for an empty list keeps the previous level's list from being
                // reused.
                if (optWiz.m_verwendeteDistrikte[nAnzDistrikte + 1].GetSize() != 0)
                {
                    optControl.VerwendeteDistrikte = (optWiz.m_verwendeteDistrikte[nAnzDistrikte + 1]);
                }
                else
                {
                    optControl.VerwendeteDistrikte = null;
                }

                optControl.Init(pDoc);

                CVGOptimierung pOpt = new CVGOptimierung(optControl);
                // Same retry dialog as above, naming this level's areas in the message.
                while (!pOpt.DoOptimierung())
                {
                    eUserAction = ShowNoOptPossible(pDoc, pAggregatEbene2);
                    if (eUserAction <= 2) // WIZABORT|WIZFINISH|WIZCONTINUE
                        break;
                }

                if (optControl.GetCancelOpt() || eUserAction == 1) // WIZCANCEL
                {
                    Rollback(pDoc);
                    optWiz.m_bCancelled = true;
                    return;
                }
                if (optWiz.m_nMethode == GEBOPTMETHOD_ALLESNEU && optWiz.m_nDistHierarchieBeachten == -1)
                {
                    // ehemals neu erzeugte verwendete Districte
                    optControl.ReorderDistrikte();
                }

                pDoc.m_toEbene = pAggregatEbene2;

                strMsg = string.Format(Properties.Resources.IDS_OPTLOG_ZUORDNUNG, pAggregatEbene2.GetSingName());
                pDoc.SetStatusText(strMsg);

                // Wird für den Zug von Standorten benötigt...
                s_pOptControl = optControl;
                // Both statics now refer to this level's optimizer and control before its
                // assignment runs.
                s_pOpt = pOpt;

                pDoc.m_toEbene = pAggregatEbene2;
                {
                    // Areas of base level wEbene are assigned to the optimized aggregate level in
                    // one atomic step.
                    pDoc.DoZuordnungAtomic(Properties.Resources.IDS_OPTIMIERUNG, pBasisEbene2, pDoc.GetZuordnungForOptimierung);
                }

                // The naming status text appears whether or not auto naming is enabled.
                strMsg = string.Format(Properties.Resources.IDS_OPTLOG_AUTONAMING, pAggregatEbene2.GetSingName());
                pDoc.SetStatusText(strMsg);
                if (optWiz.m_bDoAutoNaming)
                {
                    CAutoDistrictNaming.GenerateStadtNamesForDistricts((CGeoEbeneExt)pAggregatEbene2, pDoc.GetGeo(), null);
                }
                // Advances after each processed level, in step with the increment for skipped
                // levels.
                nAnzDistrikte++;
            }

            // Post steps run only after all levels finished without cancel or abort: colors first,
            // then empty-district removal, then location handling.
            if (optWiz.m_bDoFarboptimierung)
            {
                GenerateDistriktfarben(pDoc);
            }
            if (optWiz.m_bDoDeleteEmptyDistricts)
            {
                DeleteEmptyDistricts(pDoc);
            }
            if (optWiz.m_bGenerateStandorte)
            {
                // Generates locations for levels m_nDistHierarchieBeachten through
                // m_wFeinsteEbene, using the control's data column setting.
                InsertOptStandorte(optControl, optWiz.m_nDistHierarchieBeachten, optWiz.m_wFeinsteEbene, pDoc);
            }
            else
            {
                // Without location generation, a complete reorganization frees every unlocked
                // district location instead.
                if (optWiz.m_nMethode == GEBOPTMETHOD_ALLESNEU)
                { // Explizit erzeugte Standorte auf 'nicht Zugeordnet' setzen
                    DetachStandorte(pDoc);
                }
            }
        }

        /// <summary>
        /// The sentinel int.MaxValue - 1 always counts as all zero, and int.MaxValue never does.
        /// Otherwise the finest-level areas in the first used list, or all areas if that list is
        /// null, are scanned; the first valid nonzero value returns false. A non-null empty list
        /// matches nothing and yields true, and any exception yields false.
        /// </summary>
        private bool CheckAlleDatenNull(COptWizard optWiz)
        {
            if (optWiz.m_nDatenspalte == int.MaxValue - 1)
            {
                return true;
            }
            if (optWiz.m_nDatenspalte == int.MaxValue)
            {
                return false;
            }

            try
            {
                CGeoEbeneExt pFeinste = optWiz.m_pDistManDoc.GetGeo().GetFeinsteEbene();
                for (uint i = 0; i < pFeinste.GetAnzahlGebiete(); i++)
                {
                    CAreaID aid = pFeinste.IndexToAreaID(i);
                    // The binary search relies on the list being sorted in vglCAreaID order.
                    if (optWiz.m_verwendeteDistrikte[0] == null || (optWiz.m_verwendeteDistrikte[0].BinarySearch(aid, new vglCAreaID()) >= 0))
                    {
                        CDatenspalte pColDaten = optWiz.m_pDistManDoc.m_Daten.m_Spalten[optWiz.m_nDatenspalte];
                        bool bValueValid;
                        double val = optWiz.m_pDistManDoc.GetValueDOUBLE(pColDaten, out bValueValid, i, pFeinste);
                        if (bValueValid && val != 0)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the inclusive level range wEbVon..wEbBis, so 1..3 gives [1, 2, 3], and runs
        /// location optimization over it.
        /// </summary>
        private void InsertOptStandorte(CDmVgOptimierungControl optControl, int wEbVon, int wEbBis, CDistManDoc doc)
        {
            CDMStandortOptimierung standOpt = new CDMStandortOptimierung();
            List<int> ebenen = new List<int>();

            if (wEbVon == 65535) // Basisebene DISTRIKTE
            {
                wEbVon = 1;
            }

            TraceHelper.Assert(wEbVon <= wEbBis);
            for (int i = wEbVon; i <= wEbBis; i++)
            {
                ebenen.Add(i);
            }

            // int.MaxValue - 1 selects centroid placement without a column, int.MaxValue selects
            // weighted placement without a column, and any other value is passed on as the
            // weighting column.
            switch (optControl.GetDatenspalte())
            {
                case int.MaxValue - 1:
                    standOpt.m_nDatenspalte = -1;
                    standOpt.m_methode = CDMStandortOptimierung.Methode.SCHWERPUNKT;
                    break;
                case int.MaxValue:
                    standOpt.m_nDatenspalte = -1;
                    standOpt.m_methode = CDMStandortOptimierung.Methode.GEWICHTET;
                    break;
                default:
                    standOpt.m_nDatenspalte = optControl.GetDatenspalte();
                    standOpt.m_methode = CDMStandortOptimierung.Methode.GEWICHTET;
                    break;
            }

            standOpt.m_pDoc = doc;
            standOpt.m_pEbenen = ebenen;
            standOpt.m_nFlags = 3; // CBFIXED|CBLOCATION
            standOpt.OnStandortoptimierung();
        }

        /// <summary>
        /// Walks from the finest level to the coarsest and sets every unlocked district-type
        /// location to 'not assigned'; locked locations and other types keep their district.
        /// </summary>
        private void DetachStandorte(CDistManDoc doc)
        {
            OptimierungTrace.TraceWarning("Setzen aller freigegebenen Standorte auf 'nicht zugeordnet', wenn komplette Neuorg. und kein Generieren von Standorten.");
            StandortArray verwestdo = new StandortArray();
            for (CGeoEbene pEbene = doc.GetGeo().GetFeinsteEbene(); pEbene != null; pEbene = pEbene.GetGroebereEbene())
            {
                // The array is reused, so it is emptied before each level is read.
                verwestdo.RemoveAll();
                doc.m_AlleStandorte.GetArray(pEbene, verwestdo);
                for (int i = 0; i < verwestdo.GetSize(); i++)
                {
                    CDMLocation pLoc = verwestdo[i];
                    if (pLoc != null && pLoc.GetLocationTyp() == LocationTyp.LocTyp_Distrikt && !pLoc.HasLocationLock(doc))
                    {
                        doc.m_AlleStandorte.AssignToDistrict(pLoc, CAlphanumericAreaID.NichtZugeordnet, pEbene);
                    }
                }
            }
        }

        private void GenerateDistriktfarben(CDistManDoc pDoc)
        {
            CDmFarboptimierung pFarbopt = new CDmFarboptimierung(pDoc);

            // The coloring mode comes from the registry value Distriktfarben/Hierarchisch,
            // defaulting to 0.
            pFarbopt.SetModus(BriveVik.Common.Registry.Registry.Default.ReadValue("Distriktfarben", "Hierarchisch", 0));
            pFarbopt.DoOptimierung();
        }

        /// <summary>
        /// Deletes unassigned areas on every level from the second-finest upward; the finest level
        /// is left as it is.
        /// </summary>
        private void DeleteEmptyDistricts(CDistManDoc doc)
        {
            CGeoEbene pEbene = doc.GetGeo().GetZweitFeinsteEbene();
            while (pEbene != null)
            {
                doc.DeleteUnassignedAreas(pEbene);
                pEbene = pEbene.GetGroebereEbene();
            }
        }

        /// <summary>
        /// Attaches the free location nearest to the area's centroid, removes it from
        /// freieStandorte and returns its ID. Without a centroid, or when no entry was picked by
        /// distance, the first non-null entry is used, and null means none was left. Squared
        /// distances keep the order of real distances, and only a strictly smaller value replaces
        /// the best, so ties keep the earlier entry.
        /// </summary>
        private string AttachStandort(CAreaID aid, CGeoEbene pEbene, CDistManDoc doc, List<CDMLocation> freieStandorte)
        {
            PointF fSPos;
            fSPos = pEbene.GetAreaFSchwerpunkt(pEbene.AreaIDToIndex(aid));
            if (!fSPos.IsEmpty)
            {
                double minSq = double.MaxValue;
                // Int32.MaxValue marks that no entry has been picked yet.
                int n = Int32.MaxValue;
                for (int i = 0; i < freieStandorte.Count; i++)
                {
                    CDMLocation pLoc = freieStandorte[i];
                    if (pLoc != null)
                    {
                        PointF standPt = pLoc.GetPosition();
                        var sq = standPt.SquareDistanceTo(fSPos);
                        if (sq < minSq)
                        {
                            minSq = sq;
                            n = i;
                        }
                    }
                }
                if (n != Int32.MaxValue)
                {
                    CDMLocation pLoc = freieStandorte[n];
                    doc.m_AlleStandorte.AssignToDistrict(pLoc, aid, pEbene);
                    freieStandorte.RemoveAt(n);
                    return pLoc.GetID();
                }
            }
            for (int i = 0; i < freieStandorte.Count; i++)
            {
                CDMLocation pLoc = freieStandorte[i];
                if (pLoc != null)
                {
                    doc.m_AlleStandorte.AssignToDistrict(pLoc, aid, pEbene);
                    freieStandorte.RemoveAt(i);
                    return pLoc.GetID();
                }
            }
            return null;
        }

        /// <summary>
        /// Gives each used, unlocked, assigned district of this level a location if it has none.
        /// Candidates must be unassigned at this level and listed in verwendeteStdo. Returns false
        /// when FindByKey reports no unassigned locations or when the candidates run out.
        /// </summary>
        private bool DoStandortMatching(CGeoEbene pEbene, CDistManDoc doc, StandortArray verwendeteStdo, CAreaIDArray verwendeteDistrikte)
        {
            StandortArray assignedToNothing = new StandortArray();
            // Sorted first because StdArrFind searches it by binary search with the same comparer.
            StdArrSort(verwendeteStdo);
            bool prob = doc.m_AlleStandorte.FindByKey(pEbene, CAlphanumericAreaID.NichtZugeordnet, assignedToNothing);
            if (!prob)
            {
                return false;
            }
            else
            {
                var freieStandorte = new List<CDMLocation>();
                for (int i = 0; i < assignedToNothing.GetSize(); i++)
                {
                    if (assignedToNothing[i] != null)
                    {
                        if (StdArrFind(verwendeteStdo, assignedToNothing[i]))
                        {
                            freieStandorte.Add(assignedToNothing[i]);
                        }
                    }
                }
                assignedToNothing.RemoveAll();

                // The first pass handles only areas with a centroid, so they get their nearest
                // locations; the second pass then covers the rest, and areas without a centroid
                // get the first free location.
                for (int i = 0; i <= 1; i++)
                {
                    // 2009-08-04: Neue vorschlaufe wegen Diskrepanzen Standorten/Schwerpunkten
                    for (uint j = 0; j < pEbene.GetAnzahlGebiete(); j++)
                    {
                        if (!pEbene.HasDistrictLock(j) && (CAlphanumericAreaID)pEbene.IndexToAreaID(j) != CAlphanumericAreaID.NichtZugeordnet)
                        {
                            bool hasSPos = !pEbene.GetAreaFSchwerpunkt(j).IsEmpty;
                            if (hasSPos || i != 0)
                            {
                                var aid = pEbene.IndexToAreaID(j);
                                var hasStand = doc.m_AlleStandorte.FindByKey(pEbene, (CAlphanumericAreaID)aid, assignedToNothing);
                                // Only districts in the used list are matched; other areas keep
                                // their state.
                                if (0 <= verwendeteDistrikte.BinarySearch(aid, new vglCAreaID()))
                                {
                                    if (hasStand)
                                    {
                                        // An area that already has a location is expected to have
                                        // exactly one.
                                        TraceHelper.Assert(assignedToNothing.GetCount() == 1);
                                    }
                                    else
                                    {
                                        string attachedStandortID = AttachStandort(aid, pEbene, doc, freieStandorte);
                                        if (attachedStandortID == null)
                                        {
                                            return false;
                                        }

                                        InsertSortedAID(verwendeteDistrikte, aid);
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Handles newly created districts at this level that are in the used list and have exactly
        /// one location. Each is moved under the coarser area containing that location's position.
        /// Nothing happens without a coarser level, and a position outside every coarser area
        /// (uint.MaxValue) leaves the district in place.
        /// </summary>
        private void ReassignNewCreatedDistrictsByStandortLocation(CGeoEbene pEbene, CDistManDoc doc, CAreaIDArray verwendeteDistrikte, CAreaIDArray neuErzeugteDistrikte)
        {
            CGeoEbeneExt pGoeber = pEbene.GetGroebereEbene();
            if (pGoeber == null)
            {
                return;
            }
            StandortArray verwestdo = new StandortArray();

            // Wenn eine normale Optimierung ausgeführt wurde, wird nur die Zuordnung der SCHWERPUNKTE optimiert.
            // Wenn aber von den Zentroiden der Standorte ausgegangen wurde, muss die Zuordnung jedoch nicht optimal sein.
            // Hier nochmals an Hand der Standorte zuordnen.
            for (uint j = 0; j < pEbene.GetAnzahlGebiete(); j++)
            {
                if (!pEbene.HasDistrictLock(j) && (CAlphanumericAreaID)pEbene.IndexToAreaID(j) != CAlphanumericAreaID.NichtZugeordnet)
                {
                    CAreaID aid = pEbene.IndexToAreaID(j);
                    bool weKnewThisOne = neuErzeugteDistrikte.Contains(aid);
                    if (weKnewThisOne)
                    {
                        doc.m_AlleStandorte.FindByKey(pEbene, (CAlphanumericAreaID)aid, verwestdo);
                        if (verwestdo.Count == 1 && 0 <= verwendeteDistrikte.BinarySearch(aid, new vglCAreaID()))
                        {
                            CDMLocation pLoc = verwestdo[0];
                            TraceHelper.Assert(pLoc != null);
                            if (pLoc != null)
                            {
                                PointF standPt = pLoc.GetPosition();
                                uint newT = pGoeber.AreaFromPoint(standPt);
                                if (newT != uint.MaxValue)
                                {
                                    doc.DoZuordnung(newT, pGoeber, j, pEbene);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks whether to cancel, apply or retry after a failed optimization; the level-specific
        /// message names the level's areas in plural. The answer drives the retry loops in
        /// OnOptimieren.
        /// </summary>
        private int ShowNoOptPossible(CDistManDoc pDoc, CGeoEbene pEbene = null)
        {
            if (pEbene == null)
            {
                return pDoc.Question(48u, Properties.Resources.IDS_CANCEL, Properties.Resources.IDS_APPLY, Properties.Resources.IDS_RETRY, Properties.Resources.IDP_NO_OPT_POSSIBLE1, 3);
            }
            else
            {
                string strMessage = string.Format(Properties.Resources.IDP_NO_OPT_POSSIBLE2, pEbene.GetPlurName());
                return pDoc.Question(48u, Properties.Resources.IDS_CANCEL, Properties.Resources.IDS_APPLY, Properties.Resources.IDS_RETRY, strMessage, 3);
            }
        }

        /// <summary>
        /// Calls OnActionCancelled only when a delegate is set; with none set, nothing is undone
        /// here.
        /// </summary>
        private void Rollback(CDistManDoc doc)
        {
            if (OnActionCancelled != null)
            {
                OnActionCancelled();
            }
        }

        private delegate void cancel_delegate();

        private void StdArrSort(StandortArray verwendete)
        {
            verwendete.Sort(new vglID());
        }

        /// <summary>
        /// Search and sort must use the same vglID comparer for BinarySearch to find entries.
        /// </summary>
        private bool StdArrFind(StandortArray verwendete, CDMLocation pLoc)
        {
            return 0 <= verwendete.BinarySearch(pLoc, new vglID());
        }

        /// <summary>
        /// Keeps verwendete sorted by CAlphanumericAreaID without duplicates, scanning from the
        /// end. An equal ID leaves the list unchanged; otherwise the ID goes after the first
        /// smaller entry found, or at index 0. Example: with 3 and 7 present, inserting 5 stops at
        /// 3 and inserts at index 1, while inserting 9 appends at once.
        /// </summary>
        private static void InsertSortedAID(CAreaIDArray verwendete, CAreaID aid)
        {
            for (int i = verwendete.GetSize() - 1; i >= 0; i--)
            {
                if ((CAlphanumericAreaID)verwendete[i] == (CAlphanumericAreaID)aid)
                {
                    return;
                }
                else if ((CAlphanumericAreaID)verwendete[i] < (CAlphanumericAreaID)aid)
                {
                    verwendete.InsertAt(i + 1, aid);
                    return;
                }
            }
            verwendete.InsertAt(0, aid);
        }

        private static void AddDistrikt(CDistManDoc pDoc, CGeoEbeneExt pEbene, CAreaID aid)
        {
            pEbene.AddArea(aid);
        }

        /// <summary>
        /// Creates districts on pEbene until verwendete holds dwAnzahl entries, adding each new ID
        /// to verwendete in sorted order. Without a coarser level, the IDs are only added.
        /// Otherwise each new district is placed under an area from pVerwendeteGroeber and recorded
        /// in pNewCreatedAids: first one for each growable parent without children, then greedily
        /// where the parent's value per child moves closest to the average.
        /// </summary>
        private static void GenerateZusatzDistrikte(
            CDistManDoc pDoc, CGeoEbeneExt pEbene, uint dwAnzahl,
            CAreaIDArray verwendete, CAreaIDArray pVerwendeteGroeber,
            int nDatenspalte, int eidEbeneErhalten, CAreaIDArray pNewCreatedAids)
        {
            CGeoEbene pGroeber = pEbene.GetGroebereEbene();

            // Was wir haben..
            uint dwCurAnzahl = (uint)verwendete.GetSize();
            // .. minus was wir HABEN sollten = positiv bedeutet GENERIEREN, negativ Löschen
            uint dwDiff = dwAnzahl - dwCurAnzahl;

            // Returning when enough districts exist means the unsigned dwDiff above is only used
            // when it is positive.
            if (dwCurAnzahl >= dwAnzahl)
            {
                return;
            }

            if (pGroeber == null)
            {
                // Feinste Ebene, die einzelnen Gemeinden
                // pEbene is derived from CGeoEbeneExt
                pDoc.GetProgress().BeginProgress(dwDiff, 0);
                pDoc.GetProgress().SetProgress(0, 0);
                // Adds exactly dwDiff new areas, one progress step each.
                while (dwDiff != 0)
                {
                    CAreaID aid = pEbene.GetNextUnusedAreaID();
                    AddDistrikt(pDoc, pEbene, aid);
                    TraceHelper.Assert(pEbene.AreaIDToIndex(aid) != uint.MaxValue);
                    InsertSortedAID(verwendete, aid);
                    pDoc.GetProgress().IncrementProgress(1, 0);
                    if (--dwDiff == 0)
                        break;
                }
                pDoc.GetProgress().EndProgress(0);
            }
            else
            {
                TraceHelper.Assert(pVerwendeteGroeber != null);
                if (pVerwendeteGroeber == null)
                {
                    return;
                }
                // In diesem Fall, wird das Resultat grösser dadurch, dass wir
                // eine feinere Distribution machen.
                // pEbene is derived from CGeoEbeneExt

                var gebarr = new List<double>();
                var gebarrAnzahl = new List<uint>();

                CDatenspalte pColDaten = null;
                // An out-of-range column, a negative index included, gives every coarser area the
                // weight 1.
                if (nDatenspalte >= 0 && nDatenspalte < pDoc.m_Daten.m_Spalten.Count)
                {
                    pColDaten = pDoc.m_Daten.m_Spalten[nDatenspalte];
                }

                gebarr.SetSize(pGroeber.GetAnzahlGebiete(), 1);
                gebarrAnzahl.SetSize(pGroeber.GetAnzahlGebiete(), 1);

                var newFStead = new List<uint>();

                double totVal = 0;
                // Bereits vorhanden Gemeinden werden aggregiert
                for (int i = 0; i < pVerwendeteGroeber.GetSize(); i++)
                {
                    // Records each parent's weight and current child count, summing the weights
                    // into totVal.
                    var idxGroeber = pGroeber.AreaIDToIndex(pVerwendeteGroeber[i]);
                    gebarr[(int)idxGroeber] = pColDaten != null ? pColDaten.GetValueForceDouble(idxGroeber, pGroeber) : 1;
                    gebarrAnzahl[(int)idxGroeber] = pGroeber.GetAnzahlAreasIn(idxGroeber, pEbene);
                    totVal += gebarr[(int)idxGroeber];

                    // A growable parent without children gets one new child first, so no used
                    // parent stays empty while districts remain to be created.
                    if (pGroeber.CanGrowArea(idxGroeber) && gebarrAnzahl[(int)idxGroeber] == 0)
                    {
                        TraceHelper.Assert(dwDiff != 0);
                        if (dwDiff <= 0)
                            break;
                        newFStead.Add(idxGroeber);
                        gebarrAnzahl[(int)idxGroeber]++;
                        dwDiff--;
                    }
                }

                // The weights become 1 while totVal, and with it avg, stay 0, so the greedy step
                // favors the parent with the fewest children.
                if (totVal == 0)
                {
                    // Man kann es nicht gleichmässig verteilen.
                    // Setze alle Gemeinden als Gleich..
                    for (int i = 0; i < gebarr.Count; i++)
                    {
                        gebarr[i] = 1;
                    }
                }

                // Jetzt mittelwertig...
                double avg = totVal / dwAnzahl;
                // Each remaining district goes to the growable parent whose value per child moves
                // furthest toward avg = totVal / dwAnzahl. Example: with avg 100, parent A (weight
                // 600, 2 children) goes from 300 to 200, a gain of 100; parent B (weight 300, 1
                // child) goes from 300 to 150, a gain of 150, so B is chosen. A parent can be
                // chosen repeatedly.
                for (; dwDiff != 0; dwDiff--)
                {
                    double maxVerbesserung = double.MinValue;
                    uint idxBestGroeber = uint.MaxValue;
                    for (int i = 0; i < pVerwendeteGroeber.GetSize(); i++)
                    {
                        uint idxGroeber = pGroeber.AreaIDToIndex(pVerwendeteGroeber[i]);
                        if (pGroeber.CanGrowArea(idxGroeber))
                        {
                            var vorher = gebarr[(int)idxGroeber] / gebarrAnzahl[(int)idxGroeber];
                            var nachher = gebarr[(int)idxGroeber] / (gebarrAnzahl[(int)idxGroeber] + 1);
                            var posAend = Math.Abs(vorher - avg) - Math.Abs(nachher - avg);

                            if (posAend > maxVerbesserung)
                            {
                                maxVerbesserung = posAend;
                                idxBestGroeber = idxGroeber;
                            }
                        }
                    }
                    TraceHelper.Assert(idxBestGroeber != uint.MaxValue);
                    // If no parent can grow, the remaining districts are not created.
                    if (idxBestGroeber == uint.MaxValue)
                    {
                        break;
                    }

                    newFStead.Add(idxBestGroeber);
                    gebarrAnzahl[(int)idxBestGroeber]++;
                }

                // Zuordnungen generieren
                pDoc.GetProgress().BeginProgress((uint)newFStead.GetSize(), 0);
                pDoc.GetProgress().SetProgress(0, 0);

                // Each reserved parent index yields one new area, assigned under that parent and
                // recorded in both lists.
                for (int i = 0; i < newFStead.GetSize(); i++)
                {
                    CAreaID aid = pEbene.GetNextUnusedAreaID();
                    AddDistrikt(pDoc, pEbene, aid);
                    uint ed = pEbene.AreaIDToIndex(aid);

                    pDoc.DoZuordnung(newFStead[i], pGroeber, ed, pEbene);

                    CAreaID aidAgg = pEbene.IndexToAreaID(ed);

                    InsertSortedAID(verwendete, aidAgg);
                    if (pNewCreatedAids != null)
                    {
                        pNewCreatedAids.Add(aid);
                    }

                    pDoc.GetProgress().IncrementProgress(1, 0);
                }
                pDoc.GetProgress().EndProgress(0);
            }
        }

        /// <summary>
        /// For every customer, builds one (customer, location) pair per location in range that
        /// DarfZuordnenZu allows, or a single pair to dwIdxToUnassigned if none qualifies. The
        /// pairs are sorted and copied into the parallel lists idxsFrom and idxsTo. On cancel the
        /// lists stay unfilled and the control's cancel flag is set.
        /// </summary>
        private void OnStandortumkreiseErzeugen(CDistManDoc pDoc, CDmVgOptimierungControl poptcontrol, List<uint> idxsFrom, List<uint> idxsTo, uint dwIdxToUnassigned)
        {

            var arrStdoUmkreis = new List<StandortumkreiseErzeugen_Entry>();

            // BeforeIteration and AfterIteration bracket the customer loop.
            poptcontrol.BeforeIteration(int.MaxValue, null);

            // Die (maximale) Meter-Distanz muss ZUERST berechnet werden.
            // Ansonsten sind die ersten Kundenzuordnungen nicht im Radius
            // einer (realen) Koordinate.
            pDoc.GetProgress().BeginProgress(22, 0);

            // Progress has 22 units: about 20 for the customer loop and two at the end. Below 20
            // customers piece is 0, so no steps are taken and cancel is never checked in the loop.
            // Example: 100 customers give piece 5, with steps at customers 5, 10, ..., 95.
            int piece = poptcontrol.GetKundeCount() / 20;

            bool bCancelled = false;

            RectangleF gstv = poptcontrol.GetBasisebene().GetMyGeo().GetGstv();

            // The range is the longer diagonal of the geographic rectangle in meters plus 10
            // percent; diagonals of 10000 and 12000 m give 13200 m.
            double max = poptcontrol.GetRealMeterDistanz(new PointF(gstv.Left, gstv.Top), new PointF(gstv.Right, gstv.Bottom));

            max = Math.Max(max, poptcontrol.GetRealMeterDistanz(new PointF(gstv.Right, gstv.Top), new PointF(gstv.Left, gstv.Bottom)));

            max *= 1.10;

            for (uint idxKunde = 0; idxKunde < poptcontrol.GetKundeCount(); idxKunde++)
            {
                double distanz; // Distanz eines Kunden in Meter zum Standort
                PointF ptKunde = poptcontrol.GetKundePos(idxKunde);

                // Für den Fall, dass es keine Standorte gibt,
                // wird "nicht zugeordnet" zugeordnet.
                bool fnd = false;

                for (uint idxStandort = 0; idxStandort < poptcontrol.GetStandortCount(); idxStandort++)
                {
                    distanz = poptcontrol.GetRealMeterDistanz(ptKunde, poptcontrol.GetStandortPos(idxStandort));
                    if (distanz > max)
                        continue;

                    if (poptcontrol.DarfZuordnenZu(idxKunde, idxStandort))
                    {
                        arrStdoUmkreis.Add(new StandortumkreiseErzeugen_Entry(poptcontrol.GetKundeRealID(idxKunde), poptcontrol.GetStandortRealID(idxStandort)));
                        fnd = true;
                    }
                }
                if (!fnd)
                {
                    // A customer with no qualifying location still gets one pair, to the
                    // unassigned index.
                    arrStdoUmkreis.Add(new StandortumkreiseErzeugen_Entry(poptcontrol.GetKundeRealID(idxKunde), dwIdxToUnassigned));
                }

                // Check auf Abbruch
                if (idxKunde > 0 && piece > 0 && idxKunde % piece == 0)
                {
                    // Cancel is checked only at progress steps; leaving the loop early still runs
                    // AfterIteration.
                    pDoc.GetProgress().IncrementProgress(1, 0);
                    bCancelled = pDoc.GetProgress().IsCancelRequested();
                    if (bCancelled)
                        break;
                }
            }
            poptcontrol.AfterIteration(int.MaxValue, null);


            if (bCancelled)
            {
                // The cancel flag makes OnOptimieren roll back, and the progress is closed before
                // returning.
                poptcontrol.SetCancelOpt(1);
                pDoc.GetProgress().EndProgress(0);
                return;
            }

            // Aufsteigend nach Gemeindnr. sortieren
            arrStdoUmkreis.Sort(0, arrStdoUmkreis.GetSize(), new StandorteUmkreisComp());

            pDoc.GetProgress().IncrementProgress(1, 0);
            // Sorting with StandorteUmkreisComp happens before the split, so entry k of idxsFrom
            // and idxsTo still form one pair.
            for (int i = 0; i < arrStdoUmkreis.GetSize(); i++)
            {
                idxsFrom.Add(arrStdoUmkreis[i].m_dwFrom);
                idxsTo.Add(arrStdoUmkreis[i].m_dwTo);
            }


            pDoc.GetProgress().IncrementProgress(1, 0);
            pDoc.GetProgress().EndProgress(0);
            return;
        }

        /// <summary>
        /// Starting at index 1, resets every unlocked area of one level that is not in verw: it
        /// gets a new color and empty table text, and its locations become 'not assigned'. It is
        /// then inserted into verw while verw holds fewer than dwAnzahl entries; any further areas
        /// stay reset but unused.
        /// </summary>
        private static void DeleteUnusedDistrikte(CAreaIDArray verw, CGeoEbene pEbene, CDistManDoc doc, uint dwAnzahl)
        {
            for (uint i = 1; i < pEbene.GetAnzahlGebiete(); i++)
            {
                if (pEbene.HasDistrictLock(i))
                {
                    continue;
                }
                CAreaID aid = pEbene.IndexToAreaID(i);
                // Binary search needs verw sorted, which InsertSortedAID keeps.
                int n = verw.BinarySearch(aid, new vglCAreaID());
                if (n >= 0)
                {
                    continue;
                }
                Color color = GenerateNewDistrictColor();
                pEbene.SetAreaColor(color, i);
                ((CGeoEbeneExt)pEbene).SetTabletext(i, "");

                StandortArray verwstdo = new StandortArray();
                if (doc.m_AlleStandorte.FindByKey(pEbene, (CAlphanumericAreaID)aid, verwstdo))
                {
                    for (n = 0; n < verwstdo.GetSize(); n++)
                    {
                        CDMLocation pLoc = verwstdo[n];
                        doc.m_AlleStandorte.AssignToDistrict(pLoc, CAlphanumericAreaID.NichtZugeordnet, pEbene);
                    }
                }

                if (verw.GetSize() < (int)dwAnzahl)
                {
                    InsertSortedAID(verw, aid);
                }
            }
        }

        /// <summary>
        /// Walks from the second-finest level upward with counter as the list index, so entry 0
        /// belongs to the second-finest level. Only levels whose ID is at most wFeinsteEbene are
        /// processed, but the counter advances for every level.
        /// </summary>
        private static void DeleteUnusedDistrikte(List<CAreaIDArray> verwDistrikte, List<uint> dwaAnzDistrikte, int wFeinsteEbene, CDistManDoc doc)
        {
            CGeoEbene pEbene = doc.GetGeo().GetZweitFeinsteEbene();
            int counter = 0;
            while (pEbene != null)
            {
                if (pEbene.GetEbenenID() <= wFeinsteEbene)
                {
                    DeleteUnusedDistrikte(verwDistrikte[counter], pEbene, doc, dwaAnzDistrikte[counter]);
                }
                pEbene = pEbene.GetGroebereEbene();
                counter++;
            }
        }

        /// <summary>
        /// Advances the shared seed by 2, takes the default aggregate fill for it, and reduces that
        /// fill to one representative color.
        /// </summary>
        private static Color GenerateNewDistrictColor()
        {
            var fard = Physical.AggregationStructure.GetDefaultAggregateFill(_repColorSeed += 2);
            return CommonBrush.GetRepresentativeColor(fard);
        }
    }
}
