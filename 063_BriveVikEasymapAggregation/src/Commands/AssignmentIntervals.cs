using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Comparison;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Fasst die Zuordnung einer Struktur zu Intervallen zusammen: die Bausteine werden nach ihrem Schlüssel geordnet,
	/// und aufeinanderfolgende Bausteine mit denselben Distrikten bilden ein Intervall (z. B. 1-5 → A, 6 → B).
	/// </summary>
	internal static class AssignmentIntervals
	{
		/// <summary>Bausteine <see cref="BausteinVon"/> bis <see cref="BausteinBis"/> gehören zu <see cref="Aggregates"/>.</summary>
		public class AssignmentInterval
		{
			public object BausteinVon { get; internal set; }
			public object BausteinBis { get; internal set; }
			/// <summary>Distriktschlüssel (leer, wenn die Bausteine keinem Distrikt zugeordnet sind).</summary>
			public IEnumerable<object> Aggregates { get; internal set; }
		}

		/// <summary>Ein Distrikt und die Intervalle der ihm zugeordneten Bausteine.</summary>
		public class DistrictComposition
		{
			public object Aggregate { get; internal set; }
			public IEnumerable<AssignmentInterval> AssignmentIntervals { get; internal set; }
		}

		public static IEnumerable<AssignmentInterval> GetAssignmentIntervals(AggregationStructure ast)
		{
			if (ast == null || ast.Reference == null || ast.BaseLayer == null)
				yield break;

			var baseKeys = ast.BaseLayer.Elements.Cast<BriveVik.Maps.Providers.ILayerElement>().Select(el => el.Key)
			                  .Where(k => k != null && !(k is DBNull))
			                  .Distinct((IEqualityComparer<object>)LTGeneralKeyComparer.Instance)
			                  .OrderBy(k => k, LTGeneralKeyComparer.Instance)
			                  .ToList();

			AssignmentInterval current = null;
			List<object> currentAggs = null;
			foreach (object baseKey in baseKeys)
			{
				var aggs = ast.Reference.BelongsTo(baseKey).Cast<object>()
				              .Where(k => k != null && !(k is DBNull))
				              .OrderBy(k => k, LTGeneralKeyComparer.Instance)
				              .ToList();
				if (current != null && SameKeys(currentAggs, aggs))
				{
					current.BausteinBis = baseKey;
					continue;
				}
				if (current != null)
					yield return current;
				currentAggs = aggs;
				current = new AssignmentInterval { BausteinVon = baseKey, BausteinBis = baseKey, Aggregates = aggs };
			}
			if (current != null)
				yield return current;
		}

		private static bool SameKeys(List<object> a, List<object> b)
		{
			if (a.Count != b.Count)
				return false;
			for (int i = 0; i < a.Count; i++)
			{
				if (!LTGeneralKeyComparer.Instance.Equals(a[i], b[i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Je Distrikt der Struktur (auch ohne Bausteine) die Intervalle der ihm zugeordneten Bausteine; Bausteine ohne
		/// Distrikt stehen unter dem Schlüssel DBNull.
		/// </summary>
		public static IEnumerable<DistrictComposition> GetDistrictCompositions(AggregationStructure ast)
		{
			if (ast == null)
				yield break;
			var intervals = GetAssignmentIntervals(ast).ToList();
			var byDistrict = new Dictionary<object, List<AssignmentInterval>>(LTGeneralKeyComparer.Instance);
			var unassigned = new List<AssignmentInterval>();
			foreach (var zi in intervals)
			{
				bool any = false;
				foreach (object agg in zi.Aggregates)
				{
					any = true;
					List<AssignmentInterval> l;
					if (!byDistrict.TryGetValue(agg, out l))
						byDistrict[agg] = l = new List<AssignmentInterval>();
					l.Add(zi);
				}
				if (!any)
					unassigned.Add(zi);
			}

			foreach (object key in ast.CurrentDistrictKeys)
			{
				if (key == null || key is DBNull)
					continue;
				List<AssignmentInterval> l;
				byDistrict.TryGetValue(key, out l);
				yield return new DistrictComposition { Aggregate = key, AssignmentIntervals = (IEnumerable<AssignmentInterval>)l ?? new AssignmentInterval[0] };
			}
			yield return new DistrictComposition { Aggregate = DBNull.Value, AssignmentIntervals = unassigned };
		}
	}
}
