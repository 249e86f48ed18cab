/*
 * Exposes the key data of a windowless component key event to COM. Every property reads through to
 * the Windows Forms KeyEventArgs inside the wrapped event. Setting KeyHandled or SuppressKeyPress
 * therefore changes that object, and the code that raised the event sees the change.
 */
using System.Windows.Forms;

namespace Easymap.AddIn.Common
{
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(Easymap.AddIn.COM.IKeyEventArgs))]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class KeyEventArgs : WindowlessComponentEventArgs, Easymap.AddIn.COM.IKeyEventArgs
	{
		internal KeyEventArgs(BriveVik.WindowlessComponents.KeyEventArgsF args) : base(args) { }

		/// <summary>
		/// Casts the base class's stored args back to the key type; this holds because the only
		/// constructor takes that type.
		/// </summary>
		internal BriveVik.WindowlessComponents.KeyEventArgsF KeyArgs
		{
			get { return (BriveVik.WindowlessComponents.KeyEventArgsF)m_EventArgs; }
		}

		public bool Alt { get { return KeyArgs.KeyEventArgs.Alt; } }

		public bool Control { get { return KeyArgs.KeyEventArgs.Control; } }

	

		public bool KeyHandled { get { return KeyArgs.KeyEventArgs.Handled; } set { KeyArgs.KeyEventArgs.Handled = value; } }

		public Keys KeyCode { get { return KeyArgs.KeyEventArgs.KeyCode; } }

		public Keys KeyData { get { return KeyArgs.KeyEventArgs.KeyData; } }

		public int KeyValue { get { return KeyArgs.KeyEventArgs.KeyValue; } }

		public Keys Modifiers { get { return KeyArgs.KeyEventArgs.Modifiers; } }


		public virtual bool Shift { get { return KeyArgs.KeyEventArgs.Shift; } }

		public bool SuppressKeyPress { get { return KeyArgs.KeyEventArgs.SuppressKeyPress; } set { KeyArgs.KeyEventArgs.SuppressKeyPress = value; } }
	}
}
