/*
 * Saves an aggregation structure hierarchy as predefined districts and later applies such a
 * snapshot to a document. Capture walks from the top layer down through BaseLayer, recording each
 * district's key, colour, lock state and base-area keys. Realize processes the levels base first,
 * inside one complex action. It removes and adds districts and then reassigns areas. Keys of
 * districts created at the level below are translated into their new keys.
 * DeleteOnlyInDistriktoptionen can stand in for deletion: it records removals and later restricts
 * the optimisation options to the districts that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Drawing;
using System.ComponentModel.Design;
using BriveVik.Common.Graphics;
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Interfaces;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal
{
	public class PredefinedStructureHierarchyHelper
	{
		public static PredefinedStructureHierarchy CreateFromCurrent(AggregationStructure astTop)
		{
			PredefinedStructureHierarchy result = new PredefinedStructureHierarchy();

			AggregationStructure ast = astTop;
			while (ast != null) {

				var fixst = new PredefinedAggregationStructure();
				fixst.Struktur = ast;
				// Inserting at index 0 leaves the lowest layer first, which is the order Realize
				// relies on.
				result.Strukturen.Insert(0, fixst);

				foreach (ILayerElement le in ast.Elements) {
					var fd = new PredefinedDistrict();
					fd.Key = le.Key;
					fd.Description = le.ToString();

					AggregationStructureElement ase = le as AggregationStructureElement;
					if (ase != null) {
						fd.Color = CommonBrush.GetRepresentativeColor(ase.PropFill);
						// A district is enabled only when neither growing nor shrinking is
						// prevented.
						fd.Enabled = !ase.PropSperrung.PreventGrowing && !ase.PropSperrung.PreventShrinking;
					}
					fd.KeysIn.AddRange(AggregationStructure.GetBaseAreaKeysIn(ast, fd.Key, AggregationStructure.CheckAreaInFlags.Separated | AggregationStructure.CheckAreaInFlags.ExactlyMatching));
					fixst.PredefinedDistricts.Add(fd);
				}

				// The walk stops at the first base layer that is not an AggregationStructure.
				ast = ast.BaseLayer as AggregationStructure;
			}
			return result;
		}

		public static void Realize(PredefinedStructureHierarchy psh, EMDocument doc)
		{
			Realize(psh, doc, (ast, key) => ast.DistrictPropertyStore.RemoveDistrict(key));
		}

		public static void Realize(PredefinedStructureHierarchy psh, EMDocument doc, Func<AggregationStructure, object, bool> deleteDistrictFunc)
		{
			if (deleteDistrictFunc == null) {
				throw new ArgumentNullException();
			}
			// Maps predefined keys of districts created at the previous, lower level to the keys
			// they were actually given. It is null for the first level.
			Dictionary<object, object> uebersetzungen = null;
			using (new ComplexActionAutoWrapper(doc, "Umsetzung einer vordefinierten Gebietsstruktur")) {
				foreach (PredefinedAggregationStructure psa in psh.Strukturen) {
					var uebersetzungenNeu = new Dictionary<object, object>();
					var ast = psa.Struktur;
					if (ast == null) {
						throw new ArgumentException();
					}
					var curDistKeys = new HashSet<object>(ast.DistrictPropertyStore.StoredKeys.Cast<object>(), LTGeneralKeyComparer.Instance);
					// Only undeleted predefined districts are kept. Existing keys outside that set
					// go to deleteDistrictFunc, and all comparisons use LTGeneralKeyComparer.
					var psdKeys = new HashSet<object>(psa.UndeletedPredefinedDistricts.Select(PredefinedDistrict.SelectKey), LTGeneralKeyComparer.Instance);
					var toRemove = curDistKeys.Except(psdKeys, LTGeneralKeyComparer.Instance);
					var toAdd = psdKeys.Except(curDistKeys, LTGeneralKeyComparer.Instance);

					// do remove
					foreach (var remove in toRemove)
					{
						deleteDistrictFunc.Invoke(ast, remove);
					}

					// do add
					foreach (var add in toAdd)
					{
						var newDistrict = new AutoDistrictProperties();
						// New districts get NextFreeKey rather than their predefined key, so the
						// translation is recorded for this level's assignment and for the level
						// above.
						newDistrict.Key = ast.NextFreeKey;
						newDistrict.Name = AggregationStructure.GetDefaultAggregateName(ast, newDistrict.Key);
						ast.DistrictPropertyStore.AddDistrictData(newDistrict);
						uebersetzungenNeu[add] = newDistrict.Key;
					}

					var zuoredunungen = new Dictionary<object, object>();

					foreach (var ps in psa.PredefinedDistricts) {
						object districtKey;
						if ((uebersetzungenNeu == null) || (!uebersetzungenNeu.TryGetValue(ps.Key, out districtKey))) {
							districtKey = ps.Key;
						}
						foreach (object item in ps.KeysIn) {
							object assigned;
							// Base areas here are districts of the level below, so they are
							// translated through its map. If predefined key 7 was created there as
							// 12, a KeysIn entry of 7 assigns base area 12.
							if ((uebersetzungen == null) || !uebersetzungen.TryGetValue(item, out assigned)) {
								assigned = item;
							}
							// When two districts list the same base key, the later one wins.
							zuoredunungen[assigned] = districtKey;
						}
					}

					OrdneZu(ast, zuoredunungen, doc);
					uebersetzungen = uebersetzungenNeu;
				}
			}
		}

		static void OrdneZu(AggregationStructure ast, Dictionary<object, object> zuordnungen, EMDocument doc)
        {
			// The predicate restricts assignment to base keys present in the map, each given
			// exactly one district.
			AssignmentHelper.AssignByFunction(ast, baseKey => zuordnungen.ContainsKey(baseKey), baseKey2 => new[] { zuordnungen[baseKey2] }, new DocumentBoundProgressReporter(doc), false, doc);
        }
    }

	/// <summary>
	/// Its RemoveDistrict fits Realize's deleteDistrictFunc. It records the key per structure and
	/// returns true, leaving the property store unchanged.
	/// </summary>
	class DeleteOnlyInDistriktoptionen
	{
		Dictionary<AggregationStructure, List<object>> m_deletedDistricts = new Dictionary<AggregationStructure, List<object>>();

		public bool RemoveDistrict(AggregationStructure ast, object key)
		{
			List<object> dlist = null;
			if (!m_deletedDistricts.TryGetValue(ast, out dlist)) {
				m_deletedDistricts[ast] = dlist = new List<object>();
			}
			dlist.Add(key);
			return true;
		}

		IEnumerable<object> GetCurrentKeys(AggregationStructure ast)
		{
			// Null and DBNull keys are left out.
			return ast.DistrictPropertyStore.StoredKeys.Cast<object>().Where(k => !k.IsNullOrDBNull());
		}

		/// <summary>
		/// Levels with no recorded deletions get VerwendeteDistrikte set to null. Other levels get
		/// their current keys minus the deleted ones, and the remaining count goes into
		/// AnzahlGebiete.
		/// </summary>
		public void PatchOptimierungsoptionen(EMOptimierungsoptionen ops)
		{
			foreach (var eos in ops.EbenenOptionen) {
				List<object> delDists = null;
				var ast = eos.Key as AggregationStructure;
				if ((ast == null) || !m_deletedDistricts.TryGetValue(ast, out delDists)) {
					eos.Value.VerwendeteDistrikte = null;
				} else {
					eos.Value.VerwendeteDistrikte = GetCurrentKeys(ast).Except(delDists, LTGeneralKeyComparer.Instance).ToArray();
					eos.Value.AnzahlGebiete = (uint)eos.Value.VerwendeteDistrikte.Count();
				}
			}
		}
	}
}
