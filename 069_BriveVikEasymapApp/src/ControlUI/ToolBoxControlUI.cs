/*
 * Shows a docked tool box of element factories, grouped by configuration section, and inserts the
 * chosen element into the active page's map. When Bind receives a MapObjectToolbox, it subscribes
 * to InsertItem and queues a deferred fill at lowest priority. The fill builds the factories from
 * configuration, hands them the current document and then has the toolbox load them. Dispose
 * undoes Bind: it detaches the document from each factory, empties the groups and unsubscribes.
 * Deleting and restoring the control toggles the document's ObjectViewClosed flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Windows.Forms;

using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.ControlUI
{
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class ToolBoxControlUI : DockingControlUI
    {
        private Controls.MapObjectToolbox m_MapObjectToolbox;

        public ToolBoxControlUI()
        {
            TraceCreation("ToolBoxControlUI()");
        }

        public override System.Type[] DockingFindWindow
        {
            get
            {
                return new Type[] {
                    typeof(Controls.LayerAuswahl),
                    typeof(Controls.InhaltExplorer),
                    typeof(Controls.MapObjectToolbox),
                    typeof(Controls.AnalysenExplorer),
                    typeof(Controls.Tabellenauswahl.Tabellenauswahl),
                    typeof(Controls.ScaleExplorer)
                };
            }
        }
        public override System.Type[] DockingFindZone
        {
            get
            {
                return new Type[] {
                    typeof(Controls.LayerAuswahl),
                    typeof(Controls.InhaltExplorer),
                    typeof(Controls.MapObjectToolbox),
                    typeof(Controls.AnalysenExplorer),
                    typeof(Controls.Tabellenauswahl.Tabellenauswahl),
                    typeof(Controls.ScaleExplorer)
                    };
            }
        }
        public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
        {
            get
            {
                return new Crownwood.DotNetMagic.Docking.State[] {
                        Crownwood.DotNetMagic.Docking.State.DockBottom,
                        Crownwood.DotNetMagic.Docking.State.DockTop
                    };
            }
        }
        public override Crownwood.DotNetMagic.Docking.State DockingState
        {
            get
            {
                return Crownwood.DotNetMagic.Docking.State.DockLeft;
            }
        }
        public override bool DockingAutoHiddenDefault
        {
            get
            {
                return false;
            }
        }

        public override void Bind(BriveVik.Common.ComponentModel.ILTComponent o)
        {
            base.Bind (o);
            // Any other component leaves the field null, so no handler is attached and no fill is
            // queued.
            m_MapObjectToolbox = o as BriveVik.Easymap.Controls.MapObjectToolbox;
            if (m_MapObjectToolbox != null)
            {
                m_MapObjectToolbox.InsertItem += new EventHandler(m_MapObjectToolbox_InsertItem);
                // The deferred fill may run after the control was disposed or before a document
                // exists, so FillFactoryList checks both before doing anything.
                BriveVik.Common.Deferrer.EnqueueDeferredAction(FillFactoryList, BriveVik.Common.Deferrer.Priority.Lowest);
            }
        }

        private void FillFactoryList()
        {
            if (IsDisposed) return;
            // Works on a local copy, so Dispose nulling the field afterwards cannot change the
            // instance used below.
            var mapObjectToolbox = m_MapObjectToolbox;
            if (mapObjectToolbox?.Elements != null)
            {
                var doc = Document;
                if (doc != null)
                {
                    FillFactoryList(mapObjectToolbox.Elements, doc);
                    mapObjectToolbox.LoadElements();
                }
            }
        }

        protected override void  Dispose(bool disposing)
        {
            if (m_MapObjectToolbox != null)
            {
                // Each factory drops its document reference before its group is cleared, so no
                // factory keeps pointing at the document.
                foreach (Dictionary<string, BriveVik.WindowlessComponents.Special.Special.ElementFactory> d in m_MapObjectToolbox.Elements.Values)
                {
                    foreach (BriveVik.WindowlessComponents.Special.Special.ElementFactory f in d.Values)
                    {
                        if (f is IEMDocumentProperty)
                        {
                            ((IEMDocumentProperty)f).Document = null;
                        }
                    }
                    d.Clear();
                }
                // A new delegate for the same method on this instance compares equal, so this
                // removes the handler added in Bind.
                m_MapObjectToolbox.InsertItem -= new EventHandler(m_MapObjectToolbox_InsertItem);
            }
            m_MapObjectToolbox = null;
            base.Dispose(disposing);
        }

        protected override void DeleteControl()
        {
            base.DeleteControl();
            this.Document.DocumentProperties.ObjectViewClosed = true;
        }

        protected override void UndeleteControl()
        {
            base.UndeleteControl();
            this.Document.DocumentProperties.ObjectViewClosed = false;
        }

        /// <summary>
        /// Rebuilds list from scratch: outer keys are the translated keys of the configuration
        /// section, inner keys come from each section's type list, and each value is a new factory
        /// bound to doc when it implements IEMDocumentProperty. Two section keys that translate to
        /// the same text make Dictionary.Add throw.
        /// </summary>
        public static void FillFactoryList(Dictionary<string, Dictionary<string, BriveVik.WindowlessComponents.Special.Special.ElementFactory>> list, EMDocument doc)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            list.Clear();

            NameValueCollection sections = (NameValueCollection)ConfigurationManager.GetSection("BriveVik.Easymap.App.Factories");

            foreach (String key in sections.Keys)
            {
                Dictionary<string, BriveVik.WindowlessComponents.Special.Special.ElementFactory> l =
                    new Dictionary<string, BriveVik.WindowlessComponents.Special.Special.ElementFactory>();
                Dictionary<string, Type> tl = Common.Registry.Registry.GetSectionTypeList(sections[key], true);

                foreach (KeyValuePair<string, Type> singleSection in tl)
                {
                    BriveVik.WindowlessComponents.Special.Special.ElementFactory f =
                        (BriveVik.WindowlessComponents.Special.Special.ElementFactory)Activator.CreateInstance(singleSection.Value);

                    if (f is IEMDocumentProperty)
                    {
                        ((IEMDocumentProperty)f).Document = doc;
                    }

                    String ownKey = singleSection.Key;
                    l.Add(ownKey, f);
                }
                list.Add(BriveVik.Common.Configuration.Translator.Current.Value.Translate(key), l);
            }
        }

        private void m_MapObjectToolbox_InsertItem(object sender, EventArgs e)
        {
            BriveVik.WindowlessComponents.Special.Special.ElementFactory f = sender as BriveVik.WindowlessComponents.Special.Special.ElementFactory;
            if (f == null) return;

            try
            {
                // The target is resolved through the currently active page at the moment the item
                // is chosen; a factory that refuses the target inserts nothing.
                if(f.CanInsertInto(Document.Form.ActivePage.MapContainer.Zeichenflaeche))
                    f.CreateAndInsert(Document.Form.ActivePage.MapContainer.Zeichenflaeche);
            }
            catch (Exception ex)
            {
                // Insert failures, including a missing document or page, are logged instead of
                // being propagated out of the event handler.
                Common.Logging.TraceHelper.TraceError(ex, true);
            }
        }
    }
}
