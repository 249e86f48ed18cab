/*
 * Binds grid rows to the virtual symbols of a self-drawn analysis layer, which must implement
 * IVirtualChildProvidingLayer or the constructor throws. Rows are matched only through the
 * configured column, and the column's value is handed to GetVChild. Map components yield keys
 * either from the point analysis object ID at a symbol's index or from a spoke's own key. Visible
 * keys are not supported here.
 */
using System;
using System.ComponentModel;

using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.DataBinding.SelectionConnectors
{
	public class TableToMapBasedSymbolAnalysisBinder : TableToMapBaseBinder
	{
		private IVirtualChildProvidingLayer m_vcpl;

		public TableToMapBasedSymbolAnalysisBinder(SelfDrawnAnalysisLayer sal, GridControl grid,
			string columnName)
			: base(sal, grid, columnName)
		{
			m_vcpl = sal as IVirtualChildProvidingLayer;
			if (m_vcpl is null)
			{
				throw new ArgumentException("sal muss Interface IVirtualChildProvidingLayer implementieren");
			}
		}

        public override bool RequiresColumnIndex => true;

        public override bool CanGetVisibleKeys => false;

        protected override string GetKey(WindowlessComponent wc, ITypedList typedList)
		{
			var vs = wc as VirtualSymbol;
            if (vs is object)
            {
				var oid = vs.SymbolAnalysisLayer.PunktAnalyse.ObjectID(vs.Index);

				return oid?.ToString();
			}
			if (!(wc is VirtualSpoke vsp))
			{
				return null;
			}
			object key = vsp.Key;
			return key?.ToString();
		}

        protected override string GetVisibleKey(object row)
        {
            return null;
        }

        public override WindowlessComponent GetComponent(ITypedList typedList, int rowIndex)
		{
			// A negative index, or a column name that matches no property, yields no component.
			if (rowIndex < 0)
			{
				return null;
			}
            {
				var bl = typedList as IBindingList;
				var pd = GetColumn(typedList);
				if (pd is null)
				{
					return null;
				}
				WindowlessComponent wc = m_vcpl.GetVChild(GetValue(rowIndex, bl[rowIndex], pd)) as WindowlessComponent;
				return wc;
			}
		}
	}
}
