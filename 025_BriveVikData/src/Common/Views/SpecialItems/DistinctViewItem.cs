using System.Collections.Generic;
using System.Linq;
using BriveVik.Data.Common.Specialized;

namespace BriveVik.Data.Common.Views.SpecialItems
{
	/// <summary>
	/// Yields each combination of the distinct columns once: the inner rows are grouped by these
	/// columns, so the result holds only them, one row per distinct combination.
	/// </summary>
	public class DistinctViewItem : AggregateViewItem
	{
		public DistinctViewItem()
		{
		}

		public DistinctViewItem(IViewItem innerItem)
			: base(innerItem)
		{
		}

		/// <summary>
		/// The columns whose value combinations are made distinct; each becomes a group-by column of
		/// the result under its own name.
		/// </summary>
		public List<string> DistinctColumns
		{
			get { return GroupByModes.Select(_rcd => _rcd.BaseColumnName).ToList(); }
			set
			{
				GroupByModes.Clear();
				if (value != null)
				{
					foreach (string name in value)
					{
						GroupByModes.Add(new ResultColumnDefinition(name, GroupByMode.Group));
					}
				}
				Reset();
			}
		}
	}
}
