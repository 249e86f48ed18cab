/*
 * Exposes a System.ComponentModel StringConverter for layer selection.
 */
using System.ComponentModel;


namespace BriveVik.Maps.Providers
{
	public interface ILayerSelectionTypeConverterProvider
	{
		#region Interface ILayerSelectionTypeConverterProvider

		StringConverter LayerSelectionConverter { get; }

		#endregion
	}
}
