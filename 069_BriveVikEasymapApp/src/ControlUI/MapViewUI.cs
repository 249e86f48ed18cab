/*
 * Connects one map view control to the application's document and main window. Bind takes over the
 * view: it hides the view's own print entries, optionally empties its menus and toolbars, installs
 * the document's delete and navigation hooks, and subscribes to the view's events. Dispose undoes
 * the same subscriptions in mirror order. Between the two, Activate and Deactivate hook the main
 * menu's Edit, View and Insert drop-downs. The event handlers pass copy, paste, status text,
 * shortcut keys and command creation from the view on to the document's commands and status bar.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Winforms.Help;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.Easymap.App.MainFormCommands;
using BriveVik.Easymap.App.MainFormCommands.Edit;
using BriveVik.Easymap.App.MenuSupport;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.MapView_.Commands.Edit;
using BriveVik.Maps.Providers;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Mouse.Selektion;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace BriveVik.Easymap.App.ControlUI
{
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class MapViewUI : TabControlUI
    {
        #region <--- private members --->
        /// <summary>
        /// The view bound in Bind and cleared to null in Dispose; it is null before the first Bind,
        /// which is why most handlers check it first.
        /// </summary>
        private BriveVik.Easymap.Controls.MapView m_MapView;
        #endregion

        /// <summary>
        /// Parameterless construction leaves Document unset, so Bind's document-dependent steps
        /// such as InitLineal return early until a document is assigned.
        /// </summary>
        public MapViewUI() : base()
        {
            TraceCreation("MapViewUI()");

            InitializeComponent();
        }

        public MapViewUI(EMDocument doc) : base()
        {
            TraceCreation("MapViewUI(document doc)");
            Document = doc;
            InitializeComponent();
        }

        public MapViewUI(IContainer Container)
        {
            InitializeComponent();
        }

        protected override bool InsertTabImages() => false;

        /// <summary>
        /// Detaches a menu item from its parent drop-down and disposes it. A top-level item, whose
        /// OwnerItem is not a ToolStripMenuItem, is left in place and the method returns false.
        /// </summary>
        bool RemoveMenuItem(ToolStripMenuItem mi)
        {
            ToolStripMenuItem owner = mi.OwnerItem as ToolStripMenuItem;
            if (owner == null) return false;
            owner.DropDownItems.Remove(mi);
            mi.Dispose();
            return true;
        }

        /// <summary>
        /// Takes over the given component, which must be a MapView; any other type leaves m_MapView
        /// null and the next line throws.
        /// </summary>
        public override void Bind(ILTComponent o)
        {
            m_MapView = o as BriveVik.Easymap.Controls.MapView;

            // The view's own print, print preview and page setup entries lose their commands and
            // are hidden, so printing goes through the main window instead.
            m_MapView.toolPrint.Command = null;
            m_MapView.toolPrint.Visible = false;
            m_MapView.toolPrint.MergeAction = MergeAction.Append;
            m_MapView.toolPrintPreview.Command = null;
            m_MapView.toolPrintPreview.Visible = false;
            m_MapView.toolPrintPreview.MergeAction = MergeAction.Append;
            m_MapView.mnuPrint.Command = null;
            m_MapView.mnuPrint.Visible = false;
            m_MapView.mnuPrint.MergeAction = MergeAction.Append;
            m_MapView.mnuPrintPreview.Command = null;
            m_MapView.mnuPrintPreview.Visible = false;
            m_MapView.mnuPrintPreview.MergeAction = MergeAction.Append;
            m_MapView.mnuPageSetup.Command = null;
            m_MapView.mnuPageSetup.Visible = false;
            m_MapView.mnuPageSetup.MergeAction = MergeAction.Append;
            // With common map view menu items on, the three print entries are also removed from
            // their menus, and then every menu and toolbar of the view is emptied.
            if (MenuSupport.MenuSupport.UseCommonMapViewMenuItems)
            {
                RemoveMenuItem(m_MapView.mnuPrint);
                RemoveMenuItem(m_MapView.mnuPrintPreview);
                RemoveMenuItem(m_MapView.mnuPageSetup);
            }
            if (MenuSupport.MenuSupport.UseCommonMapViewMenuItems)
                DisposeUnusedMapviewMenus();

            // The selection-target filter is cleared while the base class binds and is installed
            // again further down, after the other hooks are in place.
            m_MapView.FilterShowInSelectionTargetDropDown = null;
            // The status handler is removed before it is added again below, so binding the same
            // view again keeps a single status subscription.
            m_MapView.StatusChanged -= new BriveVik.Easymap.Controls.MapView_.StatusChangedEventHandler(mapView_StatusChanged);

            base.Bind(o);

            // Deletion and object navigation from the view are routed to the document; Dispose
            // sets them back to null and to the view itself.
            m_MapView.DeleteObjectProc = DeleteObjects;
            m_MapView.ObjectNavigator = Document;
            AttachZeichenflaeche();

            AmbientColorTheming.ApplyColorScheme(m_MapView, ApplyColorSchemeArgs.ThemedControlDefault(m_MapView));

            m_MapView.Changed += new LTComponentChangedEventHandler(m_MapView_Changed);
            m_MapView.Copy += m_MapView_Copy;
            m_MapView.Paste += m_MapView_Paste;
            m_MapView.PasteDataAvailable += m_MapView_PasteUpdateHandler;
            m_MapView.StatusChanged += new BriveVik.Easymap.Controls.MapView_.StatusChangedEventHandler(mapView_StatusChanged);
            m_MapView.ServiceProvider = this;
            m_MapView.CommandRequired += m_MapView_CommandRequired;
            m_MapView.UpdateCommandsRequired += m_MapView_UpdateCommandsRequired;
            SetElementFactoriesForCommands(true);

            m_MapView.RegisteredShortcuts.AfterPerformKeyDown += RegisteredShortcuts_AfterPerformKeyDown;

            m_MapView.Lineal.EnabledChanged += Lineal_EnabledChanged;
            m_MapView.EditControlCreated += mapView_EditControlCreated;

            m_MapView.FilterShowInSelectionTargetDropDown = FilterShowInSelectionTargetDropDown;

            Control ctrl = Control as Control;
            if (ctrl != null)
                ctrl.HelpRequested += ctrl_HelpRequested;

            // The ruler state is copied from the other open map views only after all handlers are
            // attached.
            InitLineal();
        }

        protected override void Dispose(bool disposing)
        {
            if (LTComponent.ShouldTraceDispose)
                Trace.TraceInformation("MapViewUI.Dispose()");

            //Hinweis: Wenn MapView dispose wird, stapeln sich immer die interne Timer -> das sollte vermieden werden
            if (m_MapView != null)
            {
                // Painting is switched off first, so the map container does no more drawing while
                // the handlers are being taken down.
                if (m_MapView.MapContainer != null)
                {
                    m_MapView.MapContainer.EnablePaint = false;
                }

                m_MapView.DeleteObjectProc = null;
                m_MapView.ObjectNavigator = m_MapView;
                DetachZeichenflaeche();

                m_MapView.Changed -= new LTComponentChangedEventHandler(m_MapView_Changed);
                m_MapView.Copy -= m_MapView_Copy;
                m_MapView.Paste -= m_MapView_Paste;
                m_MapView.PasteDataAvailable -= m_MapView_PasteUpdateHandler;
                m_MapView.StatusChanged -= new BriveVik.Easymap.Controls.MapView_.StatusChangedEventHandler(mapView_StatusChanged);
                m_MapView.ServiceProvider = null;
                m_MapView.UpdateCommandsRequired -= m_MapView_UpdateCommandsRequired;
                m_MapView.CommandRequired -= m_MapView_CommandRequired;
                SetElementFactoriesForCommands(false);
                m_MapView.RegisteredShortcuts.AfterPerformKeyDown -= RegisteredShortcuts_AfterPerformKeyDown;
                if (m_MapView.Lineal != null)
                    m_MapView.Lineal.EnabledChanged -= Lineal_EnabledChanged;
                m_MapView.EditControlCreated -= mapView_EditControlCreated;

                Control ctrl = Control as Control;
                if (ctrl != null)
                    ctrl.HelpRequested -= ctrl_HelpRequested;
            }
            // Listeners created for island display commands live until this point and are disposed
            // here, whether or not a view was bound.
            if (_etablishedListeners != null)
            {
                foreach (InseldarstellungCommandManager.InseldarstellungCommandListener icl in _etablishedListeners)
                {
                    icl.Dispose();
                }
                _etablishedListeners = null;
            }
            m_MapView = null;

            base.Dispose(disposing);
        }
        /// <summary>
        /// Clears one item: it drops the command if the item is command-bound, drops the image, and
        /// hides the item.
        /// </summary>
        private static void EmptyToolstripItem(ToolStripItem itm)
        {
            ICommandBoundToolstripItem cbtsi = itm as ICommandBoundToolstripItem;
            if (cbtsi != null)
                cbtsi.Command = null;
            if (itm.Image != null)
                itm.Image = null;
            itm.Visible = false;
        }
        /// <summary>
        /// Walks the item tree depth first, so each drop-down's children are emptied before the
        /// drop-down item itself.
        /// </summary>
        private static void EmptyToolstripItems(ToolStripItemCollection itms)
        {
            foreach (ToolStripItem itm in itms)
            {
                ToolStripDropDownItem ddi = itm as ToolStripDropDownItem;
                if (ddi != null)
                    EmptyToolstripItems(ddi.DropDownItems);
                EmptyToolstripItem(itm);
            }
        }
        /// <summary>
        /// Hides every toolbar of the view and empties its items, with layout suspended while the
        /// items change. The menu strip is handled the same way only when it exists and common map
        /// view menu items are on.
        /// </summary>
        private void DisposeUnusedMapviewMenus()
        {
            foreach (ToolStrip tstp in m_MapView.ToolStrips)
            {
                tstp.SuspendLayout();
                tstp.Visible = false;
                EmptyToolstripItems(tstp.Items);
                tstp.ResumeLayout();
                tstp.PerformLayout();
            }
            MenuStrip mstp = m_MapView.MenuStrip;
            if (mstp != null && MenuSupport.MenuSupport.UseCommonMapViewMenuItems)
            {
                mstp.Visible = false;
                mstp.SuspendLayout();
                EmptyToolstripItems(mstp.Items);
                mstp.ResumeLayout();
                mstp.PerformLayout();
            }
        }
        /// <summary>
        /// Makes this view the active page of the document form before the base activation. The
        /// cast requires Control to be a MapView.
        /// </summary>
        public override bool ActivateControl()
        {
            if (Document?.Form != null)
                Document.Form.ActivePage = (BriveVik.Easymap.Controls.MapView)Control;

            return base.ActivateControl();
        }
        /// <summary>
        /// Removes the drawing-area change handler. Each guard returns quietly when the view, its
        /// container or its drawing area is missing.
        /// </summary>
        internal void DetachZeichenflaeche()
        {
            if (m_MapView == null) return;
            if (m_MapView.MapContainer == null) return;
            if (m_MapView.MapContainer.Zeichenflaeche == null) return;
            m_MapView.MapContainer.Zeichenflaeche.Changed -= new LTComponentChangedEventHandler(Zeichenflaeche_Changed);
        }
        /// <summary>
        /// Counterpart of DetachZeichenflaeche with the same guards. It also hands the document's
        /// performance monitor to the map container, but only when a drawing area exists.
        /// </summary>
        internal void AttachZeichenflaeche()
        {
            if (m_MapView == null) return;
            if (m_MapView.MapContainer == null) return;
            if (m_MapView.MapContainer.Zeichenflaeche == null) return;

            m_MapView.MapContainer.Zeichenflaeche.Changed += new LTComponentChangedEventHandler(Zeichenflaeche_Changed);
            if (Document != null)
                m_MapView.MapContainer.PerformanceMonitor = Document.PerformanceMonitor;
        }

        void ctrl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            #region logging

            LogHelpRequested();

            #endregion

            (Control as Control).DoShowHelp();
        }

        /// <summary>
        /// Gives every edit control created by the view the same color theme and toolstrip renderer
        /// as the rest of the view.
        /// </summary>
        void mapView_EditControlCreated(object sender, EditControlCreatedArgs e)
        {
            Control ctrl = e.EditControl as Control;
            if (ctrl == null) return;

            AmbientColorTheming.ApplyColorScheme(ctrl, ApplyColorSchemeArgs.ThemedControlDefault(ctrl));
            ToolstripHelper.ApplyRenderer(ThemedToolstripRenderer.Instance(ToolstripModes.FormControls), ctrl, true, true);
        }

        /// <summary>
        /// Re-entrancy flag for Lineal_EnabledChanged. The loop there also sets this view's own
        /// ruler, which would otherwise call the handler again.
        /// </summary>
        bool m_LinealEnabledChanging;

        /// <summary>
        /// Switching the ruler in one map view switches it in every map view of the document. For
        /// example, turning it off here sets Enabled to false on each view's ruler.
        /// </summary>
        void Lineal_EnabledChanged(object sender, EventArgs e)
        {
            if (Document == null || m_MapView == null || m_LinealEnabledChanging)
                return;

            m_LinealEnabledChanging = true;
            try
            {
                bool enabled = ((Lineal)sender).Enabled;
                List<ILTComponent> list = Document.FindTypedObject(typeof(BriveVik.Easymap.Controls.MapView), false);
                foreach (BriveVik.Easymap.Controls.MapView m in list)
                {
                    m.Lineal.Enabled = enabled;
                }
            }
            finally
            {
                m_LinealEnabledChanging = false;
            }
        }
        /// <summary>
        /// A new view shows the ruler when at least one existing map view shows it. For example,
        /// with two views, one with the ruler on, the result is true; with no views found, the
        /// ruler stays off.
        /// </summary>
        void InitLineal()
        {
            if (Document == null || m_MapView == null) return;

            bool enabled = false;
            List<ILTComponent> list = Document.FindTypedObject(typeof(BriveVik.Easymap.Controls.MapView), false);
            foreach (BriveVik.Easymap.Controls.MapView m in list)
            {
                if (m.Lineal.Enabled)
                    enabled = true;
            }
            m_MapView.Lineal.Enabled = enabled;
        }

        /// <summary>
        /// The tab page title follows the view caption. Only data changes update it.
        /// </summary>
        void m_MapView_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (m_TabPage != null)
            {
                //Wenn Geometrieänderungen PropertyChanged-Ereignisse anstoßen, kommt es zur Rekursion
                //-> daher nur auf Datenänderung reagieren.
                if (e.Category == ChangeCategory.Data)
                    m_TabPage.Title = m_MapView.Caption;
            }
        }
        /// <summary>
        /// The view caption is taken from the drawing area's caption. Only data changes update it,
        /// and nothing happens without a container.
        /// </summary>
        void Zeichenflaeche_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (m_MapView == null) return;
            if (m_MapView.MapContainer == null) return;

            if (m_MapView.MapContainer.Zeichenflaeche != null)
            {
                //Wenn Geometrieänderungen PropertyChanged-Ereignisse anstoßen, kommt es zur Rekursion
                //-> daher nur auf Datenänderung reagieren.
                if (e.Category == ChangeCategory.Data)
                    this.m_MapView.Caption = this.m_MapView.MapContainer.Zeichenflaeche.Caption;
            }
        }

        /// <summary>
        /// Each time the menus open, the view refreshes its enable states. This needs the main menu
        /// to contain items named mnuEdit, mnuView and mnuInsert, because a missing one leaves itm
        /// null.
        /// </summary>
        public override void Activate()
        {
            base.Activate();

            ToolStripMenuItem itm = Document.MainForm.MenuStrip.Items["mnuEdit"] as ToolStripMenuItem;
            itm.DropDownOpening += itm_DropDownOpening;
            itm = Document.MainForm.MenuStrip.Items["mnuView"] as ToolStripMenuItem;
            itm.DropDownOpening += itm_DropDownOpening;
            itm = Document.MainForm.MenuStrip.Items["mnuInsert"] as ToolStripMenuItem;
            itm.DropDownOpening += itm_DropDownOpening;
        }
        /// <summary>
        /// Removes the same three handlers. Activate and Deactivate have to alternate, otherwise a
        /// handler is added twice or removed when it was never added.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            ToolStripMenuItem itm = Document.MainForm.MenuStrip.Items["mnuEdit"] as ToolStripMenuItem;
            itm.DropDownOpening -= itm_DropDownOpening;
            itm = Document.MainForm.MenuStrip.Items["mnuView"] as ToolStripMenuItem;
            itm.DropDownOpening -= itm_DropDownOpening;
            itm = Document.MainForm.MenuStrip.Items["mnuInsert"] as ToolStripMenuItem;
            itm.DropDownOpening -= itm_DropDownOpening;

            // Releasing temporary map objects is queued rather than done at once;
            // ReleaseTemporaryStuff checks again at run time that the view, container and root
            // still exist.
            Deferrer.EnqueueDeferredAction(() => ReleaseTemporaryStuff());
        }
        void ReleaseTemporaryStuff()
        {
            if (m_MapView == null || m_MapView.MapContainer == null || m_MapView.MapContainer.Root == null) return;
            m_MapView.MapContainer.CheckReleaseTemporaryObjects();
        }
        void itm_DropDownOpening(object sender, EventArgs e)
        {
            if (m_MapView != null)
                m_MapView.CheckMenuEnableState();
        }

        /// <summary>
        /// Deletes through the document helper while a wait indicator is shown for the control. It
        /// returns true in every case that does not throw.
        /// </summary>
        bool DeleteObjects(ILTComponent[] cmps)
        {
            using (new PleaseWait(Control as IWin32Window))
            {
                DocumentHelper.DeleteComponents(Document, cmps);
            }
            return true;
        }

        #region <--- Overrides --->
        protected override bool WantsFreezeUIEvents()
        {
            return true;
        }
        /// <summary>
        /// The base freeze runs first, then the view's Enabled and paint states are saved into the
        /// context and both are switched off.
        /// </summary>
        protected override void OnBeginFreezeUI(FreezeUIContext context)
        {
            base.OnBeginFreezeUI(context);
            if (m_MapView != null)
            {
                // The keys are the view name plus a suffix. For example, a view named map1 stores
                // map1.Enabled and map1.EnablePaint, so several views can share one context.
                context.Properties[m_MapView.Name + ".Enabled", true] = m_MapView.Enabled;
                m_MapView.Enabled = false;

                context.Properties[m_MapView.Name + ".EnablePaint", true] =
                    m_MapView.MapContainer.EnablePaint;
                m_MapView.MapContainer.EnablePaint = false;
            }
        }
        /// <summary>
        /// Restores the two saved states before the base end-freeze runs, which keeps the reverse
        /// order of OnBeginFreezeUI.
        /// </summary>
        protected override void OnEndFreezeUI(FreezeUIContext context)
        {
            if (m_MapView != null)
            {
                m_MapView.Enabled = context.Properties[m_MapView.Name + ".Enabled", true];
                m_MapView.MapContainer.EnablePaint = context.Properties[m_MapView.Name + ".EnablePaint", true];
            }
            base.OnEndFreezeUI(context);
        }
        #endregion

        #region Event handler

        #region <---       Mapview Event Handler       --->
        /// <summary>
        /// Passes only the changed parts to the main window status bar: the text, and the mouse
        /// position into the label named toolStatusMouseInfo.
        /// </summary>
        void mapView_StatusChanged(object sender, BriveVik.Easymap.Controls.MapView_.StatusChangedEventArgs e)
        {
            if (e.TextModified)
                Document?.MainForm?.StatusBar?.SetText(e.Text);
            if (e.PositionModified)
                Document?.MainForm?.StatusBar?.SetLabelText(e.Position, "toolStatusMouseInfo");
        }
        /// <summary>
        /// Refreshes the main toolbar and marks the request handled, so the view does not fall back
        /// to its own update.
        /// </summary>
        void m_MapView_UpdateCommandsRequired(object sender, UpdateCommandArgs e)
        {
            Document.MainForm.UpdateToolbar();
            e.Handled = true;
        }
        /// <summary>
        /// Listeners for island display commands created in m_MapView_CommandRequired, created on
        /// first use and disposed in Dispose.
        /// </summary>
        List<InseldarstellungCommandManager.InseldarstellungCommandListener> _etablishedListeners;
        private void AttachInseldarstellungCommandListener(InseldarstellungCommand cmd)
        {
            if (_etablishedListeners == null)
                _etablishedListeners = new List<InseldarstellungCommandManager.InseldarstellungCommandListener>();
            _etablishedListeners.Add(new InseldarstellungCommandManager.InseldarstellungCommandListener(Document, cmd));
        }
        /// <summary>
        /// Builds commands the view asks for. An edit-properties request becomes a document-aware
        /// command built from the first construction argument, which must be an enumerable of
        /// objects.
        /// </summary>
        void m_MapView_CommandRequired(object sender, BriveVik.Easymap.Controls.MapView.CommandRequiredEventArgs e)
        {
            if (e.RequiredCommandType == typeof(BriveVik.Easymap.Controls.MapViewHelper.CommandEditProperties))
            {
                IEnumerable<object> cmps = e.ConstructionArgs[0] as IEnumerable<object>;
                if (cmps == null)
                    throw new ArgumentException("e.ConstructionArgs enthalten nicht erwartete Daten");
                EMCommandEditProperties cmd = new EMCommandEditProperties(cmps);
                cmd.Document = Document;
                e.CommandObject = cmd as ICommand;
            }
            // An island display command is created by reflection from the requested type and
            // arguments if no command was supplied. A listener is then registered for it so that
            // it is tied to the document.
            if (e.RequiredCommandType.IsSubclassOf(typeof(InseldarstellungCommand)))
            {
                if (e.CommandObject == null)
                {
                    e.CommandObject = Activator.CreateInstance(e.RequiredCommandType, e.ConstructionArgs) as ICommand;
                }
                InseldarstellungCommand icmd = e.CommandObject as InseldarstellungCommand;
                if (icmd != null)
                {
                    AttachInseldarstellungCommandListener(icmd);
                }
            }
        }

        #endregion
        #region <---       XML-Serialisierung       --->
        /// <summary>
        /// Writes the base class content through the helper. This class adds no XML content of its
        /// own, and ReadXml reads it back the same way.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper hlp = new LTXmlWriterHelper(writer);
            hlp.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        public override XmlSchema GetSchema()
        {
            return null;
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper hlp = new LTXmlReaderHelper(reader);
            hlp.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }
        #endregion

        void mnuTestClick(object sender, EventArgs e)
        {
            MessageBox.Show(this.Document.Form, "Test");
        }

        /// <summary>
        /// Returns the component's position among its parent's children. A root component gives 0,
        /// the same as a first child.
        /// </summary>
        private static int GetWcOrder(WindowlessComponent wc)
        {
            if (wc.Parent == null) return 0;
            return wc.Parent.Childs.IndexOf(wc);
        }

        /// <summary>
        /// Copies through the main form's copy command fixed to this view. It runs only if the
        /// command reports enabled after an update, and the command is disposed once the awaited
        /// run ends.
        /// </summary>
        private async void m_MapView_Copy(object sender, EventArgs e)
        {
            using (EditCopyCommand cmd = new EditCopyCommand(null))
            {
                cmd.Form = Document.MainForm as MainForm;
                cmd.FixedMapView = m_MapView;
                cmd.Update(Document.Form);
                if (!cmd.Enabled) return;
                await cmd.ExecuteAsync();
            }
        }

        /// <summary>
        /// Reports paste availability by updating a paste command fixed to this view and passing on
        /// its Enabled state, without executing it.
        /// </summary>
        private void m_MapView_PasteUpdateHandler(object sender, BriveVik.Easymap.Controls.MapView.PasteAvailableArgs e)
        {
            using (EditPasteCommand cmd = new EditPasteCommand(null))
            {
                cmd.Form = Document.MainForm as MainForm;
                cmd.FixedMapView = m_MapView;
                cmd.Update(Document.Form);
                e.DataForPasteAvailable = cmd.Enabled;
            }
        }

        /// <summary>
        /// Pastes in the default format, or lets the user pick a format through the paste-contents
        /// command.
        /// </summary>
        private async void m_MapView_Paste(object sender, BriveVik.Easymap.Controls.MapView.PasteEventArgs e)
        {
            if (e.PasteDefaultFormat)
                await PasteDefaultAsync();
            else
                await PasteSelectFormatAsync();
        }

        /// <summary>
        /// Same pattern as copy: update, check Enabled, then await execution inside the using
        /// block.
        /// </summary>
        private async Task PasteDefaultAsync()
        {
            using (EditPasteCommand cmd = new EditPasteCommand(null))
            {
                cmd.Form = Document.MainForm as MainForm;
                cmd.FixedMapView = m_MapView;
                cmd.Update(Document.Form);
                if (!cmd.Enabled) return;
                await cmd.ExecuteAsync();
            }
        }

        private async Task PasteSelectFormatAsync()
        {
            using (EditPasteContentsCommand cmd = new EditPasteContentsCommand(null))
            {
                cmd.Form = Document.MainForm as MainForm;
                cmd.FixedMapView = m_MapView;
                cmd.Update(Document.Form);
                if (!cmd.Enabled) return;
                await cmd.ExecuteAsync();
            }
        }

        /// <summary>
        /// Within a compound layer only the main child is offered as a selection target. For
        /// example, with three children and MainChildIndex 1, only the child at index 1 passes. A
        /// container with no parent, or one whose parent is not a compound layer, always passes.
        /// </summary>
        private static bool FilterShowInSelectionTargetDropDown(WindowlessContainer con)
        {
            GeographicLayer gl = con as GeographicLayer;
            CompoundLayer cl = con.Parent as CompoundLayer;
            if (cl != null)
                return cl.Childs.IndexOf(con) == cl.MainChildIndex;
            return !(con.Parent is CompoundLayer) || con.Parent.Childs.IndexOf(con) == 0;
        }

        /// <summary>
        /// Runs only for keys the view left unhandled, then tries the plugins' registered commands
        /// in order.
        /// </summary>
        private void RegisteredShortcuts_AfterPerformKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled) return;
            foreach (EMRegisteredCommand rc in BriveVik.Easymap.App.EMApplication.Current.Plugins.RegisteredCommands)
            {
                //Die Ctrl-Taste liefert den Wert 0x11 = 17 -> wird aber nicht von Hotkey behandelt:
                //e.Modifiers == 131072 und e.KeyCode == Keys.ControlKey ist für sich ungültig!
                if (rc.ShortcutKeys != Keys.None && rc.ShortcutKeys == (e.KeyCode | e.Modifiers))
                {
                    // A command whose shortcut matches, for example Ctrl+Shift+K, is first
                    // updated. Only if it is then enabled does it take the key and stop the
                    // search; a disabled match lets later commands try the same keys.
                    rc.FireUpdateCommand(m_MapView, Document);
                    if (rc.Enabled)
                    {
                        e.Handled = true;
                        rc.FireCommand(m_MapView, Document);
                        //Achtung: Command kann disposed sein und damit ein Null-Objekt liefern.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only measure-distance commands get an image factory. Binding installs a delegate that
        /// builds a new factory for the document, with browsing for images off, on each call;
        /// unbinding clears it.
        /// </summary>
        private void SetElementFactoriesForCommands(bool bind)
        {
            foreach (Command cmd in m_MapView.Commands)
            {
                CommandStartMeasureDistanceMode cmdSMDM = cmd as CommandStartMeasureDistanceMode;
                if (cmdSMDM != null)
                {
                    if (bind == false)
                        cmdSMDM.ImageFactoryProvider = null;
                    else
                        cmdSMDM.ImageFactoryProvider = delegate
                    {
                        return new ImageFactory() { Document = Document, BrowseForImage = false };
                    };
                }
            }
        }
        #endregion

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        ///  Erforderliche Methode für die Designerunterstützung. 
        ///  Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
