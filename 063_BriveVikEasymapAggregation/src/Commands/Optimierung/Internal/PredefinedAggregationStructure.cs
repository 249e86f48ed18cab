/*
 * Pairs one AggregationStructure with the predefined districts that belong to it, and provides
 * filtered and key-based access to that list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal
{
	[DebuggerDisplay("Struktur={Struktur}, Type={GetType()}")]
	public class PredefinedAggregationStructure
	{
		private AggregationStructure m_struktur;
		public PredefinedAggregationStructure()
		{
			PredefinedDistricts = new List<PredefinedDistrict>();
		}

		public AggregationStructure Struktur
		{
			get => m_struktur;
			set => m_struktur = value;
		} 

		public List<PredefinedDistrict> PredefinedDistricts
		{
			get; internal set;
		}

		/// <summary>
		/// Evaluated lazily, so each enumeration filters the list again and reflects later
		/// additions and state changes.
		/// </summary>
		public IEnumerable<PredefinedDistrict> UndeletedPredefinedDistricts
		{
			get
			{
				return PredefinedDistricts.Where(_pd => _pd.DistrictStates != DistrictStates.Deleted);
			}
		}

		public PredefinedDistrict Find(object key) 
		{
			// Uses value equality, so boxed numbers or equal strings from different
			// instances match; returns null if nothing is found.
			return PredefinedDistricts.Where(_pd => object.Equals(_pd.Key, key)).FirstOrDefault();
		}
	}
}
