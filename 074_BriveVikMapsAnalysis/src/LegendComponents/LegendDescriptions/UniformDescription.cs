/*
 * Holds one set of display properties, a free-text description and a separate DisplayDefaults set.
 * It reports a DescriptionType that all instances share through a static field.
 */
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions
{
	public class UniformDescription : BaseAnalysisDescription, IDefaultDisplaySettings
	{
		public UniformDescription()
		{
		}

		public DisplayProperties Display { get; set; }
        public string Description { get; set; }
        public override DescriptionType DescriptionType => DescriptionType_UniformDescriptionDescription;

        public static readonly DescriptionType
            DescriptionType_UniformDescriptionDescription = new DescriptionType("UniformDescription");

        public DisplayProperties DisplayDefaults { get; set; }

  
    }
}
