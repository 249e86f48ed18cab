/*
 * Map-based area colouring editor for building-block aggregate analyses that routes column
 * choices, property pages and classification pages through a companion object created in the
 * constructor. Each override lets the base class act first and then hands the result or page to
 * the companion, which extends or adjusts it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors
{
    class BausteinAggregatAnalyseEditor : MultiFlaechenfarbungEditor
    {
        /// <summary>
        /// Set in the constructor and nulled by Dispose; the other overrides dereference it, so
        /// they must not run after Dispose.
        /// </summary>
        BausteinAggregatAnalyseEditorImplantat m_editorImplantat;

        public BausteinAggregatAnalyseEditor(BausteinAggregatAnalyseFlaechig mf)
            : base(mf)
        {
            m_editorImplantat = new BausteinAggregatAnalyseEditorImplantat(this);
        }

        public override void Dispose()
        {
            if (m_editorImplantat != null)
            {
                m_editorImplantat.Dispose();
                m_editorImplantat = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// The base column list for index i is computed first and handed over, so the companion
        /// decides the final set from it.
        /// </summary>
        protected override IEnumerable<Column> GetAvailableColumns(int i)
        {
            return m_editorImplantat.GetAvailableColumns(base.GetAvailableColumns(i),i);
        }

        protected override string GetPreselectedColumnName(int i)
        {
            return m_editorImplantat.GetPreselectedColumnName(i);
        }

        protected override Type GetBaseType(string colName)
        {
            // The base lookup wins; the companion's special column type is asked only when the
            // base knows no type for colName.
            Type result = base.GetBaseType(colName);
            if (result == null)
                result = m_editorImplantat.GetSpecialColumnType(colName);
            return result;
        }

        public override System.Collections.Generic.List<System.Windows.Forms.UserControl> GetPropertyPages(IAnalysisEditingController oNav)
        {
            var pagen = base.GetPropertyPages(oNav);
            m_editorImplantat.AddPropertyPages(oNav, pagen);
            // Validation runs after the companion has added its pages, so it covers the complete
            // list.
            ThrowIfInvalid();
            return pagen;
        }

        protected override void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
        {
            base.SpecialInitPageKlassifizierung(pkl);
            m_editorImplantat.InitPageKlassifizierung(pkl);
        }

        protected override void OnPageKlassifizierungCreated(PageKlassifizierung pkl, EditedFeature ef)
        {
            base.OnPageKlassifizierungCreated(pkl, ef);
            m_editorImplantat.InitPageKlassifizierung(pkl);
        }

        protected override void OnDataColumnChanged(PageKlassifizierung pkl)
        {
            base.OnDataColumnChanged(pkl);
            // The delayed final-table notification is passed as a callback, so the companion
            // decides whether to raise it.
            m_editorImplantat.OnDataColumnChanged(pkl, RaiseOnFinalTableChangedDelayed);
        }

        protected override TypeConverter InternalGetConverterForKlassifizierung(int i)
        {
            return base.InternalGetConverterForKlassifizierung(i);
        }
    }
}
