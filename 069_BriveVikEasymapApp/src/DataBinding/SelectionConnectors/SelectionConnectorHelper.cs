/*
 * Looks up, creates and removes the document's selection links between table views and map layers,
 * all held in doc.DataBindingManager.DataBindings. Connectors are matched by name: BindFrom holds
 * the table control's Name and BindTo holds the layer's Name. AddConnector first removes any
 * connector already bound from the same table, so a table view keeps at most one connector made
 * through this helper, then registers the new one and calls Bind. The overloads taking a data
 * source first find the grid showing that source and then work by control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.App.DataBinding.SelectionConnectors {
    public static class SelectionConnectorHelper {
        public static SelectionConnector FindConnector(BriveVik.Easymap.App.Doc.EMDocument doc, Control cTableView) {
            foreach (IDataBinding iBind in doc.DataBindingManager.DataBindings) {
                if (iBind is SelectionConnector) {
                    // Matching is by control Name, so two controls sharing a name resolve to the
                    // first connector found.
                    if (iBind.BindFrom == cTableView.Name)
                        return iBind as SelectionConnector;
                }
            }
            return null;
        }

        public static List<BaseDataBinder> FindConnectors(
            BriveVik.Easymap.App.Doc.EMDocument doc, ILTComponent layer) {
            // Only geographic layers and self-drawn analysis layers are accepted; any other layer
            // throws ArgumentException. The result holds every BaseDataBinder bound to the layer's
            // name and is empty, not null, when none match.
            if (!(layer is EMGeographicLayer) && !(layer is SelfDrawnAnalysisLayer))
                throw new ArgumentException();
            List<BaseDataBinder> connectors = new List<BaseDataBinder>();
            foreach (IDataBinding iBind in doc.DataBindingManager.DataBindings) {
                if (iBind is BaseDataBinder && iBind.BindTo == layer.Name)
                    connectors.Add(iBind as BaseDataBinder);
            }
            return connectors;
        }

        public static SelectionConnector FindConnector(
            BriveVik.Easymap.App.Doc.EMDocument doc, IDataSource dataSource) {
            foreach (GridControl ctrl in LTComponentHelper.FindByType<GridControl>(doc.NodeManager, false)) {
                // Compares data sources by reference; the first grid showing the source decides.
                // Null comes back if no grid shows it or that grid has no connector.
                if (ctrl.DataSource == dataSource)
                    return FindConnector(doc, ctrl);
            }
            return null;
        }

        public static bool RemoveConnector(BriveVik.Easymap.App.Doc.EMDocument doc, Control cTableView) {
            SelectionConnector aConn = FindConnector(doc, cTableView);
            if (aConn == null)
                return false;
            // The order is unbind, remove from the collection, then dispose. The method returns
            // false only when no connector matched the control's name.
            aConn.UnBind();
            doc.DataBindingManager.DataBindings.Remove(aConn);
            aConn.Dispose();
            return true;
        }

        public static SelectionConnector AddConnector(BriveVik.Easymap.App.Doc.EMDocument doc,
            Control cTableView, string sColumnName, ILTComponent cLayer) {
            if (cTableView == null || cLayer == null || doc == null)
                return null;
            RemoveConnector(doc, cTableView);
            SelectionConnector dataBinding = new SelectionConnector();
            dataBinding.Document = doc;
            dataBinding.BindFrom = cTableView.Name;
            dataBinding.ColumnName = sColumnName;
            dataBinding.BindTo = cLayer.Name;
            // The connector is registered in the collection before Bind is called.
            doc.DataBindingManager.DataBindings.Add(dataBinding);
            dataBinding.Bind();
            return dataBinding;
        }

        public static SelectionConnector AddConnector(BriveVik.Easymap.App.Doc.EMDocument doc,
            object dataSource, string sColumnName, ILTComponent cLayer) {
            if (doc == null || dataSource == null || cLayer == null || doc.ControlUIManager == null)
                return null;
            foreach (BriveVik.Easymap.App.ControlUI.BaseControlUI ui in doc.ControlUIManager.ControlUIs) {
                if (ui is BriveVik.Easymap.App.ControlUI.GridControlUI &&
                                            ((BriveVik.Easymap.App.ControlUI.GridControlUI)ui).Control != null) {
                    BriveVik.Easymap.Controls.GridControl.GridControl cGrid =
                        ((BriveVik.Easymap.App.ControlUI.GridControlUI)ui).Control
                            as BriveVik.Easymap.Controls.GridControl.GridControl;
                    // Only a grid whose DataSource is the same object matches. The first match
                    // delegates to the control overload, which replaces any existing connector.
                    if (cGrid.DataSource == dataSource) {
                        return AddConnector(doc, cGrid, sColumnName, cLayer);
                    }
                }
            }
            return null;
        }
    }

}
