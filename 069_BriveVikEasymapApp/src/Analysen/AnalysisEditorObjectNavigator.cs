/*
 * Chooses which document objects an analysis editor offers as data tables. GetTables starts from
 * the base controller's list. When the navigator is a document and Self is set, it starts instead
 * from the document's data sources with Self removed. It then keeps only entries that pass
 * IsValidTable: valid data-source components, with geographic layers limited by allowed and
 * forbidden logical layer types, and with analyses and analysis layers removed. EnableExtensions
 * widens the allowed types on one instance, and the diagram variant also requires a visible
 * numeric column.
 */
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Easymap.App.Analysen
{
    public class AnalysisEditorObjectNavigator : DefaultAnalysisEditingController
    {
        /// <summary>
        /// Held per instance, so EnableExtensions changes only the navigator it is given.
        /// </summary>
        private Type[] m_allowedGeographicLayerTypes;
        /// <summary>
        /// Checked after the allowed list, so a match here rejects a layer even when it also
        /// matches an allowed type.
        /// </summary>
        private Type[] m_forbiddenGeographicLayerTypes = new Type[] { typeof(AnalysisGeographicLayer), typeof(ILogicalDeadBorderLayer) };

        public AnalysisEditorObjectNavigator(IObjectNavigator on)
            : this(on, new Type[] { typeof(ILogicalAreaLayer) })
        {

        }

        public AnalysisEditorObjectNavigator(IObjectNavigator on, Type[] allowedGeographicLayerTypes)
            : base(on)
        {
            m_allowedGeographicLayerTypes = allowedGeographicLayerTypes;
        }

        /// <summary>
        /// Component being edited; when it is set and the navigator is an EMDocument, it is left
        /// out of GetTables.
        /// </summary>
        public ILTComponent Self
        {
            get;
            set;
        }

        public override IEnumerable<object> GetTables()
        {
            var e = base.GetTables();
            // Only a document navigator supports excluding Self; otherwise the base list is
            // filtered unchanged.
            var d = BaseNavigator as EMDocument;
            if (d != null && Self != null)
            {
                e = d.DataSources.ExcludeSelf(d, Self);
            }
            foreach (var objFound in e)
            {
                if (IsValidTable(objFound)) yield return objFound;
            }
        }

        private bool IsValidTable(object objFound)
        {
            ILTComponent ltFound = (objFound as ILTComponent);
            if (ltFound == null)
            {
                return false;
            }
            if (!DocumentHelper.IsValidDataSource(ltFound))
            {
                return false;
            }
            // Example with the default allowed list: a layer whose logical layer matches
            // ILogicalAreaLayer passes. One matching ILogicalBorderLayer fails until
            // EnableExtensions adds that type. An AnalysisGeographicLayer fails even if it also
            // matches an allowed type.
            if (objFound is EMGeographicLayer)
            {
                EMGeographicLayer l = (EMGeographicLayer)objFound;
                bool allowed = false;
                for (int n = 0; n < m_allowedGeographicLayerTypes.Length; n++)
                {
                    if (LTComponentHelper.MatchType(l.LogicalLayer.GetType(), m_allowedGeographicLayerTypes[n]))
                    {
                        allowed = true;
                    }
                }
                for (int n = 0; n < m_forbiddenGeographicLayerTypes.Length; n++)
                {
                    if (LTComponentHelper.MatchType(l.LogicalLayer.GetType(), m_forbiddenGeographicLayerTypes[n]))
                    {
                        allowed = false;
                    }
                }
                if (!allowed)
                {
                    return false;
                }
            }
            if (objFound is BriveVik.Maps.Analysis.Analysis)
            {
                return false;
            }
            if (objFound is IAnalysisLayer)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing for controllers of other types; Union drops duplicates, so a repeated call
        /// leaves the list as it is.
        /// </summary>
        public static void EnableExtensions(IAnalysisEditingController aec)
        {
            var aecAnalysisEditorObjectNavigator = aec as AnalysisEditorObjectNavigator;
            if (aecAnalysisEditorObjectNavigator == null)
            {
                return;
            }
            aecAnalysisEditorObjectNavigator.m_allowedGeographicLayerTypes =
                aecAnalysisEditorObjectNavigator.m_allowedGeographicLayerTypes.Union(new Type[] { typeof(ILogicalDecorationLayer), typeof(ILogicalBorderLayer) }).
                Distinct().ToArray();
        }
    }

    public class DiagramAnalysisEditorObjectNavigator : AnalysisEditorObjectNavigator
    {
        public DiagramAnalysisEditorObjectNavigator(IObjectNavigator on)
            : base(on)
        {

        }

        public override IEnumerable<object> GetTables()
        {
            foreach (object rtp in base.GetTables())
            {
                if (IsValidDiagramTable(rtp)) yield return rtp;
            }
        }

        /// <summary>
        /// A table qualifies when at least one visible column has a data type that
        /// IsArithmeticalType accepts with that column's converter; a table without such columns is
        /// dropped.
        /// </summary>
        private bool IsValidDiagramTable(object rtp)
        {
            var ds = rtp.ToDataSource();
            bool found = false;
            foreach (Column c in ds.Columns)
            {
                if (!c.Hidden && c.DataType.IsArithmeticalType(c.TypeConverter))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
    }
}
