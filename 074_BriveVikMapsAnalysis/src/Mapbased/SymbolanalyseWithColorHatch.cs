/*
 * A symbol analysis whose second aggregation slot is fixed to SeparatedList. The constructor sets
 * that slot; ReadXml sets it again after loading if the file held a different mode and records an
 * auto-correction. For a SeparatedList slot, dynamic classification reads the raw base table
 * column rather than aggregated data. This class also uses its own implementation and editor.
 */
using System.Collections;

using BriveVik.Maps.Providers;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Matching.Tags;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Common;

using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.Mapbased
{
	public class SymbolanalyseWithColorHatch : Symbolanalyse
	{
		public SymbolanalyseWithColorHatch()
		{
			AgrregationModes[1] = AggregationMode.SeparatedList;
		}

		/// <summary>
		/// Slot 0 must name a column; slots 1 and above may be null.
		/// </summary>
		protected override bool InternalAllowNullDataColumnNames(int n)
		{
			return n >= 1;
		}

		protected override SymbolanalyseImplementation CreateImplementation()
		{
			return new SymbolanalyseWithColorHatchImplementation();
		}

		protected override System.Collections.IEnumerable GetCurrentDataForDynamicKlassifizierung(int finalColumnIndex)
		{
			if (AgrregationModes[finalColumnIndex] == AggregationMode.SeparatedList)
			{
				// finalColumnIndex counts from 1, so its column name is one position lower: slot 1
				// reads DataColumnNames[0].
				return this.BaseTable.Columns[DataColumnNames[finalColumnIndex - 1]];
			}
			return base.GetCurrentDataForDynamicKlassifizierung(finalColumnIndex);
		}
		/// <summary>
		/// Erstellt einen Designeditor für diese Analyse.
		/// </summary>
		/// <returns></returns>
		protected override AnalysisEditor InternalGetEditor()
		{
			return new BriveVik.Maps.Analysis.Mapbased.Editors.SymbolanalyseWithColorHatchEditor(this);
		}

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			base.ReadXml(reader);
			if (AgrregationModes[1] != AggregationMode.SeparatedList)
			{
				AgrregationModes[1] = AggregationMode.SeparatedList;
				// The correction is recorded against the reader, so the forced change is reported
				// instead of happening silently.
				AddReadStatusInfoAutoCorrection(reader);
			}
		}
	}
}
