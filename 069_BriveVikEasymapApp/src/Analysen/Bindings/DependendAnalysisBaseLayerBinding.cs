/*
 * Binds a map-based analysis to its geographic layer exactly as AnalysisBaseLayerBinding does,
 * with the same constructors and behaviour; the only difference is that BindTo is declared with
 * BindingType.forceDeletion too, so both bound properties carry that type.
 */
using BriveVik.Data.Common.Interfaces;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Common.Xml;
using BriveVik.Common;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Common.Strings;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Analysen.Bindings
{
    [BoundPropertyAttribute("BindFrom", BindingType.forceDeletion)]
    [BoundPropertyAttribute("BindTo", BindingType.forceDeletion)]
    public class DependendAnalysisBaseLayerBinding : AnalysisBaseLayerBinding
    {
        #region Constructors

        /// <summary>
        /// Leaves the document and names unset; Bind throws while Document is null.
        /// </summary>
        public DependendAnalysisBaseLayerBinding()
        { }

        public DependendAnalysisBaseLayerBinding(EMDocument doc, ILTComponent analysis, ILTComponent layer)
            : base(doc, analysis, layer)
        { }

        public DependendAnalysisBaseLayerBinding(EMDocument doc, string analysisName, string layerName)
            : base(doc, analysisName, layerName)
        { }

        #endregion
    }
}
