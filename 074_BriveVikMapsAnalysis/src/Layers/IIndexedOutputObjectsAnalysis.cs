/*
 * Analysis that exposes a count of output objects, converts between index and object ID, and names
 * its ID column.
 */
namespace BriveVik.Maps.Analysis.Layers
{
	public interface IIndexedOutputObjectsAnalysis : IAnalysis
	{
		int ObjectCount
		{
			get;
		}

		object ObjectID(int n);
		int ObjectIndex(object id);
		bool HasPersistentObjectIDs
		{
			get;
		}
		string IDColumn
		{
			get;
		}
	}
	
}
