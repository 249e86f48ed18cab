/*
 * Contract for a callback that configures a single DataColumn.
 */
namespace BriveVik.Maps.Providers.SHP.Layer.Data
{
	public interface IFeatureColumnInitializer
	{
		void InitializeColumn(System.Data.DataColumn column);
	}
}
