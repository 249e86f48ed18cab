/*
 * Adds nothing to EMReferencePathColumn; its parameterless constructor only calls the base
 * constructor.
 */
using BriveVik.Maps.Analysis;

using BriveVik.Easymap.App.CalculatedData;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	public class AggReferencePathColumn : EMReferencePathColumn
	{
		public AggReferencePathColumn()
			: base()
		{
		}
	}
}
