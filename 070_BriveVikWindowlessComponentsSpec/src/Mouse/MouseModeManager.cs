/*
 * Connects a WindowlessHostControl to one active IMouseMode at a time. The manager registers
 * ProcessMessage in the control's MessageHandlers and forwards each message to the current mode.
 * Assigning EditMode finishes the old mode, passes the status callback on to the new one, sets the
 * control's cursor and raises CurrentModeChanged. The manager owns every mode assigned to it: it
 * disposes each one when it is replaced or when the manager is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

#pragma warning disable CS0246 // Der Typ- oder Namespace-Name ohne entsprechende using-Direktive wurde nicht gefunden.
namespace BriveVik.WindowlessComponents.Special.Mouse
#pragma warning restore CS0246 // Der Typ- oder Namespace-Name ohne entsprechende using-Direktive wurde nicht gefunden.
{
    public class MouseModeManager : System.ComponentModel.Component
    {
        // Required designer variable.
        private System.ComponentModel.Container components;

        public MouseModeManager(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }
        public MouseModeManager()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        private WindowlessHostControl m_control;
        private IMouseMode m_currentMode;
        private IStatusReportCallback m_currentStatusReportCallback;

        /// <summary>
        /// Messages are dropped while no mode is set.
        /// </summary>
        private void ProcessMessage(MessageTypes t, IWindowlessHost sender, WindowlessComponentEventArgs e)
        {
            if (m_currentMode != null)
                m_currentMode.DispatchMessage(t, e);
        }

        public String Description { get; set; }

        public WindowlessHostControl Control
        {
            get
            {
                return m_control;
            }

            set
            {
                SetControl(value, false);
            }
        }

        /// <summary>
        /// Unregisters from the old control before switching, so a control never holds a stale
        /// handler. When highestPriority is true, the handler is inserted at the front of
        /// MessageHandlers instead of being appended.
        /// </summary>
        public void SetControl(WindowlessHostControl control, Boolean highestPriority)
        {
            if (m_control != null)
            {
                m_control.MessageHandlers.Remove(ProcessMessage);
            }

            m_control = control;

            if (m_control != null)
            {
                if (highestPriority)
                    m_control.MessageHandlers.Insert(0, ProcessMessage);
                else
                    m_control.MessageHandlers.Add(ProcessMessage);
            }
        }

        /// <summary>
        /// Setting this only stores the value. The mode that is already active keeps its old
        /// callback, and only the next mode assigned through EditMode receives the new one.
        /// </summary>
        public IStatusReportCallback StatusReportCallback
        {
            get { return m_currentStatusReportCallback; }
            set { m_currentStatusReportCallback = value; }
        }

        /// <summary>
        /// Occurs when the current mode has finished.
        /// </summary>
        public event System.EventHandler CurrentModeFinished;

        public IMouseMode EditMode
        {
            get
            {
                return m_currentMode;
            }

            set
            {
                // The old mode is kept in a local variable because m_currentMode is overwritten
                // before the old mode is unhooked and disposed.
                var currentMode = m_currentMode;

                // Reassigning the same instance does nothing. Assigning null still finishes and
                // disposes the old mode and raises the event.
                if (value != null && ReferenceEquals(value, currentMode))
                    return;

                if (m_control != null)
                    m_control.Cursor = Cursors.Default;

                // FinishMode(true) runs before the switch, so the old mode can close its work
                // while it is still the current mode.
                if (currentMode is IMouseModeSupportsFinish)
                    (currentMode as IMouseModeSupportsFinish).FinishMode(true);

                m_currentMode = value;

                if (m_currentMode is IStatusReporter)
                    (m_currentMode as IStatusReporter).StatusReportCallback = m_currentStatusReportCallback;

                if (m_currentMode != null)
                {
                    m_currentMode.Finished += m_currentMode_Finished;

                    if (m_control != null)
                        m_control.Cursor = m_currentMode.Cursor;
                }

                if (CurrentModeChanged != null)
                {
                    CurrentModeChangedEventArgs e = new CurrentModeChangedEventArgs();

                    e.OldMode = currentMode;
                    e.NewMode = m_currentMode;

                    CurrentModeChanged(this, e);
                }

                // The old mode is disposed only after CurrentModeChanged, so handlers can still
                // use OldMode. Unsubscribing first stops a late Finished event from the old mode
                // from reaching this manager.
                if (currentMode != null)
                {
                    currentMode.Finished -= m_currentMode_Finished;
                    currentMode.Dispose();
                }
            }
        }

        /// <summary>
        /// Raises the mode's Finished event again as the manager's CurrentModeFinished, with the
        /// manager as sender.
        /// </summary>
        private void m_currentMode_Finished(object sender, EventArgs e)
        {
            if (CurrentModeFinished != null)
            {
                CurrentModeFinished(this, e);
            }
        }

        public class CurrentModeChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the CurrentModeChangedEventArgs class.
            /// </summary>
            public CurrentModeChangedEventArgs()
            {
            }

            /// <summary>
            /// OldMode is null on the first assignment, and NewMode is null when the mode is
            /// cleared.
            /// </summary>
            public IMouseMode OldMode { get; internal set; }
            public IMouseMode NewMode { get; internal set; }
        }

        public event EventHandler<CurrentModeChangedEventArgs> CurrentModeChanged;

        /// <summary>
        /// Only an explicit dispose releases the components and unregisters from the control. In
        /// both cases the current mode is unhooked and disposed, and all subscribers are dropped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                Control = null;
            }

            StatusReportCallback = null;

            if (m_currentMode != null)
            {
                m_currentMode.Finished -= m_currentMode_Finished;
                m_currentMode.Dispose();
            }

            m_currentMode = null;

            CurrentModeFinished = null;
            CurrentModeChanged = null;
            base.Dispose(disposing);
        }
    }
}
