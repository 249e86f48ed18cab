/*
 * Decides which base columns of the view are shown, and in what order, from the flags in a
 * BasisdatenViewFactoryProperties and the component it was created for. Column names are compared
 * with property names of AggregationStructureElement that are found by reflection.
 */
using BriveVik.Data.Common;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Easymap.App.Doc;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	public class ColumnVisibilities
	{
		private BasisdatenViewFactoryProperties Properties { get; set; }

		private EMDocument Document { get; set; }

		public ColumnVisibilities(BasisdatenViewFactoryProperties properties, EMDocument document)
		{
			Document = document;
			Properties = properties;
		}

		/// <summary>
		/// Returns the name only if AggregationStructureElement has such a public property;
		/// otherwise it returns null, which matches only columns without a name.
		/// </summary>
		public static string GetSafeStructurePropertyName(string s)
		{
			PropertyInfo property = typeof(AggregationStructureElement).GetProperty(s);
			if (!(property == null))
			{
				return property.Name;
			}
			return null;
		}

		/// <summary>
		/// Editable columns are hidden when the view was created for a base-layer holder. Key is
		/// always shown; Name and the three Prop columns follow InsertNameFarbe,
		/// LocationBaseAggregate follows InsertUntereZuordnungen, and any other column follows
		/// InsertDistriktZusatzdaten.
		/// </summary>
		public bool ViewBasisColumn(Column c)
		{
			BriveVik.Common.ComponentModel.ILTComponent createdForStructure = Properties.GetCreatedForStructure(Document);
			if (createdForStructure is BriveVik.Easymap.Aggregation.Components.BaseLayerHolderComponent && !c.ReadOnly)
			{
				return false;
			}
			if (c.Name == GetSafeStructurePropertyName("Key"))
			{
				return true;
			}
			if (c.Name == GetSafeStructurePropertyName("Name"))
			{
				return Properties.InsertNameFarbe;
			}
			if (c.Name == GetSafeStructurePropertyName("PropFill"))
			{
				return Properties.InsertNameFarbe;
			}
			if (c.Name == GetSafeStructurePropertyName("PropSperrung"))
			{
				return Properties.InsertNameFarbe;
			}
			if (c.Name == GetSafeStructurePropertyName("PropWeight"))
			{
				return Properties.InsertNameFarbe;
			}
			if (c.Name == GetSafeStructurePropertyName("LocationBaseAggregate"))
			{
				return Properties.InsertUntereZuordnungen;
			}
			return Properties.InsertDistriktZusatzdaten;
		}

		private static bool IsDieFarbspalte(Column c)
		{
			return c.Name == GetSafeStructurePropertyName("PropFill");
		}

		/// <summary>
		/// Lazily yields the first PropFill column, then every other column in input order; any
		/// further PropFill column is not yielded, and cols is enumerated twice.
		/// </summary>
		public IEnumerable<Column> GetSorted(IEnumerable<Column> cols)
		{
			Column column = cols.Where(IsDieFarbspalte).FirstOrDefault();
			if (column != null)
			{
				yield return column;
			}
			foreach (Column c in cols.Where((Column _c) => !IsDieFarbspalte(_c)))
			{
				yield return c;
			}
		}
	}
}
