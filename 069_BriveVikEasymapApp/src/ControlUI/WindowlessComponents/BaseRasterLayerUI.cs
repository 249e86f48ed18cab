/*
 * Gives a raster layer component two Inseldarstellung command managers, one for the layer and one
 * for the active map, both using submenus. Bind removes the UpdateCommands subscription from the
 * old component and disposes the old managers before creating new ones for the newly bound
 * component. Dispose releases both the same way.
 */
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Winforms;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
    [BoundProperty("ControlName",BindingType.forceDeletion)]
    public class BaseRasterLayerUI:WindowlessComponentControlUI {
        private InseldarstellungLayerCommandManager m_layerCmdMgr;
        private InseldarstellungMapCommandManager m_mapCmdMgr;
        #region UserInterface

        public override void Bind(ILTComponent o) {
            // The handler must be removed before base.Bind replaces WindowlessComponent;
            // afterwards the old component can no longer be reached.
            if(WindowlessComponent?.Commands!=null) {
                WindowlessComponent.Commands.UpdateCommands-=Commands_UpdateCommands;
            }
            base.Bind(o);
            // Runs after base.Bind, so the old managers are discarded even when the new component
            // is null.
            DisposeInseldarstellungManagers();
            if(WindowlessComponent != null) {
                // Inseldarstellungslayers
                m_layerCmdMgr=new InseldarstellungLayerCommandManager(WindowlessComponent,Document);
                m_layerCmdMgr.UseSubMenu=true;
                m_layerCmdMgr.Attach();
                // Inseldarstellung der aktiven Karte
                m_mapCmdMgr=new InseldarstellungMapCommandManager(WindowlessComponent,Document);
                // The map manager is always created and attached, but it is enabled only when the
                // static switch allows map commands among layer commands.
                m_mapCmdMgr.Enabled=InseldarstellungMapCommandManager.ShowInseldarstellungMapCommandsAsLayerCommands;
                m_mapCmdMgr.UseSubMenu=true;
                m_mapCmdMgr.Attach();
                WindowlessComponent.Commands.UpdateCommands+=Commands_UpdateCommands;
            }
                }
        /// <summary>
        /// The managers are released only when disposing is true; the event subscription is removed
        /// in both cases.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                DisposeInseldarstellungManagers();
            }

            if(WindowlessComponent?.Commands!=null) {
                WindowlessComponent.Commands.UpdateCommands-=Commands_UpdateCommands;
            }
            base.Dispose(disposing);
        }
        private void Commands_UpdateCommands(object sender,System.EventArgs e) {
        }
        /// <summary>
        /// Nulling the fields makes a second call harmless; Bind and Dispose can both reach it.
        /// </summary>
        protected void DisposeInseldarstellungManagers() {
            if(m_layerCmdMgr!=null) {
                m_layerCmdMgr.Dispose();
            }
            m_layerCmdMgr=null;
            if(m_mapCmdMgr!=null) {
                m_mapCmdMgr.Dispose();
            }
            m_mapCmdMgr=null;
        }
        #endregion UserInterface

    }
}
