using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Specifies a mechanism to register events for key given events. This class is typically
	/// used to combine Menu's ToolStripMenuItem.ShortCutKeys with events which can also
	/// be used in a special context menu or at another position.
	/// </summary>
	public sealed class RegisteredShortcuts : IDisposable, IEnumerable<RegisteredShortcut>
	{
		private List<RegisteredShortcut> m_Shortcuts = new List<RegisteredShortcut>();

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public RegisteredShortcuts()
		{
		}

		/// <summary>
		/// Get the registered shortcut with the given index.
		/// </summary>
		public RegisteredShortcut this[int index] => m_Shortcuts[index];

		/// <summary>
		/// Get the count of registered shortcuts.
		/// </summary>
		public int Count => m_Shortcuts.Count;

		/// <summary>
		/// Registers a RegisteredShortcut object.
		/// </summary>
		public void RegisterShortcut(RegisteredShortcut shortcut)
		{
			// Duplicates and several shortcuts for the same key are allowed; dispatch visits them
			// in registration order.
			m_Shortcuts.Add(shortcut);
		}

		/// <summary>
		/// Registers a RegisteredShortcut object.
		/// </summary>
		public void RegisterShortcut(Keys key, KeyEventHandler handler, Avalablility availability = Avalablility.Always)
		{
			RegisteredShortcut toAdd = new RegisteredShortcut();
			toAdd.Key = key;
			toAdd.EventHandler = handler;
			toAdd.Availability = availability;
			RegisterShortcut(toAdd);
		}

		/// <summary>
		/// Will unregister the given RegisteredShortCut by identity.
		/// </summary>
		public void UnregisterShortcut(RegisteredShortcut shortcut)
		{
			if (m_Shortcuts.Contains(shortcut))
				m_Shortcuts.Remove(shortcut);
		}

		/// <summary>
		/// Will unregister all shortcuts for the given key.
		/// </summary>
		public void UnregsiterShortcut(Keys key)
		{
			// The list is copied because UnregisterShortcut removes from it while iterating.
			foreach (RegisteredShortcut rs in m_Shortcuts.ToArray())
				if (rs.Key == key)
					UnregisterShortcut(rs);
		}

		/// <summary>
		/// Will work the given pressed key according to the registered shortcuts.
		/// </summary>
		public void PerformKeyDown(object sender, KeyEventArgs e)
		{
			// allows actions to be performed before the RegisteredShortcuts are used
			if (BeforePerformKeyDown != null)
				BeforePerformKeyDown(sender, e);

			foreach (RegisteredShortcut rs in m_Shortcuts)
			{
				// Shortcuts available in the context menu still run after the key was already
				// handled elsewhere.
				if (e.Handled == false
					|| rs.Availability == Avalablility.InContextMenu)
				{
					// Key values combine the key code and modifier flags, so Ctrl+C must be
					// registered as Keys.Control | Keys.C.
					Keys check = e.KeyCode | e.Modifiers;
					if (rs.Key == check)
					{
						// "handled" controls per shortcut whether the EventHandler has been called,
						// so that it is not called twice because of the KeyDown event of the ContextMenu.
						bool handled = false;
						if (BeforePerformRegisteredShortcut != null)
						{
							CancelEventArgs cea = new CancelEventArgs();
							BeforePerformRegisteredShortcut(rs, cea);
							if (cea.Cancel == true)
								continue;
						}
						if (rs.EventHandler != null)
						{
							rs.EventHandler(sender, e);
							e.Handled = true;
							handled = true;
						}
						if (AfterPerformRegisteredShortcut != null)
							AfterPerformRegisteredShortcut(rs, e);
						// stop only if an eventhandler has been performed
						if (handled == true)
							break;
					}
				}
			}
			if (AfterPerformKeyDown != null)
				AfterPerformKeyDown(sender, e);
		}

		public event KeyEventHandler BeforePerformKeyDown;
		public event KeyEventHandler AfterPerformKeyDown;
		public event System.ComponentModel.CancelEventHandler BeforePerformRegisteredShortcut;
		public event EventHandler AfterPerformRegisteredShortcut;

		public IEnumerator<RegisteredShortcut> GetEnumerator()
		{
			return m_Shortcuts.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_Shortcuts.GetEnumerator();
		}

		#region IDisposable Members

		public void Dispose()
		{
			AfterPerformKeyDown = null;
			AfterPerformRegisteredShortcut = null;
			BeforePerformKeyDown = null;
			BeforePerformRegisteredShortcut = null;
			// Each shortcut is disposed, so handlers are dropped even for shortcuts still
			// referenced elsewhere.
			foreach (RegisteredShortcut rs in m_Shortcuts)
				rs.Dispose();
			m_Shortcuts.Clear();
		}

		#endregion
	}
}
