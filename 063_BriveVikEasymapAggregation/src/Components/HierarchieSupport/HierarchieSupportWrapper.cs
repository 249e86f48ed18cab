/*
 * Supplies the hierarchy of one structure by passing all structures of the document's manager to
 * AggregationStructureHierarchieSupport.GetRoots, with this structure as the target.
 */
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Components.HierarchieSupport
{
	/// <summary>
	/// Stellt die Hierarchie einer <see cref="EMAggregationStructureComponent"/> bereit.
	/// </summary>
	class HierarchieSupportWrapper:IHierarchySupport
	{
		public EMDocument Document { get; set; }

		public EMAggregationStructureComponent Struktur { get; set; }

		public HierarchieSupportWrapper(EMDocument document, EMAggregationStructureComponent struktur)
		{
			Document=document;
			Struktur=struktur;
		}

		public HierarchicalRootNodeCollection GetRoots()
		{
			// A missing document or structure gives an empty collection, and both can be set after
			// construction.
			if (Document == null || Struktur == null) { return new HierarchicalRootNodeCollection(); }

			var tmp = AggregationStructureHierarchieSupport.GetRoots(Document.AggregationStructureManager.Strukturen.Cast<AggregationStructure>(), Struktur);
			return tmp;
		}
	}
}
