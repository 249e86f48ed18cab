/*
 * Connects a windowless map component to the application's UI layer. Bind attaches the component,
 * and the UpdateCommands subscription moves with it. The progress of the component's commands that
 * report progress can be routed to the document's progress handler. InsertUI and RemoveUI
 * subscribe and unsubscribe the form's ActivePageChanged handler, which activates this UI when a
 * map page showing the selected component comes to the front. Dispose undoes the command
 * subscriptions and removes the edit-properties command from the component.
 */
using Crownwood.DotNetMagic.Controls;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls;
using BriveVik.WindowlessComponents;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using MapViewHelper = BriveVik.Easymap.Controls.MapViewHelper;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
    [BoundProperty(nameof(ControlName), BindingType.forceDeletion)]
    [DebuggerDisplay("{ToString()} Typ={GetType()}")]
    public class WindowlessComponentControlUI : BaseControlUI
    {
        protected WindowlessComponent m_WindowlessComponent;

        public WindowlessComponentControlUI() : base()
        {
        }

        #region Eigenschaften
        public WindowlessComponent WindowlessComponent
        {
            get { return m_WindowlessComponent; }
        }
        #endregion

        /// <summary>
        /// Progress is detached and the edit-properties command is removed only when the component
        /// and its command collection still exist.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_WindowlessComponent != null)
                {
                    if (m_WindowlessComponent.Commands != null)
                    {
                        UnbindCommandProgress();

                        m_WindowlessComponent.Commands.UpdateCommands -= Commands_UpdateCommands;
                        m_WindowlessComponent.Commands.Remove(MapViewHelper.CommandEditProperties.DefaultName);
                    }
                }
            }
            base.Dispose(disposing);
        }

        public override string ToString()
        {
            string strC = Caption == null ? string.Empty : string.Format(", Bezeichnung: {0}", Caption);
            if (this.m_WindowlessComponent != null)
                return String.Format("ControlUI für {0}", this.m_WindowlessComponent) + strC;
            else
                return "ControlUI (unverbunden)" + strC;
        }

        /// <summary>
        /// Koppelt ein ControlUI an ein Control und fügt dessen Eigenschaften in das Eigenschaftenfenster ein
        /// </summary>
        public override void Bind(ILTComponent o)
        {
            // The handler is removed from the old component before the field is replaced, so one
            // UI never stays subscribed to two components.
            if (this.m_WindowlessComponent != null)
            {
                this.m_WindowlessComponent.Commands.UpdateCommands -= Commands_UpdateCommands;
            }
            // An object that is not a WindowlessComponent leaves the field null, and no
            // subscription is made.
            this.m_WindowlessComponent = o as WindowlessComponent;

            base.Bind(o);

            if (this.m_WindowlessComponent != null)
            {
                this.m_WindowlessComponent.Commands.UpdateCommands += Commands_UpdateCommands;
            }
        }

        private void Commands_UpdateCommands(object sender, EventArgs e)
        {
            try
            {
                if (m_WindowlessComponent == null)
                    return;
            }
            catch (System.Exception ex)
            {
                TraceHelper.DisplayError(this.Document.Form.ToIWindow(), ex);
            }
        }

        protected virtual void BindCommandProgress()
        {
            if (this.Document == null) { return; }
            this.InternalUpdateCommandProgress(Document.SomeProgressChanged, false);
        }

        protected virtual void UnbindCommandProgress()
        {
            if (this.Document == null) { return; }
            this.InternalUpdateCommandProgress(Document.SomeProgressChanged, true);
        }

        /// <summary>
        /// Walks the component's commands and attaches or detaches the handler on each one that
        /// reports progress. Removing the handler before adding it keeps it subscribed exactly
        /// once, however often this runs. When attaching, a reporter whose ProgressChanged reads
        /// null is reported with a message box and skipped. Returns false when there is no
        /// document, component or command collection.
        /// </summary>
        private bool InternalUpdateCommandProgress(ProgressEventHandler progressHandler, bool detach)
        {
            if (this.Document == null || WindowlessComponent == null || WindowlessComponent.Commands == null)
                return false;

            foreach (Command rC in WindowlessComponent.Commands)
            {
                IProgressReporter pC = rC as IProgressReporter;
                if (pC != null)
                {
                    if (!detach)
                    {
                        if (pC.ProgressChanged == null)
                        {
                            TraceHelper.TraceAndReportError(new Exception("Ein ProgressReporter vom Typ " + rC.GetType().FullName + " liefert <null> als ProgressReporter."), showMessageBox: true, isFunctionRelated: true);
                            continue;
                        }
                    }
                    pC.ProgressChanged -= progressHandler;
                    if (!detach)
                        pC.ProgressChanged += progressHandler;
                }
            }
            return true;
        }

        public override void PrepareUI()
        {
            // A document without a main form is an error state here. Menu support is then set up
            // for this UI's control.
            TraceHelper.Assert(Document == null || Document.MainForm != null, "MainForm nicht gesetzt.");
            Document?.MainForm?.MenuSupport?.Initialize(this.Control);
        }

        public override void InsertUI()
        {
            Document.Form.ActivePageChanged += new EventHandler(Document_ActivePageChanged);
        }

        public override void RemoveUI()
        {
            if (this.Document == null) { return; }
            // A new delegate built on the same method and target compares equal to the one added
            // in InsertUI, so the removal finds it.
            Document.Form.ActivePageChanged -= new EventHandler(Document_ActivePageChanged);
        }

        private void Document_ActivePageChanged(object sender, EventArgs e)
        {
            // Reacts only to tab pages hosting a MapView whose container is this component's
            // control and whose selection includes the component.
            if (!(sender is Crownwood.DotNetMagic.Controls.TabPage tp))
                return;
            if (!(tp.Control is MapView value))
                return;
            var mapCont = m_WindowlessComponent.Control;
            if ((value.MapContainer == mapCont) && mapCont.SelectedObjects.Contains(m_WindowlessComponent))
            {
                // Each qualifying page change makes sure the UI is active: an inactive one is
                // activated and an active one stays active.
                if (!isActive)
                {
                    this.Activate();
                }
            }
        }

        /// <summary>
        /// Tracks activation set through Activate and Deactivate, which the page-change handler
        /// consults.
        /// </summary>
        private bool isActive;
        public override void Activate()
        {
            isActive = true;
            base.Activate();
        }

        public override void Deactivate()
        {
            isActive = false;
            base.Deactivate();
        }

        /// <summary>
        /// Centers the component horizontally in the parent's viewport while keeping its Y and both
        /// spans. For example, with a viewport 200 wide and a component 50 wide, the fraction is
        /// (200-50)/2/200 = 0.375. The origin then moves 0.375 of the viewport's clockwise span
        /// from the viewport origin, which is 75 units.
        /// </summary>
        public void OnHCenter(object sender, EventArgs args)
        {
            var parent = this.m_WindowlessComponent.Parent;
            var pgParent = ((WindowlessComponent)parent).Viewport;
            var marginRelW = (pgParent.Width - m_WindowlessComponent.Location.Width) / 2 / pgParent.Width;
            var ptNewO = pgParent.Origin + marginRelW * pgParent.SpanClockwise;
            ptNewO.Y = m_WindowlessComponent.Location.Origin.Y;
            m_WindowlessComponent.Location = new ParallelogramF(
                                                                  ptNewO,
                                                                  m_WindowlessComponent.Location.SpanClockwise,
                                                                  m_WindowlessComponent.Location.SpanAntiClockwise);
        }

        /// <summary>
        /// Walks up from the component's control through its WinForms parents and returns the first
        /// MapView found, or null if there is none.
        /// </summary>
        public MapView MapView
        {
            get
            {
                for (System.Windows.Forms.Control ctrl = m_WindowlessComponent.Control as System.Windows.Forms.Control; ctrl != null; ctrl = ctrl.Parent)
                {
                    if (ctrl is MapView mapView)
                        return mapView;
                }
                return null;
            }
        }

        protected virtual async Task DoEditPropertiesAsync()
        {
            // Opens the document's property editing for this UI's component.
            await DocumentHelper.DoEditPropertiesAsync(this.Document, m_WindowlessComponent);
        }
    }
}
