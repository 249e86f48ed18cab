using System.Collections.Generic;

namespace BriveVik.Maps.Providers
{
	/// <summary>
	/// Layer stored in a physical map, which yields one or more logical layers.
	/// </summary>
	public interface IPhysicalLayer
	{
		#region Interface IPhysicalLayer

		/// <summary>
		/// The arguments decide which logical layers are listed.
		/// </summary>
		IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args);

		/// <summary>
		/// Identifier, unlike the Name, which is for display.
		/// </summary>
		string ID { get; }
		string Name { get; }

		/// <summary>
		/// Gibt die physische Karte an, auf der der Layer angeordnet ist.
		/// </summary>
		IPhysicalMap PhysicalMap { get; }

		#endregion Interface IPhysicalLayer
	}
}
