using BriveVik.WindowlessComponents.Special.Predefined.Legends;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors
{
	public interface ILegendDescriptionPreparation
	{
		/// <summary>
		/// Before <see cref="WindowlessControls.WindowlessLegend.GetLegendDescription"/> is called on the object, it will broadcast this call so all interested parties can update their description, if any.
		/// </summary>
		void BeforeGetLegendDescription();

		/// <summary>
		/// If the description doesn't allow changes any longer (i.e. it's in use now, then it might request a new one, with this event broadcast we give the classes we have a chance to prepare their descriptions before they are transferred to this "new client").
		/// </summary>
		void BeforeDeliverLegendDescription(ILegendDescription d);

	}
}
