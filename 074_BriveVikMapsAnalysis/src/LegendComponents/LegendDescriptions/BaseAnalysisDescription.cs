/*
 * Abstract root of the analysis legend descriptions, holding the edited feature, the sizing
 * context and a property bag used for keyed settings; subclasses supply the DescriptionType.
 */
using BriveVik.Common.Collections;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    public abstract class BaseAnalysisDescription : ILegendDescription {
        public BaseAnalysisDescription () {
            // Created once here and never replaceable, so keys written by any caller stay with
            // this instance.
            this.ExtendedProperties = new PropertyBag();
        }

        public Classify.EditedFeature EditedFeature { get; set; }

        public SizingContext SizingContext { get; set; }

        MetricUnitEx SizeUnit { get; }

        #region ILegendDescription Members

        public PropertyBag ExtendedProperties {
            get;
        }

        public abstract DescriptionType DescriptionType { get; }

        #endregion  ILegendDescription Members
    }
}
