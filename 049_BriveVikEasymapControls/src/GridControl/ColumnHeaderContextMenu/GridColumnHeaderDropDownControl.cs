/*
 * Shows one column's distinct values as a checkable tree, so the user can build a list filter from
 * them. FillValues rebuilds the tree from the owning strip's DistinctWerte and a copy of the
 * column's current filter. BuildFilter turns the check states back into a ColumnFilterList, which
 * the OK button assigns to the column before calling the strip's Apply. The _InAfterCheck flag
 * keeps AfterCheck from reacting to check changes the code makes itself. Every member reads
 * ColumnHeaderContextMenuStrip, so the strip must be assigned through the second constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.GridControl.Filter;
using BriveVik.Data.Common;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.Comparison;

namespace BriveVik.Easymap.Controls.GridControl.ColumnHeaderContextMenu
{
    /// <summary>
	/// <see cref="UserControl"/>, das die Werte einer Spalte zur Auswahl eines Spaltenfilters anzeigt.
	/// </summary>
	public partial class GridColumnHeaderDropDownControl : UserControl
	{
		/// <summary>
		/// Set during bulk filling and during the "all" toggle, because setting Checked raises
		/// AfterCheck for each node.
		/// </summary>
		private bool _InAfterCheck = false;
		/// <summary>
		/// Passed to Contains when numeric node values are compared against the filter's
		/// DoubleValues in IsNodeChecked.
		/// </summary>
		private IEqualityComparer<double> _DoubleComparer = new RoundedDoubleEqualityComparer();



		/// <summary>
		/// Erzeugt ein neues <see cref="GridColumnHeaderDropDownControl"/>.
		/// </summary>
		public GridColumnHeaderDropDownControl()
		{
            // The control itself cannot take focus; its child controls still can.
            this.SetStyle(ControlStyles.Selectable, false);
			InitializeComponent();            
		}

		/// <summary>
		/// Erzeugt ein neues <see cref="GridColumnHeaderDropDownControl"/>.
		/// </summary>
		public GridColumnHeaderDropDownControl(ColumnHeaderContextMenuStrip dropDown)
            : this()
		{
			// Only assigned here; Dispose clears it again.
			ColumnHeaderContextMenuStrip = dropDown;
		}

		/// <summary>
		/// Liefert eine Referenz auf das zugewiesene <see cref="ColumnHeaderContextMenuStrip"/>.
		/// </summary>
		public ColumnHeaderContextMenuStrip ColumnHeaderContextMenuStrip { get; private set; }

		/// <summary>
		/// Liefert dieFilterliste des <see cref="ColumnHeaderContextMenuStrip"/>.
		/// </summary>
		public ColumnFilterList _Filter { get; private set; }

        /// <summary>
        /// Liefert true, wenn es sich um eine Zahlenspalte handelt.
        /// </summary>
        public bool IsNumberColumn {
            get { return ColumnHeaderContextMenuStrip.IsNumberColumn;}
        }

        public GridColumn CurrentGridColumn {
			get { return ColumnHeaderContextMenuStrip.CurrentGridColumn; }
		}




		/// <summary>
		/// Füllt die Werteliste.
		/// </summary>
		public void FillValues()
		{
			// The tree is cleared first, so a return on null DistinctWerte leaves an empty tree
			// rather than stale nodes.
			treeSelection.BeginUpdate();
            try
            {
                treeSelection.Nodes.Clear();
            }
            finally
            {
                treeSelection.EndUpdate();
            }

			if (ColumnHeaderContextMenuStrip.DistinctWerte == null)
			{
				return;
			}

			// Sorts the strip's list in place, and node order follows it. A failing comparison is
			// ignored and the list keeps whatever order it has then.
			try
			{
				ColumnHeaderContextMenuStrip.DistinctWerte.Sort(BriveVik.Common.Comparison.DefaultComparer.Default);
			}
			catch
			{
			}

			// The filter is cloned so that check edits do not touch the column's filter until OK.
			// Without a list filter, an empty Exclude list means every value starts checked.
			if (ColumnHeaderContextMenuStrip.CurrentGridColumn.Filter is ColumnFilterList)
			{
				this._Filter = (ColumnFilterList)ColumnHeaderContextMenuStrip.CurrentGridColumn.Filter.Clone();
			}
			else
			{
				this._Filter = new ColumnFilterList();
				this._Filter.FilterListMode = FilterListMode.Exclude;
			}

            _InAfterCheck = true;
            treeSelection.BeginUpdate();
            try
            {
                var allTag =  treeSelection.Nodes.Add(localizedTextAllesAuswaehlen.Value);
                // In Exclude mode most values are checked, so the "all" node starts checked.
                allTag.Checked = _Filter.FilterListMode == FilterListMode.Exclude;
                allTag.Tag = NodeType.All;

                var typeConverter = ColumnHeaderContextMenuStrip.CurrentGridColumn.TypeConverter;
                var columnPropertyDescriptor = ColumnHeaderContextMenuStrip.CurrentGridColumn.Column?.PropertyDescriptor;
                var dataSource = ColumnHeaderContextMenuStrip.GridControl.DataSource.ToDataSource();
                // The first row serves as the converter context; with no rows the context is null.
                var typeDescriptorContext = dataSource != null && dataSource.Count > 0 ? new GridControlTypeDescriptorContext(columnPropertyDescriptor, dataSource[0]) : null;                
                var sortedWerte = ColumnHeaderContextMenuStrip.DistinctWerte;
                var nodes = new List<TreeNode>(sortedWerte.Count);
                bool nullFound = false;
                // Duplicates are removed by display text: two values that convert to the same text
                // give one node, and the first value becomes its Tag.
                var alreadyAdded = new HashSet<string>(sortedWerte.Count);
                foreach (var o in ColumnHeaderContextMenuStrip.DistinctWerte)
                {
                    string text = typeConverter == null ? o.ToString() : typeConverter.ConvertToString(typeDescriptorContext, o);
                    // DBNull and values with empty text are merged into a single "empty" node.
                    if (o == DBNull.Value || string.IsNullOrEmpty(text))
                    {
                        //Leerwerte sammeln
                        nullFound = true;
                    }
                    else if (!alreadyAdded.Contains(text))
                    {
                        alreadyAdded.Add(text);
                        var node = new TreeNode(text);
                        node.Tag = o;
                        // The Tag must be set first, because IsNodeChecked reads it.
                        node.Checked = IsNodeChecked(node);
                        nodes.Add(node);
                    }
                }
                alreadyAdded.Clear();

                treeSelection.Nodes.AddRange(nodes.ToArray());

                if (nullFound)
                {
                    // Index 1 puts the empty node directly after the "all" node. A NullValues of
                    // null shows it as checked.
                    var node = treeSelection.Nodes.Insert(1, string.Format("({0})", localizedTextLeere.Value));
                    node.Checked = _Filter.NullValues ?? true;
                    node.Tag = NodeType.Empty;
                }
                else
                {
                    // With no empty values there is nothing to include, so NullValues becomes
                    // false.
                    _Filter.NullValues = false;
                }
                // The count includes the empty node, e.g. 5 distinct texts plus empty values gives
                // "(6)".
                allTag.Text += string.Format(" ({0})", nodes.Count + (nullFound ? 1 : 0));
            }
            finally
            {
                treeSelection.EndUpdate();
                _InAfterCheck = false;
            }			
		}

        /// <summary>
        /// In Include mode a node is checked only if its value is in the list; in Exclude mode only
        /// if it is not. If a numeric value cannot be converted, the node is checked in Exclude
        /// mode and unchecked in Include mode.
        /// </summary>
        private bool IsNodeChecked(TreeNode node)
        {
            bool checkedNotChecked;
            if (IsNumberColumn)
            {
                try
                {
                    var val = Convert.ToDouble(node.Tag);
                    checkedNotChecked = (_Filter.FilterListMode == FilterListMode.Include && _Filter.DoubleValues.Contains(val, _DoubleComparer))
                                || (_Filter.FilterListMode == FilterListMode.Exclude && !_Filter.DoubleValues.Contains(val, _DoubleComparer));
                }
                catch
                {
                    checkedNotChecked = _Filter.FilterListMode == FilterListMode.Exclude;
                }
                return checkedNotChecked;
            }
            else
            {
                // Builds the same key BuildFilter stores: the invariant string of the Tag, or the
                // node text when there is no converter.
                string text = ColumnHeaderContextMenuStrip.CurrentGridColumn.TypeConverter == null ? node.Text : ColumnHeaderContextMenuStrip.CurrentGridColumn.TypeConverter.ConvertToInvariantString(node.Tag);
                return (_Filter.FilterListMode == FilterListMode.Include && _Filter.StringValues.Contains(text))
                                || (_Filter.FilterListMode == FilterListMode.Exclude && !_Filter.StringValues.Contains(text));
            }
        }


		/// <summary>
		/// Baut aus den aktuellen GUI-Werten einen Filter für den Spaltenkopf.
		/// </summary>
		/// <returns>Auf den Spaltenkopf anzuwendender Filter</returns>
		public ColumnFilterList BuildFilter()
		{
			// The "all" node is skipped, but the empty node counts toward both totals.
			int anzahlCheked = 0;
			int anzahlUnCheked = 0;
			foreach (TreeNode node in treeSelection.Nodes)
			{
				if (node.Tag is NodeType && (NodeType)node.Tag == NodeType.All)
				{
					continue;
				}
				else if (node.Checked) anzahlCheked++;
				else anzahlUnCheked++;
			}

			// With nothing unchecked, null is returned, which means no filter on the column. An
			// empty tree also gives null.
			if (anzahlUnCheked == 0) return null;

			ColumnFilterList lst = new ColumnFilterList();
			// The shorter list is stored. For example, 8 checked and 2 unchecked gives Exclude
			// with 2 values, and a 5/5 tie gives Include.
			lst.FilterListMode = anzahlCheked > anzahlUnCheked ? FilterListMode.Exclude : FilterListMode.Include;
			var typeConverter = ColumnHeaderContextMenuStrip.CurrentGridColumn.TypeConverter;
			var columnPropertyDescriptor = ColumnHeaderContextMenuStrip.CurrentGridColumn.Column?.PropertyDescriptor;
			var dataSource = ColumnHeaderContextMenuStrip.GridControl.DataSource.ToDataSource();
			var typeDescriptorContext = dataSource != null && dataSource.Count > 0 ? new GridControlTypeDescriptorContext(columnPropertyDescriptor, dataSource[0]) : null;
			foreach (TreeNode node in treeSelection.Nodes)
			{
				if ((node.Tag is NodeType))
				{
					if ((NodeType)node.Tag == NodeType.Empty)
					{
						// The empty node's state goes to NullValues, never into a value list.
						lst.NullValues = node.Checked;
					}
					continue;
				}
				// A value is stored when its state matches the mode: checked under Include,
				// unchecked under Exclude.
				if ((node.Checked && lst.FilterListMode == FilterListMode.Include) ||
					(!node.Checked && lst.FilterListMode == FilterListMode.Exclude))
				{
					if (IsNumberColumn)
					{
						double val = Convert.ToDouble(node.Tag);
						lst.DoubleValues.Add(val);
					}
					else if (typeConverter != null)
					{
						// Invariant strings keep these keys equal to the ones IsNodeChecked
						// compares against.
						string val = typeConverter.ConvertToInvariantString(node.Tag);
						lst.StringValues.Add(val);
					}
					else
					{
						string val = node.Text;
                        lst.StringValues.Add(val);						
					}
				}
			}

			return lst;
		}



		#region Event-Handler
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Closes the strip and leaves the column's filter unchanged.
			ColumnHeaderContextMenuStrip.Hide();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// A null result from BuildFilter removes the column's filter.
			CurrentGridColumn.Filter = BuildFilter();
			ColumnHeaderContextMenuStrip.Apply();
		}

		#endregion

		private void treeSelection_AfterCheck(object sender, TreeViewEventArgs e)
		{
			if (_InAfterCheck) return;
            _InAfterCheck = true;
            try
            {
                // Only the "all" node cascades; changing a value node does not update the "all"
                // node.
                if ((e.Node.Tag is NodeType) && ((NodeType)e.Node.Tag) == NodeType.All)
                {
                    bool isChecked = e.Node.Checked;

                    foreach (TreeNode node in treeSelection.Nodes)
                    {
                        if ((node.Tag is NodeType) && ((NodeType)node.Tag) == NodeType.All)
                        {
                            continue;
                        }
                        else
                        {
                            // Each assignment raises AfterCheck again, and the flag makes those
                            // calls return at once.
                            node.Checked = isChecked;
                        }
                    }
                    return;
                }
            }
            finally
            {
                _InAfterCheck = false;
            }
		}

		private void txtSearch_TextChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Tags of the two special rows; value rows carry the raw column value as Tag instead.
		/// </summary>
		private enum NodeType
		{
			All,
			Empty
		}
	}
}
