using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Basis der dictionary-basierten Indizes. Der Inhalt wird bei Bedarf über das Ereignis
	/// <see cref="CreateIndex"/> aufgebaut: beim ersten Zugriff und nach jeder Invalidierung.
	/// </summary>
	[DebuggerDisplay("Name = {Name}, Type={GetType()}")]
	public class Index<TKey, TValue> : IEnumerable, IDisposable
	{
		private readonly IEqualityComparer<TKey> m_Comparer;
		private int m_Capacity;
		private bool m_IsDirty = true;
		private bool m_Created;

		protected Dictionary<TKey, TValue> m_Idx;

		public Index(string name)
			: this(name, null, 0)
		{
		}

		public Index(string name, int capacity)
			: this(name, null, capacity)
		{
		}

		public Index(string name, IEqualityComparer<TKey> comparer, int capacity)
		{
			Name = name;
			m_Comparer = comparer;
			m_Capacity = capacity < 0 ? 0 : capacity;
			Enabled = true;
			m_Idx = CreateDictionary();
		}

		public string Name { get; set; }

		public bool Enabled { get; set; }

		/// <summary>
		/// Wahr, wenn der Index als veraltet markiert ist und neu aufgebaut werden muss.
		/// </summary>
		public bool IsDirty => Enabled && m_IsDirty;

		/// <summary>
		/// Anfangsgröße des Index; wirkt beim nächsten Neuaufbau.
		/// </summary>
		public int Capacity
		{
			get { return m_Capacity; }
			set { m_Capacity = value < 0 ? 0 : value; }
		}

		/// <summary>
		/// Wird während des Aufbaus durch <see cref="CreateIndex"/> gesetzt.
		/// </summary>
		protected bool IndexCreationInProgress { get; private set; }

		/// <summary>
		/// Wird ausgelöst, wenn der Index (neu) gefüllt werden muss.
		/// </summary>
		public event EventHandler CreateIndex;

		protected Dictionary<TKey, TValue> CreateDictionary()
		{
			return m_Comparer == null
				? new Dictionary<TKey, TValue>(m_Capacity)
				: new Dictionary<TKey, TValue>(m_Capacity, m_Comparer);
		}

		/// <summary>
		/// Markiert den Index als veraltet.
		/// </summary>
		public virtual void SetDirty(IndexInvalidationArgs ia)
		{
			m_IsDirty = true;
		}

		/// <summary>
		/// Verwirft den Inhalt, wenn der Index als veraltet markiert ist; der Neuaufbau erfolgt beim
		/// nächsten Zugriff.
		/// </summary>
		/// <returns>true, wenn der Index verworfen wurde.</returns>
		public virtual bool Invalidate()
		{
			if (Enabled && m_IsDirty)
			{
				m_Idx = CreateDictionary();
				m_Created = false;
				m_IsDirty = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sorgt dafür, dass der Index aufgebaut und aktuell ist.
		/// </summary>
		protected void EnsureValid()
		{
			if (!Enabled || IndexCreationInProgress)
				return;
			if (m_IsDirty)
				Invalidate();
			if (m_Created)
				return;
			// The flag is set before the handlers run, so their Add calls do not start another
			// build.
			m_Created = true;
			IndexCreationInProgress = true;
			try
			{
				CreateIndex?.Invoke(this, EventArgs.Empty);
			}
			catch
			{
				m_Created = false;
				throw;
			}
			finally
			{
				IndexCreationInProgress = false;
			}
		}

		/// <summary>
		/// Trägt einen Schlüssel ein; ein vorhandener Eintrag wird ersetzt.
		/// </summary>
		public virtual void Add(TKey key, TValue value)
		{
			m_Idx[key] = value;
		}

		public virtual bool Remove(TKey key)
		{
			return m_Idx.Remove(key);
		}

		public bool ContainsKey(TKey key)
		{
			EnsureValid();
			return m_Idx.ContainsKey(key);
		}

		public int Count
		{
			get
			{
				EnsureValid();
				return m_Idx.Count;
			}
		}

		/// <summary>
		/// Liefert den Wert zum Schlüssel; bei unbekanntem Schlüssel -1 für Positionen, sonst den
		/// Standardwert.
		/// </summary>
		public TValue this[TKey key]
		{
			get
			{
				EnsureValid();
				TValue value;
				if (key != null && m_Idx.TryGetValue(key, out value))
					return value;
				if (typeof(TValue) == typeof(int))
					return (TValue)(object)(-1);
				return default(TValue);
			}
		}

		public virtual IEnumerator GetEnumerator()
		{
			EnsureValid();
			return m_Idx.GetEnumerator();
		}

		public virtual void Dispose()
		{
			CreateIndex = null;
			m_Idx = CreateDictionary();
			m_Created = false;
		}
	}
}
