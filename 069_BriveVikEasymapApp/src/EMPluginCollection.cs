using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App
{
	/// <summary>
	/// Eine Liste aller geladenen Plugins.
	/// </summary>
	public sealed class EMPluginCollection : IDisposable, IEnumerable<IEMPlugin>
	{
		/// <summary>
		/// The collection owns the plugins. Dispose disposes every plugin in it.
		/// </summary>
		private List<IEMPlugin> m_Liste = new List<IEMPlugin>();

		internal EMPluginCollection()
		{
		}

		/// <summary>
		/// Liefert das Plugin am angegebenen Index.
		/// </summary>
		public IEMPlugin this[int index] => this.m_Liste[index];

		/// <summary>
		/// Liefert die Anzahl der Elemente in der Liste.
		/// </summary>
		public int Count => this.m_Liste.Count;

		internal void Add(IEMPlugin plugin)
		{
			this.m_Liste.Add(plugin);
		}

		internal void AddRange(IEnumerable<IEMPlugin> liste)
		{
			this.m_Liste.AddRange(liste);
		}

		internal bool Remove(IEMPlugin plugin)
		{
			return this.m_Liste.Remove(plugin);
		}

		#region IEnumerable<IEMPlugin> Members
		/// <summary>
		/// Erzeugt einen neuen Enumerator der Liste.
		/// </summary>
		public IEnumerator<IEMPlugin> GetEnumerator()
		{
			return this.m_Liste.GetEnumerator();
		}
		#endregion

		#region IEnumerable Members
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.m_Liste.GetEnumerator();
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Gibt diese Instanz frei.
		/// </summary>
		public void Dispose()
		{
			// A plugin that throws in Dispose stops the loop. The remaining plugins are then not
			// disposed and the list is not cleared.
			foreach (IEMPlugin plugin in this.m_Liste)
			{
				plugin.Dispose();
			}

			this.m_Liste.Clear();
		}
		#endregion
	}
}
