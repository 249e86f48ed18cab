/*
 * Ties one logical layer to a creation step, which receives the owning map creator and the
 * creation arguments.
 */
namespace BriveVik.Maps.Providers.Creation
{
	public interface IPhysicalLayerCreator
	{
		#region Interface IPhysicalLayerCreator

		ILogicalLayer LogicalLayer { get; set; }
		void Create(IPhysicalMapCreator pmc, PhysicalMapCreationArgs e);

        #endregion Interface IPhysicalLayerCreator
    }
}
