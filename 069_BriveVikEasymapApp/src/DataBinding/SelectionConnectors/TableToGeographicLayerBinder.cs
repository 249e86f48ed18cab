/*
 * Connects grid rows to the elements of a geographic layer by filling in the hooks of
 * TableToMapBaseBinder. When a column name is set, a row is matched through the value in that
 * column, which is passed to the layer's GetChild. When no column name is set, the row position is
 * mapped to an element index instead, first unwrapping a DataSource to its inner
 * GeographicLayerDataSource. Keys for selected map objects are their element keys, and visible
 * keys come only from partially visible layer elements.
 */
using System.ComponentModel;

using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.DataBinding.SelectionConnectors
{
	public class TableToGeographicLayerBinder : TableToMapBaseBinder
	{
		/// <summary>
		/// Same object as the base Container, kept with its GeographicLayer type so GetChild can be
		/// called on it.
		/// </summary>
		private GeographicLayer m_gl;

		public TableToGeographicLayerBinder(GeographicLayer gl, GridControl grid, string columnName)
			: base(gl, grid, columnName)
		{
			m_gl = gl;
		}

		public override bool RequiresColumnIndex => false;

		public override bool CanGetVisibleKeys => true;

		protected override object GetValue(int rowIndex, object row, PropertyDescriptor column)
		{
            if (column is object)
            {
				object ret = base.GetValue(rowIndex, row, column);
				if (ret is object)
				{
					return ret;
				}
				return null;
            }
			// Without a column, the row itself must be a layer element, and its key becomes the
			// value.
			var le = row as ILayerElement;
            if (le is null)
            {
				return null;
            }
			return le.Key;

		}

        protected override string GetKey(WindowlessComponent wc, ITypedList typedList)
		{
			if (!(wc is MapObjectWrapper mow))
			{
				return null;
			}
			return mow.ElementKey.ToString();
		}

		protected override string GetVisibleKey(object row)
		{
			if (row is ILayerElement le)
			{
				if (le.PartiallyVisible)
				{
					return le.Key.ToString();
				}
			}
			return null;
		}

		public override WindowlessComponent GetComponent(ITypedList typedList, int rowIndex)
		{
			if (ColumnName is null)
			{
				var ds = typedList as DataSource;
				var gds = ds?.InnerDataSource as GeographicLayerDataSource;
				if (gds is null && typedList is GeographicLayerDataSource)
				{
					gds = typedList as GeographicLayerDataSource;
				}
				if (!(gds is null))
				{
					int idx = ds?.GetInnerIndex(rowIndex) ?? rowIndex;
					return m_gl.GetChild((uint)idx);
				}
			}
			else
            {
				var bl = typedList as IBindingList;
				var pd = GetColumn(typedList);
				if(rowIndex >= 0 && rowIndex < bl.Count)
				{
					MapObjectWrapper mow = m_gl.GetChild(GetValue(rowIndex, bl[rowIndex], pd));
					return mow;
				}
            }
			return null;
		}

	}
}
