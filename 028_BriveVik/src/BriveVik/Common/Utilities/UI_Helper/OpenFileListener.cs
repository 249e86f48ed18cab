/*
 * Receives strings in two ways and raises OpenFile with each one: another process can send them as
 * WM_COPYDATA to a hidden window, or the user can drop files on a form. StartListening creates the
 * hidden window under a name derived from the given window name and optionally hooks drag and drop
 * on a form; StopListening undoes both. The sending side, CheckRunning and SendData, looks up a
 * window with the same derived name through FindWindow, so sender and receiver need the same
 * window name. The Result a handler sets becomes the return value of the sender's SendMessage.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using BriveVik.Common.Utilities.UI_Helper.DummyWindows;
using BriveVik.WinApi;

namespace BriveVik.Common.Utilities.UI_Helper
{
	public class OpenFileEventArgs : EventArgs
	{
		private string m_CommandLine;
		private uint m_Result;
		internal OpenFileEventArgs(string commandLine)
		{
			m_CommandLine = commandLine;
		}
		public string CommandLine
		{
			get
			{
				return m_CommandLine;
			}
			set
			{
				m_CommandLine = value;
			}
		}
		/// <summary>
		/// An OpenFile handler sets this value. For WM_COPYDATA it goes back to the sender as the
		/// message result; for dropped files it is ignored.
		/// </summary>
		public UInt32 Result
		{
			get
			{
				return m_Result;
			}
			set
			{
				m_Result = value;
			}
		}
	}

	public class OpenFileListener : Component
	{
		#region member definitions

		private const int WM_COPYDATA = 0x004A;

		private System.ComponentModel.Container components = null;
		private DummyWindowWithMessages wnd;
		private Form _Form = null;

		public event OpenFileEventHandler OpenFile;
		private bool _OldAllowDrop;

		private string _WindowName = "";

		#endregion member definitions

		public OpenFileListener(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public OpenFileListener()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructs a new instance of OpenFileListener.
		/// </summary>
		/// <param name="WindowName">The name of the window that will listen for WM_COPYDATA messages.</param>
		public OpenFileListener(string WindowName)
			: this()
		{
			_WindowName = WindowName;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				OpenFile = null;
				if (components != null)
				{
					components.Dispose();
				}
				StopListening();
			}
			base.Dispose(disposing);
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

		#endregion Component Designer generated code

		private void wnd_ProcessMessage(object Sender, ref Message msg, ref bool Handled)
		{
			if (msg.Msg == WM_COPYDATA)
			{
				// The message is marked handled before any checks, so a message with no data or an
				// empty string also counts as handled.
				Handled = true;
				if (msg.LParam == IntPtr.Zero)
					return;

				Win32.COPYDATASTRUCT data = (BriveVik.WinApi.Win32.COPYDATASTRUCT)Marshal.PtrToStructure(msg.LParam, typeof(BriveVik.WinApi.Win32.COPYDATASTRUCT));
				if (data.lpData == "" || data.lpData == null)
					return;
				msg.Result = (IntPtr)FireOpenFile(data.lpData);
			}
		}

		private UInt32 FireOpenFile(String data)
		{
			OpenFileEventArgs e = new OpenFileEventArgs(data);
			if (OpenFile != null)
				OpenFile(this, e);
			return e.Result;
		}

		public void StartListening(Form frm)
		{
			// A second call while already listening is ignored, even when it passes a different
			// form.
			if (wnd != null)
				return;
			wnd = new DummyWindowWithMessages(_WindowName);
			wnd.ProcessMessage += wnd_ProcessMessage;

			_Form = frm;
			if (_Form == null)
				return;
			_Form.DragDrop += frm_DragDrop;
			_Form.DragEnter += frm_DragEnter;

			// The form's previous AllowDrop is kept so that StopListening can restore it.
			_OldAllowDrop = _Form.AllowDrop;
			_Form.AllowDrop = true;
		}

		public void StopListening()
		{
			if (wnd == null)
				return;
			wnd.ProcessMessage -= wnd_ProcessMessage;
			if (wnd.Handle != (IntPtr)0)
				wnd.DestroyHandle();
			wnd.Dispose();
			wnd = null;

			if (_Form != null)
			{
				_Form.DragDrop -= frm_DragDrop;
				_Form.DragEnter -= frm_DragEnter;
				_Form.AllowDrop = _OldAllowDrop;
			}
		}

		public bool CheckRunning()
		{
			String winName = DummyWindowWithMessages.GetWindowName(_WindowName);
			IntPtr hwnd = Win32.User32.FindWindow(null, winName);
			return hwnd != default(IntPtr);
		}

		public UInt32 SendData(String data)
		{
			String winName = DummyWindowWithMessages.GetWindowName(_WindowName);
			IntPtr hwnd = Win32.User32.FindWindow(null, winName);
			if (hwnd == default(IntPtr))
			{
				// When no listening window exists, this returns 0, which a caller cannot tell
				// apart from a handler that left Result at 0.
				return 0;
			}

			Win32.COPYDATASTRUCT cds = new Win32.COPYDATASTRUCT();
			cds.dwData = new IntPtr(1);
			// The string is copied to global memory only to measure its size in bytes for cbData,
			// and that copy is freed at once; StructureToPtr marshals lpData from the string
			// itself.
			IntPtr pData = Marshal.StringToHGlobalAuto(data);
			cds.cbData = Win32.Kernel32.GlobalSize(pData);
			Marshal.FreeHGlobal(pData);
			cds.lpData = data;

			IntPtr pcds = Marshal.AllocHGlobal(Marshal.SizeOf(cds));

			Marshal.StructureToPtr(cds, pcds, false);

			Win32.User32.BringWindowToTop(hwnd);
			// SendMessage blocks until the receiver has processed the message. DestroyStructure
			// then frees the string memory the marshaller allocated for lpData, and only after
			// that is the block itself freed.
			UInt32 res = Win32.User32.SendMessage(hwnd, WM_COPYDATA, (IntPtr)0, pcds);
			Marshal.DestroyStructure(pcds, typeof(Win32.COPYDATASTRUCT));
			Marshal.FreeHGlobal(pcds);
			return res;
		}

		private void frm_DragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.All;
				String[] fileNames = (String[])(e.Data.GetData(DataFormats.FileDrop));
				foreach (string s in fileNames)
				{
					FireOpenFile(s);
				}
			}
		}

		private void frm_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				String[] fileNames = (String[])(e.Data.GetData(DataFormats.FileDrop));
				// An upper bound above -1 means at least one file. Only then is an effect set, and
				// without an effect WinForms does not raise DragDrop.
				if (fileNames.GetUpperBound(0) > -1)
				{
					e.Effect = DragDropEffects.All;
				}
			}
		}
	}
}
