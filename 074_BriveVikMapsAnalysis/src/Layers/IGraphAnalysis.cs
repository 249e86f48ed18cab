/*
 * Line-based analysis contract: a count of lines, each addressed by an integer ID with start and
 * end coordinates, up to three data values and a label, where each getter's bool result reports
 * success. It also converts between indices and object keys.
 */
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Layers
{
	public interface IGraphAnalysis
	{
		int LinesCount
		{
			get;
		}

		bool GetLine(int nID, out IGeoCoordinate cStart, out IGeoCoordinate cEnde);
		bool GetData(int nID, out object data1, out object data2, out object data3);
		object ObjectID(int n);
		int ObjectIndex(object key);
		bool HasPersistentObjectIDs
		{
			get;
		}
		GraphanalyseImplementation GraphanalyseImplementation
		{
			get;
		}

		string GetLabel(int nID);
	}
}
