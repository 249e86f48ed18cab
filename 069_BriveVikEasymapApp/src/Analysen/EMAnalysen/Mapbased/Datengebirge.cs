/*
 * Provides the area-related heatmap, a Datengebirge analysis with its own caption and editor. The
 * analysis starts with a classless classification over 0 to 1 in EqualSpace mode, and its editor
 * makes sure a newly initialized analysis uses an EqualSpace classification computed from the
 * current data.
 */
using System;
using System.Data.Common;

using BriveVik.Classify;
using BriveVik.Common.Attributes;
using BriveVik.Common.Strings;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Common.PropertyGrid;


namespace BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased
{
    #region HeatmapGebietsbezogen

    internal class HeatmapGebietsbezogen : Maps.Analysis.Mapbased.Datengebirge
    {
        /// <summary>
        /// Registers the type with LtPropertySpecTypeDescriptionProvider once, before the first
        /// instance is created.
        /// </summary>
        static HeatmapGebietsbezogen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(HeatmapGebietsbezogen));
        }

        public HeatmapGebietsbezogen()
            : base()
        {
            Klassifizierung.GenKlassenlos(0d, 1d, KlassenlosModes.EqualSpace);
            this.Caption = TypeDescription;
        }

        /// <summary>
        /// Supplies the heatmap editor in place of the base Datengebirge editor.
        /// </summary>
        protected override AnalysisEditor InternalGetEditor()
        {
            return new HeatmapGebietsbezogenEditor(this);
        }

        public override string TypeDescription
        {
            get { return "Heatmap"; }
        }
    }
    #endregion
    #region HeatmapGebietsbezogenEditor

    public class HeatmapGebietsbezogenEditor : DatengebirgeEditor
    {
        public HeatmapGebietsbezogenEditor(Maps.Analysis.Mapbased.Datengebirge analyse)
            : base(analyse)
        {
        }

        /// <summary>
        /// Initializes the analysis with default values - provides hook for custom behaviours in combination with the 'reason' variable
        /// </summary>
        protected override void InitializeAnalysisWithDefaults(BriveVik.Maps.Analysis.PropertyPages.IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
        {
            base.InitializeAnalysisWithDefaults(oNav, reason);

            // The editor accepts any Datengebirge, so the type is checked here; a null or other
            // analysis throws.
            Maps.Analysis.Mapbased.Datengebirge ana = m_analysis as Maps.Analysis.Mapbased.Datengebirge;
            if (ana == null)
                throw new InvalidOperationException("63295329: Analyse ist null oder nicht vom Typ Datengebirge");

            // Only for new analyses, and only when the base defaults left a mode other than
            // EqualSpace: the classification is regenerated from the first classification data,
            // which is null when none is available.
            if (reason == InitializeAnalysisWithDefaultsReasons.InitializeNew &&
                ana.Klassifizierung.KlassenlosMode != KlassenlosModes.EqualSpace)
            {
                var src = GetCurrentDataForKlassifizierung(0)?.Data;
                ana.Klassifizierung.GenKlassenlos(src, KlassenlosModes.EqualSpace);
            }
        }
    }
    #endregion //HeatmapGebietsbezogenEditor
}
