/*
 * Builds a tree of nodes for selecting elements step by step down an aggregation structure
 * hierarchy. GetRoots takes the dependent layers of the requested structure except Standorte,
 * keeps those with no further non-Standort dependents, and creates for each an "all areas" root
 * whose children are its elements that have district data. internalFill then descends recursively
 * through BaseLayer links and adds the contained segments below each key. The descent stops at the
 * requested structure, at a structure that is not an aggregation structure, or at a missing base
 * layer. GetRootsForLayer first resolves a geographic layer to its structure.
 */
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Comparison;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Components.HierarchieSupport
{
	/// <summary>
	///:= UC: Unterstützung für hierarchische Auswahl in AST-Hierarchie
	/// </summary>
	/// <remarks>
	///	D.h. wenn Datasources zugewiesen sind.
	///</remarks>
	class AggregationStructureHierarchieSupport
	{
		
		/// <summary>
		/// Top-level elements are sorted by the string form of their key, so keys 10 and 9 appear
		/// in the order "10", "9".
		/// </summary>
		private static object _SelectElemKey(ILayerElement lel)
		{
			return lel.Key.ToString();
		}
		
		/// <summary>
		/// The identity selector lets OrderBy compare the keys themselves with
		/// LTGeneralKeyComparer.
		/// </summary>
		private static object _Ident(object obj) { return obj; }


		/// <summary>
		/// Füllt rekursiv die Kindknoten eines Knotens mit den Elementen der darunterliegenden Strukturen.
		/// </summary>
		public static void internalFill(HierarchicalNode htn, object keyParent,
			IGeographicStructure gsCurrent, IGeographicStructure gsRequested)
		{
			// Keine Struktur oder angeforderte Struktur erreicht --> mache gar nichts
			if (gsCurrent == null || gsCurrent == gsRequested ) { return; }

			// Only aggregation structures have a base layer and a DualReference, so any other
			// structure ends the descent.
			var childStructure = gsCurrent as AggregationStructure;
			if (childStructure == null) { return; }


			// Bestimmen der darunterliegenden Struktur
			IGeographicStructure gsParent = childStructure.BaseLayer;
			if (gsParent == null) { return; }

			// ContainedSegments gives the keys of base-layer elements that lie inside the parent
			// element.
			foreach (var key in childStructure.DualReference.ContainedSegments(keyParent).Cast<object>().OrderBy(_Ident, LTGeneralKeyComparer.Instance))
			{
				// Keys without a matching element in the base layer are left out of the tree.
				var lel = gsParent.Elements[key];
				if (lel == null) { continue; }


				var nameProp = lel as INameProperty;
				// Elements without a name property are labelled with their key text.
				var sName = nameProp != null ? nameProp.Name : $"{lel.Key}";
				var sLabel = $"{gsParent.GetEntityName(EntityNameArgs.Default)} \"{sName}\"";
				var htnChild = new HierarchicalNode(lel.Key, sLabel);

				// The recursion returns at once when gsParent is the requested structure, so
				// elements of that structure become leaves.
				internalFill(htnChild, key, gsParent, gsRequested);


				htn.Childs.Add(htnChild);
			}
		}


		private static bool IsTopStruktur(IEnumerable<AggregationStructure> allStructures, AggregationStructure ast)
		{
			// A structure counts as top when it has no dependent layers other than Standorte.
			var tmpx = StructuralTree.KeineStandorte(StructuralTree.GetDependentLayersRecursive(ast, allStructures));
			var noStandorte = tmpx.FirstOrDefault();
			return noStandorte == null;
		}
		/// <summary>
		/// Liefert die Wurzelknoten der Hierarchie für die angegebene Struktur.
		/// </summary>
		public static HierarchicalRootNodeCollection GetRoots(IEnumerable<AggregationStructure> allStructures, IGeographicStructure ast)
		{
			// A null target yields an empty collection instead of an exception.
			if (ast == null) { return new HierarchicalRootNodeCollection(); }
			
			var tmpStructures = StructuralTree
				.KeineStandorte(StructuralTree.GetDependentLayersRecursive(ast, allStructures))
				.Where(_ast => IsTopStruktur(allStructures, _ast));
			var rootAst = new HierarchicalRootNodeCollection();

			foreach (AggregationStructure structure in tmpStructures)
			{
				// The grouping root has a null key, so it stands for "all areas" and not for a
				// single element.
				var rootNode = new HierarchicalNode(null, HierarchieSupport_Resources.AlleGebiete);


				foreach (ILayerElement lel in structure.Elements.Cast<ILayerElement>().OrderBy(_SelectElemKey))
				{
					var dd = structure.DistrictPropertyStore.GetDistrictData(lel.Key);
					// Elements without district data are skipped, so they and their sub-elements
					// do not appear.
					if (dd == null) { continue; }


					var sLabel = $"{structure.GetEntityName(EntityNameArgs.Default)} \"{dd.Name}\"";
					var subRootNode = new HierarchicalNode(dd.Key, sLabel);
					// The descent starts at the top structure and runs down toward the requested
					// structure ast.
					internalFill(subRootNode, dd.Key, structure, ast);
					rootNode.Childs.Add(subRootNode);
				}
				rootAst.Add(rootNode);
			}

			return rootAst;
		}
		
		/// <summary>
		/// Liefert die Wurzelknoten der Hierarchie für die Struktur, die zur Ebene gehört.
		/// </summary>
		public static HierarchicalRootNodeCollection GetRootsForLayer(IEnumerable<IGeographicStructure> allStructures, GeographicLayer gl)
		{
			// Find may return null; GetRoots then returns an empty collection.
			var ast = BaseLayerHolderComponent.Find(allStructures, gl.LogicalLayer);

			var hrnc = GetRoots(allStructures.Where(_gs => _gs is AggregationStructure).Cast<AggregationStructure>(), ast);

			return hrnc;
		}
	}
}
