/*
 * Connects a legend component to the document. On Bind it installs a master enumerator listing
 * candidate legend providers, registers the rebuild and export commands, and attaches header and
 * default scripting. It listens for LegendProvider changes on the legend and mirrors the chosen
 * provider as a single BaseMapLegendBinding in the document's binding manager. The undo handler
 * follows the currently bound legend and document.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents.Internal;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Commands;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Special.Scripting;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
    [BoundProperty("ControlName",BindingType.forceDeletion)]
    public class BaseMapLegendUI:WindowlessComponentControlUI {
        private readonly LegendRebuildUndoHandler m_legendRebuildUndoHandler=new LegendRebuildUndoHandler();
        /// <summary>
        /// The undo handler is disposed after the base class, whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            m_legendRebuildUndoHandler.Dispose();
        }

        private LegendComponent m_MapLegend;
        public LegendComponent Legende => m_MapLegend;


        /// <summary>
        /// On rebinding, the previous legend's master enumerator is cleared and its Changed handler
        /// removed before the new component is bound; the bound legend and the document are handed to
        /// the undo handler.
        /// </summary>
        public override void Bind(ILTComponent o) {
            if(m_MapLegend != null) {
                var ggc=m_MapLegend as GeographicLegendComponent;
                TraceHelper.Assert(ggc!=null,false);
                if(ggc!=null) {
                    ggc.MasterEnumerator=null;      //wichtig um im CandidateLegendXXXGet auch alle noch nicht gebundenen Legenden im Designer zu berücksichtigen (s.a)
                }
                m_MapLegend.Changed-=mapLegendChanged;
            }
            base.Bind(o);

            // Binding a component that is not a LegendComponent leaves m_MapLegend null, so the
            // undo handler gets null and nothing below is attached.
            m_MapLegend=o as LegendComponent;
            m_legendRebuildUndoHandler.LegendComponent=m_MapLegend;
            m_legendRebuildUndoHandler.Document=Document;
            if(m_MapLegend!=null) {
                var ggc=m_MapLegend as GeographicLegendComponent;
                TraceHelper.Assert(ggc!=null,false);
                if(ggc!=null) {
                    // The enumerator calls back into the virtual GetMasterEnumerator, so derived
                    // classes such as AreaLegendUI decide which providers are offered.
                    ggc.MasterEnumerator=new Internal.MasterEnumerator(this,GetMasterEnumerator);
                }
                m_MapLegend.Changed+=mapLegendChanged;
                //Commands registrieren
                m_MapLegend.Commands.Add(new CommandRebuildLegend(m_MapLegend));
                // The export command needs the document, which is set through the initializer
                // before the command is added.
                var cmd=new CommandExportLegendenbeschreibung(m_MapLegend) {
                    Document=Document
                };
                m_MapLegend.Commands.Add(cmd);
                // Header scripting must be attached before default scripting, which reuses the
                // header context factory.
                AttachHeaderScripting();    //Scriptings für Headerzeile
                AttachScripting();              //Default-Scripting
                BindCommandProgress();
            }
        }
        /// <summary>
        /// Returns every document node implementing IGeographicLegendEntriesProvider; Cast throws
        /// InvalidCastException during enumeration if any of them is not also an ILTComponent.
        /// </summary>
        protected internal virtual IEnumerable<ILTComponent> GetMasterEnumerator() {
            //Nicht genau, aber Maps haben auch einen EffectiveLegendProvider liefert in gewisser Weise mit
            var legendProvider=Document.NodeManager.FindByType<IGeographicLegendEntriesProvider>().Cast<ILTComponent>();
            return legendProvider;
        }
        #region Master

        protected virtual string BindToPropertyName => "LegendRoot";

        /// <summary>
        /// Requires a bound legend, because its Name is read. Of several bindings to the legend,
        /// the last one enumerated is returned and all earlier ones are marked deleted. For
        /// example, with b1, b2 and b3, b1 and b2 become Deleted and b3 is returned. The result is
        /// null when there are none.
        /// </summary>
        protected IDataBinding MasterBinding {
            get {
                var theBindings=Document.DataBindingManager.FindTo<BaseMapLegendBinding>(m_MapLegend.Name);
                BaseMapLegendBinding result=null;
                foreach(var db in theBindings) { //Fail-safe: es kann nur eins geben. Löschmarkieren, falls mehrfach
                    if(result != null) {
                        result.Deleted=true;
                    }
                    result=db;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns an unattached binding from the provider's name to the legend's name, or null if
        /// either side is missing. The caller must add it to the manager and call Bind.
        /// </summary>
        protected virtual IDataBinding CreateMasterBinding(ILTComponent newMaster) {
            if((m_MapLegend==null)||(newMaster==null)) {
                return null;
            }
            var newBinding=new BaseMapLegendBinding() {
                Document=Document,
                BindFrom=newMaster.Name,
                BindTo=m_MapLegend.Name
            };
            return newBinding;
        }
        /// <summary>
        /// Set while OnLegendMasterChanged runs, because deleting, adding and binding can raise
        /// Changed on the legend again.
        /// </summary>
        private bool m_bInMasterChanged;
        private void mapLegendChanged(object sender,LTComponentChangedEventArgs e) {
            // Only a change of the LegendProvider property touches the master binding; all other
            // properties are ignored.
            switch(e.GetChangedProperty()) {
                case "LegendProvider": {
                        OnLegendMasterChanged();
                    }
                    break;
            }
        }

        protected void OnLegendMasterChanged() {
            if(m_bInMasterChanged||Document==null) { //Re-Entrancy unterdrücken
                return;
            }
            m_bInMasterChanged=true;
            try {
                // The early returns still pass through finally, so the re-entrancy flag is always
                // reset.
                if(m_MapLegend.Deleted) {
                    return;
                }
                var newMaster=m_MapLegend.LegendProvider;
                if(newMaster?.Deleted==true) {
                    return;
                }
                //Suchen setzen und Löschen
                var theBinding=MasterBinding;
                // If the existing binding already comes from the new provider's name, it is kept.
                // Otherwise it is marked deleted, including when the provider was cleared to null,
                // in which case no replacement is created below.
                if(theBinding!=null) {
                    if((newMaster!=null)&&(theBinding.BindFrom==newMaster.Name)) {
                        return; //bleibt
                    }
                    theBinding.Deleted=true;
                }
                var newBinding=CreateMasterBinding(newMaster);
                if(newBinding!=null) {
                    // The binding is added to the manager before Bind is called on it.
                    Document.DataBindingManager.DataBindings.Add(newBinding);
                    newBinding.Bind();
                }
            } finally {
                m_bInMasterChanged=false;
            }
        }

        #endregion Master

        #region Header-Scripting

        protected virtual BriveVik.Data.Common.Scripting.IScriptingContext CreateHeaderScriptingContext()
            => new HeaderedGridScriptingContext(Document,Legende);

        private void AttachHeaderScripting() {
            // A factory lambda is passed rather than a context, so each request creates a fresh
            // context through the virtual CreateHeaderScriptingContext.
            HeaderedGridScriptingContext.AttachHeaderScripting(Legende,Document,() => CreateHeaderScriptingContext());
        }

        #endregion Header-Scripting

        #region Default-Scripting

        private bool _attachedScripting;
        private void AttachScripting() {
            // The flag makes this a one-time setup per UI instance; it is set only once a legend
            // exists.
            if((Legende==null)||_attachedScripting) {
                return;
            }
            _attachedScripting=true;
            Legende.SetDefaultContextProvider(CreateScriptingContext);
        }
        private IScriptingContext CreateScriptingContext() {
            return CreateHeaderScriptingContext();
        }
        #endregion Scripting


    }

}
