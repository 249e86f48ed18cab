/*
 * Binds grid rows to the virtual children of a record-based symbol analysis layer. The constructor
 * requires the layer to implement IVirtualChildProvidingLayer and throws ArgumentException
 * otherwise. GetComponentForRowIndex then asks that layer for the virtual child at the given row
 * index. Once the base class has resolved the index, grid row n therefore maps directly to child
 * n.
 */
using System;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Data.Common;
using BriveVik.Common.Reflection;
using BriveVik.Data.List;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Data;
using BriveVik.Easymap.App.Doc;
using BriveVik.GDI;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Easymap.App.DataBinding.SelectionConnectors {
    /// <summary>
    /// Database binding implementation for record based symbol analysis layers.
    /// </summary>
    public class TableToRecordBasedSymbolAnalysisBinder : TableToRecordBasedAnalysisBinder {
        private BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer m_sal;

        public TableToRecordBasedSymbolAnalysisBinder(Maps.Analysis.Layers.SelfDrawnAnalysisLayer sal,
            GridControl grid, string columnName)
            : base(sal, grid, columnName) {
            BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer il = sal as BriveVik.WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer;
            if (il == null)
                throw new ArgumentException("sal muss das Interface IVirtualChildProvidingLayer implementieren");
            m_sal = il;
        }

        protected override WindowlessComponent GetComponentForRowIndex(int nRow) {
            // A child that is null or not a WindowlessComponent yields null, and no component is
            // selected for that row.
            WindowlessComponent wc = m_sal.GetVChild(nRow) as WindowlessComponent;
            return wc;
        }
    }
}
