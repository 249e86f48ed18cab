/*
 * Collects every setting for one area-optimisation run as public fields, with defaults set in the
 * constructor. The settings cover method choice, weighting switches, hierarchy handling,
 * post-processing flags and distance or value constraints. The lists hold per-run collections of
 * district counts, used districts and used locations. Distance calculation is a replaceable
 * strategy that defaults to EuklidischeDistanz.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using BriveVik.Maps.Aggregation.Metrics;

using System.Collections.Generic;

public class COptWizard
{
    /// <summary>
    /// Values accepted in m_nMethode; the constructor picks GEBOPTMETHOD_AUSGLEICHEN.
    /// </summary>
    private const int GEBOPTMETHOD_ALLESNEU = 0;
    private const int GEBOPTMETHOD_AUSGLEICHEN = 1;
    private const int GEBOPTMETHOD_NACHSTANDORTEN = 2;

    public CDistManDoc? m_pDistManDoc;
    public int m_nMethode;
    public bool m_bMitStandortGewichtung;
    public bool m_bMitDistriktGewichtung;
    public int m_nGeomArithFakt;
    public int m_nDatenspalte;
    public int m_nMultiDataColumnNumber;
    public int m_nHierarchieBeachten;
    public float m_fGewichtHierarchGrenze;
    public int m_nDistHierarchieBeachten;
    public bool m_bAllowReorder;
    public bool m_bGenerateStandorte;
    public bool m_bDoAutoNaming;
    public bool m_bDoFarboptimierung;
    public bool m_bDoDeleteEmptyDistricts;
    public bool m_bUseMehrfachzuordnung;
    public ushort m_wFeinsteEbene;
    public uint m_dwAnzBausteineFreigegeben;
    public bool m_bMultiData;
    public bool m_bCreateScript;
    public bool m_bFilterSelected;
    public int m_nAlgorithm;
    public bool m_bCancelled;

    // Constraints
    public float m_fConstraintMaxDistance;
    public double m_dConstraintMaxWert;
    public int m_nConstraintDatenspalte;

    public List<uint> m_dwAnzDistrikte = [];
    public List<CAreaIDArray> m_verwendeteDistrikte = [];
    public List<StandortArray> m_verwendeteStandorte = [];

    public COptWizard()
    {
        this.m_nMethode = GEBOPTMETHOD_AUSGLEICHEN;
        this.m_nGeomArithFakt = 20;
        // Both hierarchy settings start at -1, a value outside the usual non-negative column or
        // level range.
        this.m_nHierarchieBeachten = -1;
        this.m_nDistHierarchieBeachten = -1;
        this.m_bAllowReorder = false;
        this.m_fGewichtHierarchGrenze = 2.0f;         // default: 2
        this.m_bMitStandortGewichtung = true;
        this.m_bMitDistriktGewichtung = true;
        this.m_bGenerateStandorte = false;
        this.m_bDoDeleteEmptyDistricts = true;
        this.m_bDoFarboptimierung = false;
        this.m_bDoAutoNaming = false;
        this.m_bUseMehrfachzuordnung = false;
        // 0xffff is the largest ushort.
        this.m_wFeinsteEbene = 0xffff;
        this.m_bMultiData = false;
        this.m_nMultiDataColumnNumber = 0;
        this.m_bCreateScript = false;
        this.m_bFilterSelected = false;
        this.m_nAlgorithm = 0;
        // Both constraint limits start at the largest value of their type. A finite distance or
        // value never exceeds them.
        this.m_fConstraintMaxDistance = float.MaxValue;
        this.m_dConstraintMaxWert = double.MaxValue;
        // No data column is chosen for the value constraint by default.
        this.m_nConstraintDatenspalte = -1;
        this.m_pDistManDoc = null;
        this.m_bCancelled = false;
        this.DistanceCalculation = new EuklidischeDistanz();
    }

    public IDistanceCalculation DistanceCalculation { get; set; }
}
