/*
 * Maps one position to another through a list of ints that is built lazily. The first access
 * allocates Capacity zero-filled slots and raises CreateIndex, whose handlers fill them through
 * Add. A Capacity change, an out-of-range lookup, or SetDirty followed by Invalidate drops the
 * list, and the next access rebuilds it. While IndexCreationInProgress is set, Add, RemoveAt,
 * Count and ContainsKey skip EnsureValid so handlers can call them, but the indexer throws.
 * Enabled comes from an explicit value, else from EnabledHandler, else it is true.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Liefert die Referenz der Ergebnisliste. Basiert nicht auf Werten sondern auf der Position in der
	/// Datenquelle.
	/// </summary>
     public class ReferenceIndex :IIndex, IDisposable
     {
         protected List<int> m_Idx;
		
         private bool? _ExplicitEnabled;

		 /// <summary>
		 /// Wird ein fester Wert für enabled gesetzt, wird der EnabledHandler für diesen Index ignoriert.
		 /// </summary>
		 public bool Enabled
		 {
			 get
			 {
				 if (_ExplicitEnabled.HasValue)
				 {
					 return _ExplicitEnabled.Value;
				 }
				 Func<bool> enabledHandler = EnabledHandler;
				 if (enabledHandler == null)
				 {
					 return true;
				 }
				 return enabledHandler();
			 }
			 set { _ExplicitEnabled = value; }
		 }

		 public Func<bool> EnabledHandler
		 {
			 get;
			 set;
		 }

		 /// <summary>
		 /// Der Name zum Identifizieren des Index ab dem Aufrufer.
		 /// </summary>
         public string Name { get; set; }
		
		 protected int m_Capacity;

		 /// <summary>
		 /// Die Anzahl der Indizes, die Zugegriffen werden können.</summary>
		 public int Capacity
		 {
			 get
			 {
				 return m_Capacity;
			 }
			 set
			 {
				 if (m_Capacity == value)
				 {
					 return;
				 }
				 m_Capacity = value;
				 // During creation the list is reallocated at once with the new size, discarding
				 // what handlers have written so far; otherwise it is dropped and rebuilt on the
				 // next access.
				 if (IndexCreationInProgress)
				 {
					 InternalCreateIndex();
				 } else
				 {
					SetDirty(null);
				 	Invalidate();
				 }
			 }
		 }

		 protected bool IndexCreationInProgress;

		 private bool m_IsDirty;

		 public ReferenceIndex(string name)
		 {
			 Name = name;
			 m_Idx = null;
			 IsDirty = true;
		 }

		 protected ReferenceIndex(string name, int capacity)
			 : this(name)
		 {
			 Capacity = capacity;
		 }

		 /// <summary>
		 /// Greift auf den Index zu für diesen Schlüssel (Array-Indizierung). Beim ersten Zugriff wird der
		 /// Index erstellt.
		 /// </summary>
		 /// <param name="key"></param>
		 /// <returns></returns>
		 public int this[object key]
		 {
			 get
			 {
				 EnsureValid();
				 // The key must be a boxed int, otherwise the cast throws. An out-of-range key
				 // drops the list so the next access rebuilds it, and returns -1.
				 if ((int)key >= m_Capacity || (int)key < 0)
                                          {
					 BriveVik.Common.Logging.TraceHelper.Assert();
					 SetDirty(null);
					 Invalidate();
					 return -1;
				 }
				 return m_Idx[(int)key];
			 }
		 }

		 public bool ContainsKey(int key)
		 {
			 if (!IndexCreationInProgress)
			 {
				 EnsureValid();
			 }
			 return key < m_Idx.Count;
		 }

		 public void Add(int key, int idx)
		 {
			 if (!IndexCreationInProgress)
			 {
				 EnsureValid();
			 }
			 // Keys must stay contiguous: with 3 entries, key 3 appends, keys 0 to 2 overwrite,
			 // and key 4 throws. The Capacity field then follows the list length directly,
			 // bypassing the setter so nothing is invalidated.
			 if (key > m_Idx.Count)
			 {
				 throw new InvalidOperationException("145313122011");
			 }
			 else if (key == m_Idx.Count)
			 {
				 m_Idx.Add(idx);
			 }
			 else
			 {//key<m_Idx.Count
				 m_Idx[key] = idx;
			 }
			 m_Capacity = m_Idx.Count;
		 }

		 public void RemoveAt(int key)
		 {
			 if (!IndexCreationInProgress)
			 {
				 EnsureValid();
			 }
			 if (key >= m_Idx.Count)
			 {
				 throw new InvalidOperationException();
			 }
			 var oldIndex = m_Idx[key];
			 m_Idx.RemoveAt(key);
			 // Stored values above the removed one move down by one: RemoveAt(1) on [2,0,1]
			 // removes 0 and leaves [1,0].
			 for (var i = 0; i < m_Idx.Count; i++)
			 {
				 if (m_Idx[i] > oldIndex)
				 {
					 m_Idx[i] = m_Idx[i] - 1;
				 }
			 }
			 m_Capacity = m_Idx.Count;
		 }

		 public int Count
		 {
			 get
			 {
				 if (!IndexCreationInProgress)
				 {
					 EnsureValid();
				 }
				 return m_Idx.Count;
			 }
		 }

		 public event EventHandler CreateIndex;

		 public bool IsDirty
		 {
			 get
			 {
				 // A list that was never built, or has already been dropped, never counts as
				 // dirty.
				 return Enabled && m_IsDirty && m_Idx != null;
			 }
			 protected set { m_IsDirty = value; }
		 }

		 public bool Invalid
		 {
			 get { return m_Idx == null; }
		 }

		 public virtual void SetDirty(IndexInvalidationArgs ia)
		 {
			 if (!Enabled)
			 {
				 return;
			 }
			 IsDirty = true;
		 }

		 public virtual bool Invalidate()
		 {
			 var invalidated = false;
			 // A disabled index always drops its list; an enabled one does so only when dirty and
			 // not being built. Returns whether the list was dropped.
			 if (!Enabled || (Enabled && IsDirty && !IndexCreationInProgress))
			 {
				 m_Idx = null;
				 IsDirty = false;
				 invalidated = true;
			 }
			 return invalidated;
		 }

		 protected void EnsureValid()
		 {
			 if (IndexCreationInProgress)
			 {
				 throw new InvalidOperationException("Index creation in progress");
			 }
			 if (m_Idx == null)
			 {
				 InternalCreateIndex();
			 }
		 }

		 protected virtual void InternalCreateIndex()
		 {
			 m_Idx = new List<int>(new int[m_Capacity]);
			 // Re-entry from the Capacity setter during creation stops after reallocating, so
			 // CreateIndex is not raised a second time.
			 if (IndexCreationInProgress)
			 {
				 return;
			 }
			 IndexCreationInProgress = true;
			 try
			 {
				 if (CreateIndex != null)
				 {
					 CreateIndex(this, EventArgs.Empty);
				 }
			 }
			 finally
			 {
				 // Both flags are reset even when a handler throws, and any partly filled list
				 // stays in place.
				 IndexCreationInProgress = false;
				 IsDirty = false;
			 }
		 }

		 public void Dispose()
		 {
			 m_Idx = null;
			 CreateIndex = null;
		 }
     }
}
