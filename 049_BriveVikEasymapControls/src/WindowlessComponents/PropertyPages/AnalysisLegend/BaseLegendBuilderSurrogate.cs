/*
 * Base surrogate for analysis legend builders. It requires a non-null legend component and lets
 * subclasses reject unsuitable settings through a virtual check. It captures the legend's current
 * description and that description's edited feature once, at construction. Subclasses then read
 * these protected fields instead of asking the legend again.
 */
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Maps;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using System;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    [ContentLegendUsage]
    public class BaseLegendBuilderSurrogate : BaseLegendSurrogate
    {
        protected AnalysisLegendComponent m_legende;

        protected ILegendDescription m_description;

        protected EditedFeature m_editedFeature;


        public BaseLegendBuilderSurrogate(AnalysisLegendComponent legende)
            : base(legende)
        {
            if (legende == null)
                throw new ArgumentNullException("legende");

            this.m_legende = legende;

            // m_legende must be assigned first because overrides of ThrowIfInvalidSettings run
            // here, before any subclass constructor body, and reach the legend only through this
            // field.
            this.ThrowIfInvalidSettings();

            var desc = (legende)?.GetCurrentLegendDescription(true, LegendDescriptionRequirements.None);

            this.m_description = desc;
            // Falls back to EditedFeature.Invalid when the legend yields no description.
            this.m_editedFeature = desc?.GetEditedFeature() ?? EditedFeature.Invalid;
        }

        // Überschreiben
        protected virtual void ThrowIfInvalidSettings()
        {
        }


    }
}
