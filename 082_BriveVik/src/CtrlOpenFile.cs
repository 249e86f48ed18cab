/*
 * Hosts a native file-open panel inside a WinForms user control and keeps the panel placed over
 * the control as the control moves. The panel is held only as an unmanaged pointer. On the first
 * paint outside the designer, the control records its window handle and starts two background
 * threads. RunFileOpen drives the panel, and RunInitDialog waits for the panel's window and then
 * calls AdaptLocation. Moving or resizing the control or its top-level form schedules another
 * AdaptLocation on a short-lived thread. Destroying the handle or disposing the control closes the
 * panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik
{
  namespace Printing
  {
    namespace UI
    {
      public partial class CtrlOpenFile : UserControl
      {
        /// <summary>
        /// Set once the first non-design paint starts the dialog threads, so later paints do not
        /// start them again; cleared when the handle is destroyed.
        /// </summary>
        private bool m_bThreadStarted;

        /// <summary>
        /// Starts as null from the constructor; each method that uses it checks for null first,
        /// then passes the int 32 bytes into it to IsWindow.
        /// </summary>
        private unsafe COpenFilePanel* m_pFileDialog;

        /// <summary>
        /// Captured on the painting thread in StartDialogThread, before either background thread
        /// starts.
        /// </summary>
        private unsafe HWND__* m_hWnd;

        /// <summary>
        /// Holds the latest pending delayed-adapt thread; CtrlOpenFile_Resize replaces it on each
        /// event, so a burst of events leaves one pending.
        /// </summary>
        private System.Threading.Thread m_adaptLocationThread;

        /// <summary>
        /// Remembers which form got the Move handler, so the handler is removed from that same form
        /// after a reparent or on dispose.
        /// </summary>
        private Control m_trackedTopLevel;

        private EventHandler m_innerDialogClosed;

        private Container components;

        public unsafe CtrlOpenFile()
        {
          // If InitializeComponent throws, the finally block disposes the half-built control
          // before the exception propagates.
          bool constructionSucceeded = false;
          try
          {
            InitializeComponent();
            this.m_bThreadStarted = false;
            this.BackColor = Color.Green;
            this.m_pFileDialog = (COpenFilePanel*)((void*)IntPtr.Zero);
            this.m_adaptLocationThread = null;
            constructionSucceeded = true;
          }
          finally
          {
            if (!constructionSucceeded)
            {
              base.Dispose(true);
            }
          }
        }

        /// <summary>
        /// Erases nothing, so the green BackColor set in the constructor is never drawn by this
        /// override.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pea)
        {
        }

        public unsafe void CloseInnerDialog()
        {
          if (this.m_pFileDialog != null && Module1.IsWindow(*(int*)((byte*)this.m_pFileDialog + 32)) == 0)
          {
            Module1.agj(this.m_pFileDialog);
          }
        }

        public event EventHandler InnerDialogClosed
        {
          [MethodImpl(MethodImplOptions.Synchronized)]
          add
          {
            this.m_innerDialogClosed = (EventHandler)Delegate.Combine(this.m_innerDialogClosed, value);
          }
          [MethodImpl(MethodImplOptions.Synchronized)]
          remove
          {
            this.m_innerDialogClosed = (EventHandler)Delegate.Remove(this.m_innerDialogClosed, value);
          }
        }

        protected void raise_InnerDialogClosed(object value0, EventArgs value1)
        {
          // Copying to a local means a handler removed on another thread between the check and the
          // call cannot leave a null delegate to invoke.
          EventHandler eventHandler = this.m_innerDialogClosed;
          if (eventHandler != null)
          {
            eventHandler(value0, value1);
          }
        }

        private void DisposeManagedResources()
        {
          // Undoes the Move handler added in CtrlOpenFile_ParentChanged on the form it was added to,
          // so that form no longer calls into a disposed control.
          if (this.m_trackedTopLevel != null)
          {
            this.m_trackedTopLevel.Move -= new EventHandler(this.CtrlOpenFile_Resize);
            this.m_trackedTopLevel = null;
          }
          this.CloseFileDialog();
          if (this.components != null)
          {
            this.components.Dispose();
          }
        }

        private void InitializeComponent()
        {
          this.SuspendLayout();
          this.AutoScaleDimensions = new SizeF(6f, 13f);
          this.AutoScaleMode = AutoScaleMode.Font;
          base.Name = "CtrlOpenFile";
          this.Size = new Size(505, 302);
          base.LocationChanged += new EventHandler(this.CtrlOpenFile_Resize);
          base.Move += new EventHandler(this.CtrlOpenFile_Resize);
          base.Resize += new EventHandler(this.CtrlOpenFile_Resize);
          base.ParentChanged += new EventHandler(this.CtrlOpenFile_ParentChanged);
          base.Paint += new PaintEventHandler(this.CtrlOpenFile_Paint);
          base.ResumeLayout(false);
        }

        private void CtrlOpenFile_Paint(object sender, PaintEventArgs e)
        {
          // The DesignMode check keeps the designer from launching the native dialog threads.
          if (!base.DesignMode && !this.m_bThreadStarted)
          {
            this.StartDialogThread();
          }
        }

        private void CtrlOpenFile_Resize(object sender, EventArgs e)
        {
          // Events that arrive while the left button is held, as during a drag, are ignored; the
          // first event after release adapts once.
          if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left && !base.DesignMode)
          {
            System.Threading.Thread thread = this.m_adaptLocationThread;
            if (thread != null)
            {
              thread.Abort();
              this.m_adaptLocationThread = null;
            }
            // Each accepted event starts a fresh thread, which sleeps 50 ms and then adapts;
            // AdaptLocationDelayed swallows any exception it raises.
            thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.AdaptLocationDelayed));
            this.m_adaptLocationThread = thread;
            thread.Start();
          }
        }

        private void AdaptLocationDelayed()
        {
          try
          {
            System.Threading.Thread.Sleep(50);
            this.AdaptLocation();
          }
          catch (Exception)
          {
          }
        }

        private unsafe void StartDialogThread()
        {
          // The flag is set before the threads start, so paints that arrive while they are
          // starting do not start a second pair.
          this.m_bThreadStarted = true;
          this.m_hWnd = (HWND__*)((void*)base.Handle);
          System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.RunFileOpen));
          thread.Start();
          thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.RunInitDialog));
          thread.Start();
        }

        private unsafe void RunInitDialog()
        {
          // Polls at most 20 times at 100 ms, about 2 s; AdaptLocation runs whether or not the
          // window appeared.
          int pollCount = 0;
          while (pollCount < 20)
          {
            System.Threading.Thread.Sleep(100);
            pollCount++;
            if (this.m_pFileDialog != null && Module1.IsWindow(*(int*)((byte*)this.m_pFileDialog + 32)) != 0)
            {
              break;
            }
          }
          this.AdaptLocation();
        }

        private unsafe void CloseFileDialog()
        {
          if (this.m_pFileDialog != null && Module1.IsWindow(*(int*)((byte*)this.m_pFileDialog + 32)) != 0)
          {
            Module1.agj(this.m_pFileDialog);
          }
        }

        private void CtrlOpenFile_ParentChanged(object sender, EventArgs e)
        {
          if (this.m_trackedTopLevel != null)
          {
            this.m_trackedTopLevel.Move -= new EventHandler(this.CtrlOpenFile_Resize);
          }
          // May become null when the control is detached; then no form gets the handler.
          this.m_trackedTopLevel = this.TopLevelControl;
          if (this.TopLevelControl != null)
          {
            this.TopLevelControl.Move += new EventHandler(this.CtrlOpenFile_Resize);
          }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
          this.CloseFileDialog();
          // A new handle gets the dialog again at its first paint.
          this.m_bThreadStarted = false;
          base.OnHandleDestroyed(e);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
          // True runs managed cleanup; false takes the finalizer path through aof. Either way, the
          // finally block makes the base disposal run even if cleanup throws.
          if (b)
          {
            try
            {
              this.DisposeManagedResources();
            }
            finally
            {
              base.Dispose(true);
            }
          }
          else
          {
            try
            {
              this.aof();
            }
            finally
            {
              base.Dispose(false);
            }
          }
        }
      }
    }
  }
}
