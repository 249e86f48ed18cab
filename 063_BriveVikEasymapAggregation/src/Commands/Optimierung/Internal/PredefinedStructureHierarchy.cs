/*
 * Holds the ordered list of predefined structures; the list starts empty and only this assembly
 * can replace it.
 */
using System.Collections.Generic;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal
{
	public class PredefinedStructureHierarchy
	{
		public PredefinedStructureHierarchy()
		{
			Strukturen = new List<PredefinedAggregationStructure>();
		}

		public List<PredefinedAggregationStructure> Strukturen
		{
			get; internal set;
		}
	}
}
