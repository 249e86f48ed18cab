using System;

using BriveVik.Data.Common.Columns.Substring;
using BriveVik.Easymap.Aggregation.Components;

using Exception = System.Exception;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	/// <summary>
	/// Teilstring-Spalte, deren Länge aus der hierarchischen Schlüssellänge einer Aggregationsstruktur übernommen wird
	/// </summary>
	public class ReadOnlySubstringSubstringColumn : SubstringColumnBase
	{
		private EMAggregationStructureComponent m_ast;
		
		/// <summary>
		/// Aggregationsstruktur, dessen Werte betrachtet werden sollen
		/// </summary>
		public EMAggregationStructureComponent AggregationStructure
		{
			get
			{
				return m_ast;
			}
			set
			{
				m_ast = value;
				if(m_ast != null)
				{
					// Length follows the structure's hierarchical key length only when the
					// structure is set; setting null leaves the previous length.
					Length = m_ast.InformationalHierarchicalKeyLen;
				}
			}
		}

		public ReadOnlySubstringSubstringColumn() : base()
		{
		}
	}
}
