using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;

namespace Easymap.AddIn.Analyse
{
    /// <summary>
    /// An analysis of the document (wraps the program's analysis). The specific kinds (area
    /// shading, symbol and chart analyses) derive from it; Creator picks the class from the
    /// analysis type.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.ILTComponent))]
    [ComSourceInterfaces(typeof(COM.LTComponentEvents))]
    public class Analysis : LTComponent
    {
        internal Analysis()
        { }

        /// <summary>
        /// The wrapped analysis.
        /// </summary>
        internal BriveVik.Maps.Analysis.Analysis EMAnalysis
        {
            get { return (BriveVik.Maps.Analysis.Analysis)Component; }
        }

        /// <summary>
        /// The layer that draws the analysis; null while the analysis has not made one.
        /// </summary>
        public AnalysisLayer AnalysisLayer
        {
            get { return Creator.Current.CreateWrapper(EMAnalysis.AnalyseLayer, WrapperContext, false) as AnalysisLayer; }
        }

        public bool Visible
        {
            get { return EMAnalysis.Visible; }
            set { EMAnalysis.Visible = value; }
        }

        /// <summary>
        /// The classifications of the analysis (empty for analyses without classes).
        /// </summary>
        public AnalysisClassificationCollection Classifications
        {
            get { return new AnalysisClassificationCollection(this); }
        }

        /// <summary>
        /// The data source the analysis evaluates; null without one.
        /// </summary>
        public Data.DataSource DataSource
        {
            get { return Creator.Current.CreateWrapper(EMAnalysis.DataSource, Document, false) as Data.DataSource; }
        }

        /// <summary>
        /// Name of the column that supplies the keys of the analysis' objects; null where the
        /// analysis has none.
        /// </summary>
        public string KeyColumnName
        {
            get
            {
                var indexed = EMAnalysis as IIndexedOutputObjectsAnalysis;
                return indexed == null ? null : indexed.IDColumn;
            }
        }

        /// <summary>
        /// The data source holding the results of the analysis, as distinct from the input
        /// DataSource.
        /// </summary>
        public Data.DataSource GetResultDataSource()
        {
            return Creator.Current.CreateWrapper(EMAnalysis.GetResultTable(), Document, false) as Data.DataSource;
        }
    }

    /// <summary>
    /// Area shading (Flaechenfaerbung) analysis.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IAreaShadingAnalysis))]
    [ComSourceInterfaces(typeof(COM.LTComponentEvents))]
    public class AreaShadingAnalysis : Analysis, COM.IAreaShadingAnalysis
    {
        internal AreaShadingAnalysis()
        { }
    }

    /// <summary>
    /// Symbol analysis (map based or record based Symbolanalyse).
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.ISymbolAnalysis))]
    [ComSourceInterfaces(typeof(COM.LTComponentEvents))]
    public class SymbolAnalysis : Analysis, COM.ISymbolAnalysis
    {
        internal SymbolAnalysis()
        { }
    }

    /// <summary>
    /// Chart (Diagrammanalyse) analysis: each chart part draws one data column.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IChartAnalysis))]
    [ComSourceInterfaces(typeof(COM.LTComponentEvents))]
    public class ChartAnalysis : Analysis, COM.IChartAnalysis
    {
        internal ChartAnalysis()
        { }

        /// <summary>
        /// The chart the analysis draws; only charts made of parts (pies, bars, symbol matrices).
        /// </summary>
        internal BriveVik.Charts.BaseOneDimChart Chart
        {
            get { return ((BriveVik.Maps.Analysis.Common.IDiagramAnalysis)EMAnalysis).Chart as BriveVik.Charts.BaseOneDimChart; }
        }

        public ChartPartCollection ChartParts
        {
            get { return new ChartPartCollection(this); }
        }
    }

    /// <summary>
    /// The classifications (Klassifizierungen) of an analysis.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public sealed class AnalysisClassificationCollection : BaseObject
    {
        private readonly Analysis _Analysis;

        internal AnalysisClassificationCollection(Analysis analysis)
        {
            _Analysis = analysis;
        }

        private BriveVik.Maps.Analysis.Common.IKlassifizierteAnalyseImplementation Implementation
        {
            get
            {
                var provider = _Analysis.EMAnalysis as IKlassifizierteAnalyseImplementationProvider;
                return provider == null ? null : provider.AnalysisImplementation;
            }
        }

        public int Count
        {
            get
            {
                var implementation = Implementation;
                return implementation == null ? 0 : implementation.Count;
            }
        }
    }
}
