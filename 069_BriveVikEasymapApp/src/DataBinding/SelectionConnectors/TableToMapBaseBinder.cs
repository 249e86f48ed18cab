/*
 * Base for binders that keep a grid's row selection and a map container's component selection in
 * step. SelectRows turns the container's selected components into key strings with the subclass's
 * GetKey, maps those keys to row indices with GetRows and writes them to the grid.
 * SelectComponents goes the other way, resolving each selected grid row to a component with
 * GetComponent. Subclasses match rows either through the column named by ColumnName or by position
 * when ColumnName is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using BriveVik.Common.List;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Indexing;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.DataBinding.SelectionConnectors
{
	public abstract class TableToMapBaseBinder : IDisposable
	{
        private int nLastRow = -1;

        protected IBindingList m_DataSource;
		private string m_ColumnName;
		private WindowlessContainer m_Container;
		private GridControl m_Grid;

		protected TableToMapBaseBinder(WindowlessContainer container, GridControl grid, string columnName)
		{
			m_Container = container;
			m_Grid = grid;
			m_ColumnName = columnName;
		}

		public string ColumnName
		{
			get { return m_ColumnName; }
			set { m_ColumnName = value; }
		}

		/// <summary>
		/// Looks the configured column up by exact name in the list's item properties; yields null
		/// when no column name is set, the list is null or no property matches.
		/// </summary>
		protected PropertyDescriptor GetColumn(ITypedList typedList)
		{
			PropertyDescriptor pd = null;
			if (m_ColumnName != null && typedList is object)
			{
				PropertyDescriptorCollection pdc = typedList.GetItemProperties(null);
				if (pdc is object)
				{
					pd = pdc.Find(m_ColumnName, false);
				}
			}
			return pd;
		}

		public WindowlessContainer Container { get { return m_Container; } }

		public GridControl Grid { get { return m_Grid; } }

		public int LastSelectedRow { get { return nLastRow; } }

		protected virtual object GetValue(int rowIndex, object row, PropertyDescriptor column)
		{
            if (column is null)
            {
				return null;
            }
			return column.GetValue(row);
		}

		public abstract WindowlessComponent GetComponent(ITypedList typedList, int rowIndex);

		protected abstract string GetKey(WindowlessComponent wc, ITypedList typedList);

		/// <summary>
		/// Components whose GetKey yields null are left out, so the result can be shorter than the
		/// input.
		/// </summary>
		public List<string> GetKeys(IEnumerable<WindowlessComponent> components, ITypedList typedList)
		{
			var ret = new List<string>(200);

			foreach (WindowlessComponent wc in components)
			{
				string key = GetKey(wc, typedList);
				if (key is object)
				{
					ret.Add(key);
				}
			}
			return ret;
		}

		protected abstract string GetVisibleKey(object row);

		/// <summary>
		/// Returns null, not an empty list, when the container has no GeographicArea parent with a
		/// mask or exposes its rows neither as IListSource nor as IList.
		/// </summary>
		public List<string> GetVisibleKeys()
		{
			var geo = Container.FindTypedParent<GeographicArea>();
			if (geo?.Mask is null)
			{
				return null;
			}
			IList list = null;
			if (Container is IListSource src)
			{
				list = src.GetList();
			}
			else if (Container is IList l)
			{
				list = l;
			}
			if (list is null)
			{
				return null;
			}
			var ret = new List<string>();
			string key = null;

			foreach (object row in list)
			{
				key = GetVisibleKey(row);
				if (key is object)
				{
					ret.Add(key);
				}
			}
			return ret;
		}
		public abstract bool CanGetVisibleKeys { get;  }

		protected void DetachIndex()
		{
			if (m_DataSource is object)
			{
				m_DataSource = null;
			}
		}

		public abstract bool RequiresColumnIndex { get; }

		public virtual List<int> GetRows(List<string> selectedContainerKeys, ITypedList typedList)
		{
			// Positional mode looks each selected key up in the logical layer and turns the
			// element index into a grid row, through GetOuterIndex when the list is a DataSource
			// wrapper or directly otherwise.
			if (ColumnName is null)
			{
				var icit = typedList as DataSource;
				var gds = icit?.InnerDataSource as GeographicLayerDataSource;
				if (icit is null && typedList is GeographicLayerDataSource)
				{
					gds = typedList as GeographicLayerDataSource;
				}
				if (gds is object && selectedContainerKeys.Count > 0)
				{
					var ret = new List<int>();
					for (int i = 0; i < selectedContainerKeys.Count; i++)
					{
						var le = gds.GeographicLayer.LogicalLayer.Elements[selectedContainerKeys[i]];
						if (le is object)
						{
							// Example: an element with Index 7 inside a DataSource whose outer
							// index for 7 is 3 gives row 3.
							int list = (int)(icit is object ? (uint)icit.GetOuterIndex((int)le.Index) : le.Index);
							ret.Add(list);
						}
					}
					return ret;
				}
				return new List<int>();
			}
			var pd = GetColumn(typedList);

			// Column mode needs both an extended binding list and a resolvable column, otherwise
			// nothing matches.
			if (!(typedList is IExtendedBindingList ibl) || pd is null)
			{
				return new List<int>();

			}
			{
				var ret = new List<int>();
				foreach (string sKey in selectedContainerKeys)
				{
					if (!string.IsNullOrEmpty(sKey))
					{
						// One key can match several rows; each non-negative row index of the
						// matching group is added, and empty keys are skipped.
						GroupingElement ge = ibl.FindAny(ColumnName, typeof(LTKeyComparerIndex), sKey);
						if (ge is object && !(ge.Values is null))
						{
                            foreach (int i in ge.Values)
                            {
								if(i >= 0)
                                {
									ret.Add(i);
                                }
                            }
						}
					}
				}
                if (ret.Count > 0 && nLastRow >= 0)
                {
					ret.Remove(nLastRow);
					ret.Add(nLastRow);
				}
				return ret;
			}
		}

		public virtual void HighlightRows(WindowlessComponent wc, ITypedList typedList)
		{
			string key = GetKey(wc, typedList);
			var rows = GetRows(new List<string>(new string[] { key }), typedList);

		}

		public void SelectRows(ITypedList typedList)
		{
			// Keys that no row matches simply drop out, so the grid may get fewer rows than there
			// are selected map objects.
			IEnumerable<WindowlessComponent> wcs = Container.Control.SelectedObjects;
			List<int> nRows = GetRows(GetKeys(wcs, typedList), typedList);

			Grid.SelectedDataRowIndizies = nRows.ToArray();
		}

		public List<WindowlessComponent> GetComponents(ITypedList typedList)
		{
			return GetComponents(typedList, true);
		}

		/// <summary>
		/// Rows with no matching component are skipped, and with bOnlyVisibles hidden components
		/// are skipped too; the overload without the flag passes true.
		/// </summary>
		public List<WindowlessComponent> GetComponents(ITypedList typedList, bool bOnlyVisibles)
		{
			int[] ln = Grid.SelectedDataRowIndizies;
			var wcs = new List<WindowlessComponent>(ln.Length);

			foreach (int nRow in ln)
			{
				WindowlessComponent wc = GetComponent(typedList, nRow);
				if (wc is object)
				{
					if (!bOnlyVisibles || wc.Visible)
					{
						wcs.Add(wc);
					}
				}

			}
			return wcs;
		}

		public bool IsMatch(int dataRowIndex, ITypedList typedList)
		{
			WindowlessComponent wc = GetComponent(typedList, dataRowIndex);
			return wc is object;
		}
		public void SelectComponents(ITypedList typedList)
		{
			List<WindowlessComponent> wcs = GetComponents(typedList);
			if (wcs.Count > 0)
			{
				Container.Control.SelectRange(wcs);
			}
		}

        public void HighlightComponent(ITypedList typedList, int RowIndex)
		{
			// Highlighting is reset first, so a negative row index just clears it, and a row whose
			// component is missing or hidden leaves nothing highlighted.
			if (Container.Control is IInteractiveWindowlessHost host)
			{
				host.ResetHighlighting();
			}
			if (RowIndex < 0)
			{
				return;
			}
			var wc = GetComponent(typedList, RowIndex);
			if (wc?.Visible == true)
			{
				wc.Highlight(true, false);
			}
		}

		public void Dispose()
		{
			DetachIndex();
			m_Container = null;
			m_Grid = null;
			m_ColumnName = null;

		}
	}
}
