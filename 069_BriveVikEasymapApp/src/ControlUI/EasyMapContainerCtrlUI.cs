/*
 * Connects an EasyMapContainerCtrl to the document by subscribing, in Bind, to the control's
 * component, paper, item collection, paint and help events, and unsubscribing in Dispose. Property
 * changes and the insertion, removal and movement of windowless components become entries on the
 * document's undo manager. The ComponentActionStarted handler opens and closes undo containers
 * around actions and counts the actions whose changes go unrecorded. The current paper gets drag,
 * drop, double-click and right-click handlers plus two page commands, and when the paper is
 * replaced they move from the old paper to the new one. Drops turn data objects into element
 * factories that insert at the drop point, and drags started on the map wrap the dragged
 * components in factories. A right mouse-up may reselect the object under the cursor, draw its
 * selection directly and show a context menu whose closing restores normal selection drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.Help;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Diagnostics;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using BriveVik.Easymap.App.ClipboardFormats;
using BriveVik.Common.EventHandlers;

namespace BriveVik.Easymap.App.ControlUI
{
    using SpecialCommands.PaperCommands;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;
    using Paper = BriveVik.WindowlessComponents.Special.Predefined.Paper;
    using GeographicLayer = BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;

    /// <summary>
    /// Displays a deviceindependent drawing sheet.
    /// </summary>
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    public class EasyMapContainerCtrlUI : BaseControlUI
    {
        #region ctr
        public EasyMapContainerCtrlUI()
        {
            TraceCreation("EasyMapContainerCtrlUI()");
            // This only creates the components container; all other wiring waits for Bind.
            InitializeComponent();
        }
        #endregion

        #region Read/Write
        /// <include file='uidoc.xml' path='BaseControlUI/ReadXml/node()'/>
        public override void ReadXml(XmlReader reader)
        {
            // This class has no elements of its own, so the helper hands every element to the base
            // class reader.
            LTXmlReaderHelper h = new LTXmlReaderHelper(reader);
            h.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <include file='uidoc.xml' path='BaseControlUI/WriteXml/node()'/>
        public override void WriteXml(XmlWriter writer)
        {
            // Only the base class content is written, matching ReadXml, which reads nothing of its
            // own.
            LTXmlWriterHelper h = new LTXmlWriterHelper(writer);
            h.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }
        #endregion

        #region Implementierung BaseControlUI-Klasse

        /// <summary>
        /// The bound control is set by Bind and set to null at the end of Dispose; the event
        /// handlers below dereference it without checking.
        /// </summary>
        private EasyMapContainerCtrl m_ec = null;
        /// <summary>
        /// This field is static, so one value is shared by every instance. It holds the name of the
        /// component removed last, so that AddInsertUndo can mark a re-insertion of that same name
        /// as the undo of a delete.
        /// </summary>
        private static string m_LastRemovedComponentName = null;

        /// <summary>
        /// This is created on the first context menu in Zeichenflaeche_MouseUp and disposed in
        /// Dispose.
        /// </summary>
        private BriveVik.Easymap.App.ControlUI.ContextMenus.ContextMenuLifetimeManager _MapViewContextMenuLifetimeMgr;


        public override void Bind(ILTComponent o)
        {
            // The cast throws if o is some other component type. Every later line in Bind relies
            // on m_ec being set here.
            m_ec = (EasyMapContainerCtrl)o;
            if (m_ec != null)
            {
                // Each Bind gives the control a new EMAppFactory, built from the current Document
                // and the control itself.
                m_ec.Factory = new BriveVik.Easymap.App.Factories.EMAppFactory(Document, m_ec);
            }

            base.Bind(o);

            m_ec.ComponentChanged += m_ec_ComponentChanged;
            m_ec.ComponentActionStarted += ec_ComponentActionStarted;
            // Only the paper present now is attached here; later replacements are followed by the
            // Before/After Zeichenflaeche events subscribed below.
            AttachZeichenflaeche(m_ec.Zeichenflaeche);
            m_ec.StartDragDropRequested += m_ec_StartDragDropRequested;

            m_ec.BeforeZeichenflaecheChanged += m_ec_BeforeZeichenflaecheChanged;
            m_ec.AfterZeichenflaecheChanged += m_ec_AfterZeichenflaecheChanged;

            // When asynchronous data binding finishes, painting is switched on in
            // DataBindingManager_AsyncDataBindFinished.
            Document.DataBindingManager.AsyncDataBindFinished += DataBindingManager_AsyncDataBindFinished;
            // Item add, remove and move events are turned into undo entries by the
            // WindowlessComponents* handlers.
            m_ec.Items.ItemAdded += WindowlessComponentsAdded;
            m_ec.Items.ItemRemoved += WindowlessComponentsRemoved;
            m_ec.Items.ItemMoved += WindowlessComponentsMoved;

            m_ec.HelpRequested += ctrl_HelpRequested;

            // These two events bracket each content paint, so the performance monitor times it.
            m_ec.BeforePaintContent += EcBeforePaintContent;
            m_ec.AfterPaintContent += EcAfterPaintContent;
        }

        void ctrl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The request is logged first, then the control shows its own help.
            DockingControlUI.LogHelpRequested();

            m_ec.DoShowHelp();
        }

        void EcBeforePaintContent(object sender, EventArgs e)
        {
            // The timing is skipped when there is no document or no monitor; BeginAction and
            // EndAction use the same section and must stay paired.
            if (Document != null && Document.PerformanceMonitor != null)
            {
                Document.PerformanceMonitor.BeginAction(PerformanceSections.PaintContent);
            }
        }

        void EcAfterPaintContent(object sender, EventArgs e)
        {
            if (Document != null && Document.PerformanceMonitor != null)
            {
                Document.PerformanceMonitor.EndAction(PerformanceSections.PaintContent);
            }
        }

        void m_ec_BeforeZeichenflaecheChanged(object sender, PaperBasedContainerCtrl.ZeichenflaecheChangedEventArgs e)
        {
            // The '$' prefix marks an internal action, as in ec_ComponentActionStarted. The
            // container opened here spans the paper swap.
            Document.UndoManager.BeginContainer("$Ersetzen der Zeichenfläche", null);
        }

        void m_ec_AfterZeichenflaecheChanged(object sender, PaperBasedContainerCtrl.ZeichenflaecheChangedEventArgs e)
        {
            // The container opened before the swap is cancelled rather than ended, so the
            // replacement itself is not kept as an undoable step.
            Document.UndoManager.CancelContainer();

            // Detaching first stops the old paper from raising events into this class and disposes
            // its commands before the new paper is wired.
            DetachZeichenflaeche(e.OldZeichenflaeche);
            AttachZeichenflaeche(e.NewZeichenflaeche);
        }

        private void AttachZeichenflaeche(Paper p)
        {
            // A missing paper is ignored, so Bind and the paper-change event work with no paper at
            // all.
            if (p == null)
                return;
            p.MouseUp += Zeichenflaeche_MouseUp;
            p.DragOver += Zeichenflaeche_DragOver;
            p.DragDrop += Zeichenflaeche_DragDrop;
            p.DblClick += Zeichenflaeche_DblClick;

            // Two commands are added on each attach. DetachZeichenflaeche disposes and clears the
            // paper's whole command collection, not just these two.
            p.Commands.Add(new BriveVik.Easymap.App.ControlUI.SpecialCommands.PaperCommands.CommandUseZoomautomatik(p));
            p.Commands.Add(new BriveVik.Easymap.App.ControlUI.SpecialCommands.PaperCommands.CommandPageSetup(p, Document));

            var e = p as Easymap.Controls.WindowlessComponents.EMPaper;
            // When property editing goes through the property view, an EMPaper has
            // IncludePaperPageSettings switched off; other paper types are left unchanged.
            if (e != null && BriveVik.Easymap.App.ControlUI.CommonCommands.EMCommandEditProperties.UsePropertyView)
            {
                e.IncludePaperPageSettings = false;
            }
        }

        private void DetachZeichenflaeche(Paper p)
        {
            if (p == null)
                return;
            p.MouseUp -= Zeichenflaeche_MouseUp;
            p.DragOver -= Zeichenflaeche_DragOver;
            p.DragDrop -= Zeichenflaeche_DragDrop;
            p.DblClick -= Zeichenflaeche_DblClick;

            // The commands are disposed while the collection still holds them, then removed.
            p.Commands.Dispose();
            p.Commands.Clear();
        }

        /// <include file='uidoc.xml' path='BaseControlUI/Dispose/node()'/>
        protected override void Dispose(bool disposing)
        {
            // The highlight-pen event is static, and a static subscription would keep this
            // instance reachable, so it is removed first.
            WindowlessHostControl.DefaultHighlightPenChanged -= DefaultHighlightPenChanged;

            if (m_ec != null)
            {
                m_ec.BeforePaintContent -= EcBeforePaintContent;
                m_ec.AfterPaintContent -= EcAfterPaintContent;

                // Document is dereferenced here without a null check; only its DataBindingManager
                // is checked.
                if (Document.DataBindingManager != null)
                {
                    Document.DataBindingManager.AsyncDataBindFinished -= DataBindingManager_AsyncDataBindFinished;
                };

                m_ec.ComponentChanged -= m_ec_ComponentChanged;
                m_ec.ComponentActionStarted -= ec_ComponentActionStarted;

                if (m_ec.Items != null)
                {
                    m_ec.Items.ItemAdded -= WindowlessComponentsAdded;
                    m_ec.Items.ItemRemoved -= WindowlessComponentsRemoved;
                    m_ec.Items.ItemMoved -= WindowlessComponentsMoved;
                }
                // The paper handlers and the paper-change subscriptions are released together,
                // inside this check.
                if (m_ec != null && m_ec.Zeichenflaeche != null)
                {
                    DetachZeichenflaeche(m_ec.Zeichenflaeche);

                    m_ec.BeforeZeichenflaecheChanged -= m_ec_BeforeZeichenflaecheChanged;
                    m_ec.AfterZeichenflaecheChanged -= m_ec_AfterZeichenflaecheChanged;
                }
                m_ec.StartDragDropRequested -= m_ec_StartDragDropRequested;
                m_ec.HelpRequested -= ctrl_HelpRequested;
            }
            // From here on the handlers that use m_ec no longer have a control.
            m_ec = null;

            // The manager exists only if a context menu was ever shown.
            if (_MapViewContextMenuLifetimeMgr != null)
            {
                _MapViewContextMenuLifetimeMgr.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The page setup command is marked as important by name; every other command is left to
        /// the base class.
        /// </summary>
        protected override bool InternalIsImportantCommand(Command cmd)
        {
            if (cmd.Name == CommandPageSetup.DefaultName)
            {
                return true;
            }
            return base.InternalIsImportantCommand(cmd);
        }

        #region Drop

        private void Zeichenflaeche_DragDrop(object sender, DragEventArgsF e)
        {
            // The incoming effect is only asserted on, then replaced by the default effect
            // computed from the allowed effects, the data and the document.
            TraceHelper.Assert(e.DragEventArgs.Effect != DragDropEffects.None);
            e.DragEventArgs.Effect = EasymapDragDropHelper.GetDefaultDragDropEffect(e.DragEventArgs.AllowedEffect, e.DragEventArgs.Data, Document);

            // Drop coordinates arrive in screen space; they are converted to the control's client
            // space, then to the library's Point type.
            Point p = m_ec.PointToClient(new System.Drawing.Point(e.DragEventArgs.X, e.DragEventArgs.Y)).FromGDI();
            // This check uses the effect chosen just above, not the one the drag source proposed.
            if (EasymapDragDropHelper.CanInsertInto(Document, m_ec.Zeichenflaeche, e.DragEventArgs.Data, e.DragEventArgs.Effect))
            {
                // One data object can yield several factories, and each is inserted at the same
                // point.
                ElementFactory[] facs = EasymapDragDropHelper.GetFactoryFromDataObject(Document, e.DragEventArgs.Data, e.DragEventArgs.Effect);

                // The wait indicator covers the whole loop and closes when the using block ends.
                using (new PleaseWait(Document.Form))
                {
                    foreach (ElementFactory fac in facs)
                    {
                        // A null factory, or one that the factory or the paper refuses, is skipped
                        // silently while the others still insert.
                        if (fac != null && fac.CanInsertInto(m_ec.Zeichenflaeche) && m_ec.Zeichenflaeche.CanInsertObject(fac))
                        {
                            try
                            {
                                // The measurement location is reset to the default before each
                                // insert.
                                fac.InitalMeasurementTgtLocation = ElementFactory.DefaultInitalMeasurementTgtLocation;
                                fac.CreateAndInsert(m_ec.Zeichenflaeche, p);
                            }
                            catch (OperationCanceledException)
                            {
                                // Kann passieren
                            }
                            catch (Exception ex)
                            {
                                // Other errors are shown to the user, and the loop continues with
                                // the next factory.
                                TraceHelper.DisplayError(Document.Form.ToIWindow(), ex, ControlUI_Resources.CannotDropObject, true, true);
                            }

                            // The drop counts as handled, and telemetry is logged, even when the
                            // insert failed or was cancelled.
                            e.Handled = true;

                            // $Telemetrie
                            DoTelemetry(fac);
                        }
                    }
                }
            }
        }

        private void DoTelemetry(ElementFactory f)
        {
            // Only geographic layer factories that came from an external drag are logged;
            // everything else is ignored.
            EMGeographicLayerFactory layerFac = f as EMGeographicLayerFactory;
            if (layerFac != null && layerFac.IsExternalDragDrop)
            {
                Services.Telemetry.LogAction("KarteEinfügen:MenüEinfügenKartengrundlagenfenster");
            }
        }

        private void Zeichenflaeche_DragOver(object sender, DragEventArgsF e)
        {
            // When there is no data or nothing can be inserted, control falls through to the last
            // line and the drag is refused.
            if (e.DragEventArgs.Data != null && EasymapDragDropHelper.CanInsertInto(Document, m_ec.Zeichenflaeche, e.DragEventArgs.Data, e.DragEventArgs.AllowedEffect))
            {
                // The default effect is set first, and the factories are then built for that
                // effect.
                EasymapDragDropHelper.SetDefaultDragDropEffectForArgs(e, Document);
                ElementFactory[] facs = EasymapDragDropHelper.GetFactoryFromDataObject(Document, e.DragEventArgs.Data, e.DragEventArgs.Effect);

                foreach (ElementFactory fac in facs)
                {
                    // Any single refusing factory sets the effect to None, and later factories
                    // cannot restore it. With three factories where the second refuses, the whole
                    // drag is refused.
                    if (!fac.CanInsertInto(m_ec.Zeichenflaeche) || !m_ec.Zeichenflaeche.CanInsertObject(fac))
                    {
                        e.DragEventArgs.Effect = DragDropEffects.None;
                    }
                }

                if (e.DragEventArgs.Effect != DragDropEffects.None)
                {
                    e.Handled = true;
                    return;
                }
            }
            // Every path that is not accepted ends with no effect, which shows the no-drop cursor.
            e.DragEventArgs.Effect = DragDropEffects.None;
        }

        #endregion Drop

        private async void Zeichenflaeche_DblClick(object sender, MouseEventArgsF e)
        {
            // The event is marked handled whenever something is selected, even when the checks
            // that follow skip editing.
            if (!e.Handled && m_ec != null && m_ec.SelectedObjects.Count > 0)
            {
                e.Handled = true;
                if (!m_ec.ReadOnly && m_ec.ShowProperties && m_ec.Selectable)
                    await DocumentHelper.DoEditPropertiesAsync(Document, m_ec.SelectedObjects);
            }
        }


        /// <summary>
        /// Each dragged component becomes a DefaultElementFactory holding it as InnerObject, with
        /// its offset when the event supplies an offset function.
        /// </summary>
        private void m_ec_StartDragDropRequested(object sender, WindowlessComponentStartDragDropEventArgs e)
        {
            List<ElementFactory> clips = new List<ElementFactory>();
            foreach (WindowlessComponent wc in e.WindowlessComponents)
            {
                DefaultElementFactory f = new DefaultElementFactory(typeof(WindowlessComponent));
                f.InnerObject = wc;
                if (e.GetOffsetSize != null)
                {
                    f.Delta = e.GetOffsetSize(wc);
                }
                clips.Add(f);
            }
            // The factories travel as one array data object, wrapped with the document;
            // AllowInvoke is switched off on that wrapper.
            ElementFactoryArrayDataObject dataObject = new ElementFactoryArrayDataObject(clips.ToArray());
            DocProvidingProxyFormat df = new DocProvidingProxyFormat(dataObject, Document);
            df.AllowInvoke = false;
            e.DataObject = df;

            // The drag source offers both move and copy; the drop side picks one of them.
            e.AllowedEffects = DragDropEffects.Move | DragDropEffects.Copy;
        }

        private void ec_ComponentActionStarted(BriveVik.Common.EventHandlers.ComponentAction ca, string description)
        {
            UndoManager mgr = Document.UndoManager;

            // Begin and End or Cancel must come in pairs; each Begin opens one container on the
            // document's undo manager. An internal action ('$', a grid's layout, a legend's fill)
            // outside any user's action, as at opening or painting, records nothing and leaves the
            // document unmodified, with the actions within it; within a user's action it joins it.
            if (ca == ComponentAction.Begin)
            {
                // For example, a Begin described as "$Layout" with the counter at 0 starts
                // unrecorded changes if BeginUnrecordedChanges returns true, and the counter
                // becomes 1. Any nested Begin while the counter is above 0 tries again, raising it
                // to 2. If the call returns false, the counter stays where it was.
                if ((m_nUnrecordedActions > 0 || description?.StartsWith("$") == true) && Document.BeginUnrecordedChanges())
                {
                    m_nUnrecordedActions++;
                }
                // A container is opened for every Begin, recorded or not, so each End or Cancel
                // has one to close.
                mgr.BeginContainer(description, null);
            }
            else if (ca == ComponentAction.End)
            {
                // An action that left no undo entries is cancelled rather than ended, so no empty
                // step appears in the history. When the manager is disabled, the container is
                // simply ended.
                if (mgr.Enabled && mgr.CurrentUndoContainer.UndoStack.Count == 0)
                {
                    mgr.CancelContainer();
                }
                else
                {
                    mgr.EndContainer();
                }
            }
            else if (ca == ComponentAction.Cancel)
            {
                mgr.CancelContainer();
            }
            // Each End or Cancel gives back one counted unrecorded level while the counter is
            // above zero.
            if (ca != ComponentAction.Begin && m_nUnrecordedActions > 0)
            {
                m_nUnrecordedActions--;
                Document.EndUnrecordedChanges();
            }
        }

        /// <summary>
        /// This counts the Begins still open that started unrecorded changes; while it is nonzero,
        /// nested Begins are unrecorded too.
        /// </summary>
        private int m_nUnrecordedActions;

        private void m_ec_ComponentChanged(object sender, LTComponentChangedEventArgs e)
        {
            // Only plain property changes, with default flags, become undo entries; other
            // categories and flags are ignored.
            if (e.Category == ChangeCategory.PropertyChanged)
            {
                LTComponentPropertyChangedEventArgs args = (LTComponentPropertyChangedEventArgs)e;
                if (args.Flags == PropertyChangeFlags.Default)
                {
                    // The owner may be a nested object of the sender; the undo entry targets the
                    // owner.
                    object owner = args.GetPropertyOwner(sender);
                    // A change made while the map is drawn (an analysis layer built anew from its changed
                    // base layer) is the drawing's work, recorded only within a user's action.
                    bool unrecorded = m_ec.IsPainting && Document.BeginUnrecordedChanges();
                    AddComponentUndo(Document.UndoManager, owner, args.PropertyName, args.OldValue, args.NewValue);
                    if (unrecorded)
                        Document.EndUnrecordedChanges();
                }
            }
        }

        /// <summary>
        /// This is also used as a static helper. It throws only when u is null, and silently
        /// records nothing when the manager is disabled or the change should not appear in the
        /// history.
        /// </summary>
        public static void AddComponentUndo(UndoManager u, object child, string property, object oldVal, object newVal)
        {
            if (u == null)
                throw new ArgumentNullException("u");
            if (!u.Enabled)
                return;

            // The root, a missing owner and an unnamed property never produce entries.
            if (child == null || child is WindowlessRoot || property == null)
                return;
            // Equality is tested through oldVal.Equals, so a change from null to null is still
            // recorded, while 5 to 5 is not.
            if (oldVal != null && oldVal.Equals(newVal))
                return;
            // Deletion is recorded by the remove undo from the item events, not as a property
            // change.
            if (property == "Deleted")
                return;

            // This assertion only reports; the entry is still added when a Location is first set
            // from null.
            TraceHelper.Assert(property != "Location" || oldVal != null, "Das erstmalige Setzen eine Location im Live-Tree kann zu Undo-Einträgen führen, die bei Ausführung einen Fehler verursachen (Setzen einer Null-Location)");

            // Properties whose attribute marks the change as not visible leave no undo entry.
            bool isVisible = BriveVik.Common.Attributes.PropertyChangeActionName.GetPropertyChangeActionVisible(child, property);
            if (!isVisible)
                return;

            // An attribute name is a format string that takes the owner's text as {0}. Without
            // one, the generic resource text is formatted with the property name and the owner,
            // for example "Color" and the owner's ToString.
            string actionName = BriveVik.Common.Attributes.PropertyChangeActionName.GetPropertyChangeActionName(child, property);
            if (actionName == null)
            {
                if (actionName == null)
                {
                    actionName = string.Format(ControlUI_Resources.ChangeProperty, property, child.ToString());
                }
            }
            else
            {
                actionName = string.Format(actionName, child.ToString());
            }

            PropertyChangeUndo change = null;
            // Map object wrappers get their own undo type; every other owner uses the plain
            // PropertyChangeUndo.
            if (child is BriveVik.WindowlessComponents.Special.Predefined.MapObjectWrapper)
            {
                change = new MapObjectWrapperPropertyChangeUndo(child, property, oldVal, newVal);
            }
            else
            {
                change = new PropertyChangeUndo(child, property, oldVal, newVal);
            }
            u.AddUndo(actionName, change);
        }

        /// <summary>
        /// This is the delete procedure handed to the context menu. It shows a wait indicator over
        /// the control, deletes through DocumentHelper and always returns true.
        /// </summary>
        private bool DeleteObjects(ILTComponent[] cmps)
        {
            using (new PleaseWait(Control as IWin32Window))
            {
                DocumentHelper.DeleteComponents(Document, cmps);
            }
            return true;
        }

        public static string GetInsertUndoText(WindowlessComponent wc)
        {
            return string.Format(ControlUI_Resources.UndoInsertObject, wc.Caption);
        }

        /// <summary>
        /// For example, removing "Layer1" stores that name, and a following insert of "Layer1" is
        /// marked as the undo of a delete. An insert of "Text2" instead resets the name and is
        /// marked as a normal insert.
        /// </summary>
        private void AddInsertUndo(WindowlessComponent wc)
        {
            if (m_LastRemovedComponentName != null && m_LastRemovedComponentName != wc.Name)
            {
                m_LastRemovedComponentName = null;
            }
            bool isUndoOfDelete = m_LastRemovedComponentName != null;

            Document.UndoManager.AddUndo(GetInsertUndoText(wc), new BriveVik.Easymap.App.UndoItems.CreateUndo(Document, wc, wc.Parent, isUndoOfDelete));
            // The stored name is cleared after every insert, so it can match only the insert that
            // directly follows the removal.
            m_LastRemovedComponentName = null;
        }

        public static string GetRemoveUndoText(WindowlessComponent wc)
        {
            return string.Format(ControlUI_Resources.UndoRemoveObject, wc.Caption);
        }

        private void AddRemoveUndo(WindowlessComponent wc, int oldPosition)
        {
            // The entry keeps the parent, the index the component was removed from and the
            // component, so undo can put it back at the same position.
            BriveVik.Easymap.App.UndoItems.RemoveUndo ru = new BriveVik.Easymap.App.UndoItems.RemoveUndo(wc.Parent, oldPosition, wc);
            m_LastRemovedComponentName = wc.Name;
            Document.UndoManager.AddUndo(GetRemoveUndoText(wc), ru);
        }

        private void WindowlessComponentsAdded(object sender, ItemAddedEventArgs e)
        {
            // The sender is the component itself, not the collection; any other sender is ignored.
            WindowlessComponent wc = sender as WindowlessComponent;
            if (wc == null)
            {
                return;
            }
            // Temporary components (a map object's wrapper, made when the map is hit) leave no
            // insert undo entries, as they leave no remove or move entries.
            if (wc.IsTemporaryComponent())
            {
                return;
            }
            AddInsertUndo(wc);
        }

        private void WindowlessComponentsRemoved(object sender, ItemRemovedEventArgs e)
        {
            WindowlessComponent wc = sender as WindowlessComponent;
            if (wc == null)
            {
                return;
            }
            // Temporary components leave no remove or move undo entries.
            if (wc.IsTemporaryComponent())
            {
                return;
            }
            // e.Index is the position the component had before removal.
            AddRemoveUndo(wc, e.Index);
        }

        private void AddMoveUndo(WindowlessComponent wc, int oldPosition, int newPosition)
        {
            // A component without a parent leaves no move entry.
            WindowlessContainer cont = wc.Parent;
            if (cont == null)
            {
                return;
            }
            // The undo records the child collection, the component and both indexes, and the
            // undo's own caption is used as the action name.
            BriveVik.Easymap.App.UndoItems.WindowlessComponentCollectionUndo u = new BriveVik.Easymap.App.UndoItems.WindowlessComponentCollectionUndo(cont.Childs, BriveVik.Easymap.App.UndoItems.WindowlessComponentCollectionOp.MoveChildTo, wc, oldPosition, newPosition);
            Document.UndoManager.AddUndo(u.Caption, u);
        }

        private void WindowlessComponentsMoved(object sender, ItemMovedEventArgs e)
        {
            WindowlessComponent wc = sender as WindowlessComponent;
            if (wc == null)
            {
                return;
            }
            // Temporary components leave no move entries either.
            if (wc.IsTemporaryComponent())
            {
                return;
            }
            AddMoveUndo(wc, e.IndexFrom, e.IndexTo);
        }

        private void DataBindingManager_AsyncDataBindFinished(object sender, EventArgs e)
        {
            EasyMapContainerCtrl ec = (EasyMapContainerCtrl)Control;
            // The event may arrive on another thread; Invoke re-runs this handler on the control's
            // thread and waits for it, and the early return keeps the first call from continuing.
            if (ec.InvokeRequired)
            {
                ec.Invoke(new EventHandler(DataBindingManager_AsyncDataBindFinished), new object[] { sender, e });
                return;
            }

            // Painting is switched on once the asynchronous binding has finished.
            ec.EnablePaint = true;

            // Removing the handler before adding it keeps exactly one subscription, however often
            // binding finishes.
            WindowlessHostControl.DefaultHighlightPenChanged -= DefaultHighlightPenChanged;
            WindowlessHostControl.DefaultHighlightPenChanged += DefaultHighlightPenChanged;
        }

        void DefaultHighlightPenChanged(object sender, EventArgs e)
        {
            EasyMapContainerCtrl ec = (EasyMapContainerCtrl)Control;
            if (ec != null)
            {
                // The control takes the current static default pen whenever that default changes.
                ec.HighlightPen = EasyMapContainerCtrl.DefaultHighlightPen;
            }
        }

        /// <summary>
        /// Handles paper mouse up event. Displays context menu if right mouse click happens.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event parameters.</param>
        private void Zeichenflaeche_MouseUp(object sender, MouseEventArgsF e)
        {
            // Only right clicks not already handled by something else open the menu.
            if (e.Button != MouseButtons.Right || e.Handled)
            {
                return;
            }

            BriveVik.Easymap.Controls.EasyMapContainerCtrl map = (BriveVik.Easymap.Controls.EasyMapContainerCtrl)Control;
            // A map that cannot be selected or shows no properties gets no context menu.
            if (!map.Selectable || !map.ShowProperties)
            {
                return;
            }

            Point mouseLocation = new Point(e.MouseEventArgs.X, e.MouseEventArgs.Y);
            List<WindowlessComponent> objectsToProcess = new List<WindowlessComponent>();
            // The current selection is the default target; a hit below may replace it.
            objectsToProcess.AddRange(m_ec.SelectedObjects);

            bool selectionChanged = false;
            List<WindowlessComponent> items = BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu.GetMultiselectList(m_ec.Root, mouseLocation);
            // Holding Ctrl keeps the current selection as the menu target, even over other
            // objects.
            if (items.Count > 0 && System.Windows.Forms.Control.ModifierKeys != Keys.Control)
            {
                bool selectionContainsItem = false;
                foreach (WindowlessComponent wc in items)
                {
                    // Only items whose parent is the selection target count as already selected.
                    if (m_ec.SelectionTarget == wc.Parent)
                    {
                        selectionContainsItem = objectsToProcess.Contains(wc);
                        if (selectionContainsItem)
                            break;
                    }
                }

                if (!selectionContainsItem)
                {
                    WindowlessComponent toSelect = null;

                    // examine items under cursor, and treat the one with the highest z-order as the one to use for the context menu
                    if (m_ec.LockSelectionTarget)
                    {
                        foreach (WindowlessComponent wc in items)
                        {
                            if (m_ec.SelectionTarget == wc.Parent)
                            {
                                toSelect = wc;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (WindowlessComponent wc in items)
                        {
                            HitTestArgs hitArg = new HitTestArgs(mouseLocation, HitTestAccuracy.VisibleOnly);
                            hitArg.Transform(wc, TransformMethod.ApplyTransparent);
                            if (wc.HitTest(hitArg))
                            {
                                toSelect = wc;
                                break;
                            }
                        }
                    }

                    if (toSelect != null)
                    {
                        // The object is selected, as a left click selects it, so its commands act on it.
                        toSelect.Select();
                        objectsToProcess.Clear();
                        objectsToProcess.Add(toSelect);
                        selectionChanged = true;
                    }
                }
            }

            // With no selection and no hit, no menu is shown and the event stays unhandled.
            if (objectsToProcess.Count == 0)
            {
                return;
            }

            // The selection is hidden and repainted, then the new object's frame and selection are
            // drawn straight onto a Graphics from CreateGraphics. contextMenu_closed switches
            // normal selection drawing back on.
            if (selectionChanged)
            {
                // hide the current selection completely
                m_ec.DrawSelection = false;
                m_ec.Refresh();

                // draw the new selection
                WindowlessComponent wc = objectsToProcess[0];
                using (System.Drawing.Graphics gdiGraph = m_ec.CreateGraphics())
                {
                    BriveVik.Drawing.IGraphics g = gdiGraph.FromGDI();

                    BriveVik.WindowlessComponents.Special.Mouse.Selektion.SelectionMouseMode mode = new BriveVik.WindowlessComponents.Special.Mouse.Selektion.SelectionMouseMode((WindowlessHostControl)m_ec);
                    // The handler is looked up by component type; its component is set only for
                    // drawing the frame and is reset to null afterwards.
                    BriveVik.WindowlessComponents.Special.Mouse.Selektion.ISizeSelectionHandler selH = BriveVik.WindowlessComponents.Special.Mouse.Selektion.SelectionMouseMode.GetStaticHandler(wc.GetType(), mode.WindowlessComponentEditingControl);
                    selH.WindowlessComponent = wc;

                    if (!wc.HideSelection)
                    {
                        selH.DrawFrame(g);
                    }

                    selH.WindowlessComponent = null;
                    selH = null;

                    List<WindowlessContainer> toDraw = new List<WindowlessContainer>();
                    // The ancestors are collected from the parent upward, then reversed so the
                    // root comes first.
                    for (WindowlessContainer cont = wc.Parent; cont != null; cont = cont.Parent)
                    {
                        toDraw.Add(cont);
                    }
                    toDraw.Reverse();

                    // only draw the children in the clip region
                    IRegion reg = g.DrawingFactory.CreateRegion();
                    foreach (WindowlessContainer cont in toDraw)
                    {
                        // Intersecting the area of every enclosing container clips the drawn
                        // selection to what is visible inside all of them.
                        reg.Combine(cont.RootLocation.ToRgn(g.DrawingFactory), CombineMode.Intersect);
                    }
                    g.Clip = reg;

                    // draw the child's selection control
                    g.Transform = wc.OuterCompositeTransform;
                    // The paint rectangle covers the whole control, and the clip set above limits
                    // what is actually drawn.
                    wc.DrawSelection(new PaintArgs(g, DrawAction.PaintView, new Rectangle(Point.Empty, m_ec.Size.FromGDI())));
                }
            }

            // display the context menu

            BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu contextMenu = new BriveVik.Easymap.Controls.MapViewHelper.MapViewContextMenu(map, Document);
            // Delete commands on the menu run through DeleteObjects, under a wait indicator.
            contextMenu.DeleteObjectProc = new BriveVik.Easymap.Controls.MapViewHelper.LTComponentsProc(DeleteObjects);

            // mark all objects we need to move to selection objects so they'll get added to the universal context menu
            foreach (ILTComponent item in objectsToProcess)
            {
                contextMenu.SelectedObjects.Add(item);
            }
            contextMenu.ContextMenuLocation = mouseLocation;

            if (_MapViewContextMenuLifetimeMgr == null)
            {
                _MapViewContextMenuLifetimeMgr = new BriveVik.Easymap.App.ControlUI.ContextMenus.ContextMenuLifetimeManager();
            }
            // The lifetime manager is created lazily and receives every new menu.
            _MapViewContextMenuLifetimeMgr.ReplaceContextMenu(contextMenu);

            contextMenu.ContextMenu.Closed += contextMenu_closed; // wird benötigt, um die Selektionsmarkierungen wieder richtig anzuzeigen
            contextMenu.ContextMenu.Show(map, mouseLocation.ToGDI());

            // Marking the event handled stops other mouse-up handlers from acting on the same
            // click.
            e.Handled = true;
        }

        /// <summary>
        /// Handles ContextMenu closing event.
        /// </summary>
        /// <param name="sender">Contet menu strip.</param>
        /// <param name="e">Event parameters.</param>
        private void contextMenu_closed(object sender, EventArgs e)
        {
            ContextMenuStrip ctx = sender as ContextMenuStrip;
            if (ctx != null)
            {
                // The handler removes itself, so it runs once for each menu.
                ctx.Closed -= contextMenu_closed;
            }
            // Selection drawing is restored and repainted only if the right-click path turned it
            // off.
            if (!m_ec.DrawSelection)
            {
                m_ec.DrawSelection = true;
                m_ec.Refresh();
            }
        }

        /// <summary>
        /// Displays ShowLayertable dialog box.
        /// </summary>
        /// <param name="sender">GeographicLayer for which to show the layertable.</param>
        /// <param name="e">Event parameters.</param>
        protected void OnOpenFolientabelle(object sender, EventArgs e)
        {
            try
            {
                // The sender is cast with as, so a sender that is not a GeographicLayer arrives as
                // null. Any error is shown to the user instead of being thrown.
                DocumentHelper.CreateLayerTableView(Document, sender as GeographicLayer);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(Document.Form.ToIWindow(), ex, ControlUI_Resources.ErrorOpenDetailview, true, true);
            }
        }
        #endregion Implementierung BaseControlUI-Klasse

        #region Designer generierter Code

        /// <summary>
        /// This container is created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion Designer generierter Code
    }
}
