/*
 * A legend UI for area content that passes the bound legend component and the current document to
 * an entry-to-provider connector. The connector's highlight drawing is routed to a static handler
 * on EMAnalysisContentLegendUI, which is subscribed once in the constructor. Master bindings built
 * by the base class are flagged as bound to a content component when they are BaseMapLegendBinding
 * instances. Dispose releases the connector before the base class cleans up.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Kopplung.Legenden;
using BriveVik.Easymap.Controls.TreeNodeExplorer;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.ControlUI.ContentLegends
{
    [DebuggerDisplay("{ToString()} Typ={GetType()}")]
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    class AreaContentLegendUI : AreaLegendUI
    {
        private EntryToProviderConnector EntryToProviderConnector { get; set; } = new EntryToProviderConnector();

        public AreaContentLegendUI()
            : base()
        {
            // The handler is a static method, so it holds no reference back to this instance.
            EntryToProviderConnector.DrawHighlightedRegion += new EventHandler<DrawHighlightedRegionEventArgs>(EMAnalysisContentLegendUI.DrawHighlightedRegion);
        }

        public override void Bind(ILTComponent o)
        {
            base.Bind(o);
            // A direct cast throws InvalidCastException for any component that is not a
            // LegendComponent, while a null component stays null, which is why the next check
            // tests for null.
            LegendComponent lc = (LegendComponent)o;

            if (lc != null)
            {
                // The connector receives the document through this.Document, so it gets whatever
                // document is current at the moment of binding.
                this.EntryToProviderConnector.Document = this.Document;
                this.EntryToProviderConnector.Legende = lc;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The null-conditional call lets Dispose run even if the connector property has been
            // cleared.
            this.EntryToProviderConnector?.Dispose();
            base.Dispose(disposing);
        }

        internal void CheckBinding()
        {
            // Re-runs the base class's master-change handling, so the master binding is rebuilt
            // through CreateMasterBinding.
            this.OnLegendMasterChanged();
        }
        protected override IDataBinding CreateMasterBinding(ILTComponent newMaster)
        {
            IDataBinding result = base.CreateMasterBinding(newMaster);

            // Using as leaves every other binding type unchanged; only BaseMapLegendBinding is
            // marked as bound to a content component.
            BaseMapLegendBinding bmgb = result as BaseMapLegendBinding;
            if (bmgb != null)
                bmgb.BoundToContentComponent = true;

            return result;
        }
    }
}
