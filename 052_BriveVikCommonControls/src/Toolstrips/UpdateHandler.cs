using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Toolstrips
{
	#region UpdateHandlerEventArgs
	/// <summary>
	/// Specifies arguments for the toolstrip operations to be performed. Will be created by the UpdateHandler class.
	/// </summary>
	/// <seealso cref="BriveVik.Common.Controls.Toolstrips.UpdateHandler" />
	public class UpdateHandlerEventArgs : EventArgs
	{
		private ToolStripItem m_ToolStripItem;
		private bool m_IsActive;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public UpdateHandlerEventArgs(ToolStripItem toolStripItem, bool isActive)
		{
			m_ToolStripItem = toolStripItem;
			m_IsActive = isActive;
		}

		/// <summary>
		/// The toolstrip item which will be associated with this event.
		/// </summary>
		public ToolStripItem ToolStripItem => m_ToolStripItem;

		public bool IsActive => m_IsActive;
	}
	#endregion

	/// <summary>
	/// Provides means common operations for refreshing and updating toolstrip items by usage of a stateholder.
	/// Use the UpdateHandler when you want to modify for example the "Enabled" or "Visible" property of a toolstrip item,
	/// which should be checked constantly to match requried states with current system states.
	/// </summary>
	public sealed class UpdateHandler : IDisposable, IEnumerable<KeyValuePair<ToolStripItem, UpdateHandlerEventHandler>>
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instancef the <see cref="UpdateHandler"/> class.
		/// </summary>
		public UpdateHandler(Control parent)
		{
			m_Control = parent;
		}

		#endregion

		#region Propertys

		/// <summary>
		/// Gets the stateholder instance at the specified index. Returns ToolStripItem, handler-delegate pair.
		/// </summary>
		public KeyValuePair<ToolStripItem, UpdateHandlerEventHandler> this[int index] => m_UpdateHandler[index];

		/// <summary>
		/// Counts the registered stateholders and returns their total number.
		/// </summary>
		public int Count => m_UpdateHandler.Count;

		#endregion

		#region AddHandler / RemoveHandler

		/// <summary>
		/// Add the specified handler is added in the stateholder list.
		/// </summary>
		public void AddHandler(ToolStripItem toolStripItem, UpdateHandlerEventHandler handler)
		{
			// Items may be registered more than once, and each pair is called on every Update.
			m_UpdateHandler.Add(new KeyValuePair<ToolStripItem, UpdateHandlerEventHandler>(toolStripItem, handler));
		}

		/// <summary>
		///  Remove the item from the internal list.
		/// </summary>
		public void RemoveHandler(ToolStripItem toolStripItem)
		{
			// Copying the list allows removal while iterating; every pair for the item is removed.
			foreach (var pair in m_UpdateHandler.ToArray())
			{
				if (pair.Key == toolStripItem)
					m_UpdateHandler.Remove(pair);
			}
		}

		public void RemoveHandler(UpdateHandlerEventHandler handler)
		{
			foreach (var pair in m_UpdateHandler.ToArray())
			{
				if (pair.Value == handler)
					m_UpdateHandler.Remove(pair);
			}
		}

		#endregion

		#region Update

		/// <summary>
		/// Will be fired before the update operation starts, cancellable.
		/// </summary>
		public event CancelEventHandler BeforeUpdate;

		public event EventHandler AfterUpdate;

		/// <summary>
		/// Will be fired before the update operation performs on a particular ToolStripItem.
		/// </summary>
		public event CancelEventHandler BeforeUpdateHandler;

		/// <summary>
		/// Updates the state of the registered toolstrip items by calling their handlers.
		/// Will be oftened performed withs similar code that does the following:
		/// <code>
		///   // Example: Update clipboard operations if need be.
		///   if (toolbar == Toolbars.Edit)
		///   {
		///      _tbUpdate.AddHandler(_tbiCopy, new UpdateHandlerEventHandler(tsdp_ActiveWindowChanged));
		///      _tbUpdate.AddHandler(_tbiPaste, new UpdateHandlerEventHandler(tsdp_ActiveWindowChanged));
		///   }
		///				
		///.private void tsdp_ActiveWindowChanged(Object sender, UpdateHandlerEventArgs e)
		///.{
		///.   if (sender != this)
		///.      return;
		///.   if (e.ToolStripItem.Owner != _tsMain)
		///.      return;
		///.   ToolStripButton tsb;
		///.   switch (e.ToolStripItem.Name)
		///.   {
		///.      case "Copy":
		///.         tsb = e.ToolStripItem as ToolStripButton;
		///.         if (this.ActiveMdiChild == null
		///.            || e.IsActive == false)
		///.            tsb.Enabled = false;
		///.         else
		///.            tsb.Enabled = new ClipboardHandler(new List<SearchableControl>(new UIUtils.EnumerateVisibleControls(ActiveControl))).IsCopyEnabled();
		///.         break;
		///.      case "Paste":
		///.         tsb = e.ToolStripItem as ToolStripButton;
		///.         if (this.ActiveMdiChild == null
		///.            || e.IsActive == false)
		///.            tsb.Enabled = false;
		///.         else
		///.            tsb.Enabled = new ClipboardHandler(new List<SearchableControl>(new UIUtils.EnumerateVisibleControls(ActiveControl))).IsPasteEnabled();
		///.         break;
		///.   }
		///}
		///
		/// </code>
		/// </summary>
		public void Update()
		{
			if (BeforeUpdate != null)
			{
				CancelEventArgs e = new CancelEventArgs();
				BeforeUpdate(m_Control, e);
				// Cancelling BeforeUpdate skips all handlers and AfterUpdate as well.
				if (e.Cancel)
					return;
			}
			// Activity is determined once per update and passed to every handler.
			bool active = IsControlActive();
			foreach (var pair in m_UpdateHandler)
			{
				if (BeforeUpdateHandler != null)
				{
					CancelEventArgs e = new CancelEventArgs();
					// The sender here is the key-value pair, not the control, so subscribers can
					// cancel a single item.
					BeforeUpdateHandler(pair, e);
					if (e.Cancel)
						continue;
				}
				UpdateHandlerEventArgs eze = new UpdateHandlerEventArgs(pair.Key, active);
				if (pair.Value != null)
					pair.Value(m_Control, eze);
			}
			if (AfterUpdate != null)
				AfterUpdate(m_Control, EventArgs.Empty);
		}

		#endregion

		#region IsControlActive

		/// <summary>
		/// Determines whether this instance is control active.
		/// </summary>
		/// <returns></returns>
		public bool IsControlActive()
		{
			// The instance overload always reports active, so handlers always receive IsActive
			// true.
			return true;
		}

		/// <summary>
		/// Determines whether the specified control is active.
		/// </summary>
		/// <returns>
		///   <c>true</c> if the specified control is active; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsControlActive(Control c)
		{
			if (c == null)
				throw new ArgumentException();
			// Walks the chain of active controls from the form downward; c is active when it lies
			// on that chain.
			Control parent = c.FindForm();
			while (parent != null)
			{
				if (parent == c)
					return true;
				if (parent is IContainerControl)
					parent = ((IContainerControl)parent).ActiveControl;
				else
					parent = null;
			}
			return false;
		}

		#endregion

		#region IEnumerable<KeyValuePair<ToolStripItem,UpdateHandlerEventHandler>> Members

		public IEnumerator<KeyValuePair<ToolStripItem, UpdateHandlerEventHandler>> GetEnumerator()
		{
			return m_UpdateHandler.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_UpdateHandler.GetEnumerator();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			AfterUpdate = null;
			BeforeUpdate = null;
			BeforeUpdateHandler = null;
			m_UpdateHandler.Clear();
			// After Dispose the list is empty and handlers would receive a null sender.
			m_Control = null;
		}

		#endregion

		private Control m_Control;


		private List<KeyValuePair<ToolStripItem, UpdateHandlerEventHandler>> m_UpdateHandler =
			(new List<KeyValuePair<ToolStripItem, UpdateHandlerEventHandler>>());
	}
}
