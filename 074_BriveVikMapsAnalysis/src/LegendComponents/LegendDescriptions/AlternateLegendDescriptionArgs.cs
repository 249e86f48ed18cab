/*
 * Carries the DescriptionType wanted for an alternate legend description, alongside the base
 * requirements and cache flag; only the constructor sets it.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {
    public class AlternateLegendDescriptionArgs : LegendDescriptionArgs {

        public AlternateLegendDescriptionArgs (LegendDescriptionRequirements requirements, DescriptionType descriptionType, bool allowUseCache = true)
            : base(requirements, allowUseCache) {
            this.DescriptionType = descriptionType;
        }

        public DescriptionType DescriptionType {
            get;
            private set;
        }
    }
}
