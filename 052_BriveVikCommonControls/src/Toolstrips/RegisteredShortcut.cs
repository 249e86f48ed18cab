using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Specifies a key combination together with the handler to be called and its availability.
	/// </summary>
	public class RegisteredShortcut : IDisposable
	{
		private Avalablility m_Availability;
		private Keys m_Key;
		private KeyEventHandler m_EventHandler;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public RegisteredShortcut()
		{
		}

		/// <summary>
		/// Gets and sets where the shortcut is available.
		/// </summary>
		public Avalablility Availability
		{
			get { return m_Availability; }
			set { m_Availability = value; }
		}

		/// <summary>
		/// Gets and sets the key combination.
		/// </summary>
		public Keys Key
		{
			get { return m_Key; }
			set { m_Key = value; }
		}

		/// <summary>
		/// Gets and sets the handler to be called when the key combination is pressed.
		/// </summary>
		public KeyEventHandler EventHandler
		{
			get { return m_EventHandler; }
			set { m_EventHandler = value; }
		}

		/// <summary>
		/// Disposing only drops the handler reference; the shortcut can still be registered but
		/// will no longer call anything.
		/// </summary>
		public void Dispose()
		{
			m_EventHandler = null;
		}
	}
}
