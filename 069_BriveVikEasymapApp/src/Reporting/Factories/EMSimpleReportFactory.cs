/*
 * Creates a report for the assigned document and wires it into the document's managers. The report
 * starts on the first paper, the first geographic area on that paper, and the allowed layer with
 * the fewest elements. It is then registered in the reports manager, given a control UI, and
 * linked by data bindings. All bindings are added to the binding manager before any of them is
 * bound, and the data-source binding exists only when data reports are enabled.
 */
namespace BriveVik.Easymap.App.Reporting.Factories
{
    #region Usings
    using System;
    using BriveVik.Common;
    using BriveVik.Common.ComponentModel;
    using BriveVik.Easymap.App.Reporting.ControlUI;
    using BriveVik.Easymap.App.Reporting.DataBindings;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
    using BriveVik.Easymap.App.ControlUI;
    using BriveVik.Easymap.App.DataBinding;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Factories;

    #endregion
    public class EMSimpleReportFactory : IEMDocumentProperty
    {
        #region IEMDocumentProperty Members

        /// <summary>
        /// Must be assigned before Create is called, since Create throws otherwise.
        /// </summary>
        protected EMDocument m_Document;
        public EMDocument Document
        {
            get { return m_Document; }
            set { m_Document = value; }
        }

        public virtual EMSimpleReport Create()
        {
            if (Document == null) throw new Exception("Kein Document gesetzt.");

            var ret = new EMSimpleReport();
            ret.MasterEnumerator = LTComponentHelper.FindByType<Paper>(Document.NodeManager, false);
            // Master and IterationArea are set through the base properties rather than EditMaster
            // or EditMap, so their reset chains do not run; the loop below chooses the layer
            // instead.
            ret.Master = (WindowlessContainer)LTComponentHelper.FindFirstByType<Paper>(Document.NodeManager, false);
            ret.IterationArea = LTComponentHelper.FindFirstByType<GeographicArea>(ret.Master, false);
            // Same fewest-elements rule as EditMap's setter, but each better candidate goes
            // through the ControllingLayer setter, so a new iteration controller may be created
            // several times.
            foreach (var component in ret.IterationControllerEnumerator)
            {
                var gl = ret.ControllingLayer as GeographicLayer;
                var other = component as GeographicLayer;
                if (gl == null ||
                    (other != null && other.LogicalLayer.Elements.Count < gl.LogicalLayer.Elements.Count))
                {
                    ret.ControllingLayer = (WindowlessComponent)component;
                }
            }
            Document.ReportsManager.Items.Add(ret);
            {//Persistenz
                var ctrl = new EMSimpleReportControlUI();
                ctrl.Document = m_Document;
                // The control UI is tied to the report by sharing its name, and it is registered
                // before Bind is called.
                ctrl.ControlName = ret.Name;
                Document.ControlUIManager.ControlUIs.Add(ctrl);
                ctrl.Bind(ret);
                {//DataBinding
                    IDataBinding db = new ReportMasterBinding(Document, ret);
                    Document.DataBindingManager.DataBindings.Add(db);
                    {//DataBinding
                        IDataBinding db2 = new ReportIterationAreaBinding(Document, ret);
                        Document.DataBindingManager.DataBindings.Add(db2);
                        {//DataBinding
                            IDataBinding db3 = new ReportControllingLayerBinding(Document, ret);
                            Document.DataBindingManager.DataBindings.Add(db3);
                            {
                                IDataBinding db4 = null;
                                if (ReportConfiguration.DataReportsEnabled)
                                {
                                    db4 = new ReportDataSourceBinding(Document, ret);
                                    Document.DataBindingManager.DataBindings.Add(db4);
                                }
                                // Bind runs only after every binding is registered, in the order
                                // master, area, layer, then data source when enabled.
                                db.Bind();
                                db2.Bind();
                                db3.Bind();
                                if (ReportConfiguration.DataReportsEnabled)
                                {
                                    db4.Bind();
                                }
                                return ret;
                            }
                        }
                    }
                }

            }
        }
        #endregion
    }
}
