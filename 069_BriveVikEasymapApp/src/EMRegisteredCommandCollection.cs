using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace BriveVik.Easymap.App
{
	/// <summary>
	/// Liste der registrierten Commands.
	/// </summary>
	public sealed class EMRegisteredCommandCollection : IDisposable, IEnumerable<EMRegisteredCommand>
	{
		private List<EMRegisteredCommand> m_Items = new List<EMRegisteredCommand>();

		internal EMRegisteredCommandCollection()
		{
		}

		/// <summary>
		/// Wird ausgelöst wenn ein EMRegisteredCommand hinzugefügt wird.
		/// </summary>
		public event EventHandler Added;

		/// <summary>
		/// Wird ausgelöst wenn ein EMRegisteredCommand entfernt wird.
		/// </summary>
		public event EventHandler Removed;

		/// <summary>
		/// Liefert den Command am angegebenen Index.
		/// </summary>
		public EMRegisteredCommand this[int index] => this.m_Items[index];

      /// <summary>
		/// Fügt der Easymap-Applikation einen Command hinzu.
		/// </summary>
		/// <param name="command">Der Command der der Applikation hinzu gefügt werden soll.</param>
		public void Add(EMRegisteredCommand command)
		{
			this.m_Items.Add(command);

			if (this.Added != null)
			{
				// Added is raised with the command as sender after it has been appended, so
				// handlers already see it in the list.
				this.Added(command, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Entfernt einen Command von der Applikation.
		/// </summary>
		/// <param name="command">Der zu entfernende Command.</param>
		public bool Remove(EMRegisteredCommand command)
		{
			// Removed is raised even if the command was not in the list. Callers can tell this
			// case apart by the return value.
			bool result = this.m_Items.Remove(command);

			if(this.Removed != null)
			{
				this.Removed(command, EventArgs.Empty);
			}

			return result;
		}

		/// <summary>
		/// Liefert die Anzahl der Elemente in der Liste.
		/// </summary>
		public int Count => this.m_Items.Count;

      /// <summary>
		/// Alle Commands entfernen lassen.
		/// </summary>
		public void Clear()
		{
			// A copy is iterated because Remove changes the list. Each command raises its own
			// Removed event and is not disposed.
			foreach (EMRegisteredCommand command in this.m_Items.ToArray())
			{
				this.Remove(command);
			}
		}

		#region IDisposable Members
		/// <summary>
		/// Gibt diese Instanz frei.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:DisposeMethodsShouldCallGCSuppressFinalize")]
		public void Dispose()
		{
			// Dispose, unlike Clear, disposes every command and raises no Removed events.
			foreach (EMRegisteredCommand command in this.m_Items)
			{
				command.Dispose();
			}

			this.m_Items.Clear();
			// Subscribers are dropped so the collection keeps no handlers alive after disposal.
			this.Added = null;
			this.Removed = null;
		}
		#endregion

		#region IEnumerable<EMRegisteredCommand> Members
		/// <summary>
		/// Erzeugt einen neuen Enumerator.
		/// </summary>
		public IEnumerator<EMRegisteredCommand> GetEnumerator()
		{
			return this.m_Items.GetEnumerator();
		}
		#endregion

		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.m_Items.GetEnumerator();
		}
		#endregion

		#region Suche
		/// <summary>
		/// Liefert den Index des Commands.
		/// </summary>
		/// <param name="item">Command</param>
		/// <returns>a <c>int</c> value.</returns>
		public int IndexOf(EMRegisteredCommand item)
		{
			return this.m_Items.IndexOf(item);
		}

		/// <summary>
		/// Prüft ob der Command enthalten ist.
		/// </summary>
		/// <param name="item">Command</param>
		/// <returns>a <c>bool</c> value.</returns>
		public bool Contains(EMRegisteredCommand item)
		{
			return this.m_Items.Contains(item);
		}
		#endregion
	}
}
