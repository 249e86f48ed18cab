/*
 * Keeps a two-way mapping between arbitrary keys and dense positions 0..Count-1. A list gives the
 * key at each position, and a dictionary gives the position of each key. New keys are appended at
 * the end. Removing a key moves every later position down by one, and replacing a key keeps its
 * position. Each change that goes ahead raises BeforeChange and AfterChange around it and rechecks
 * that both containers have equal counts. A custom comparer must be set before the first key is
 * added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Data.Common.Indexing
{
	/// <summary>
	/// Übersetzt Indizes in Schlüssel und Schlüssel in Indizes.
	/// </summary>
	public class IndexToKeyMapper: ICloneable
	{
		/// <summary>
		/// Built with the current Comparer; it must hold exactly the keys of m_IndexToKey, each
		/// mapped to its position in that list.
		/// </summary>
		private Dictionary<object, int> m_keyToIndex;
		private List<object> m_IndexToKey;

		/// <summary>
		/// Standard-constructor.
		/// </summary>
		public IndexToKeyMapper()
		{
			Init();
		}

		private IEqualityComparer<object> m_comparer;

		/// <summary>
		/// Init first builds the containers with the default comparer, and the Comparer setter then
		/// rebuilds them, which it allows because both are still empty.
		/// </summary>
		public IndexToKeyMapper(IEqualityComparer<object> comparer)
		{
			Init();
			Comparer = comparer;
		}

		private void CheckKonsistenz()
		{
			if (m_keyToIndex == null)
			{
				throw new Exception("m_keyToIndex == null");
			}
			if (m_IndexToKey == null)
			{
				throw new Exception("m_IndexToKey == null");
			}
			if (m_keyToIndex.Count != m_IndexToKey.Count)
			{
				throw new Exception("m_keyToIndex.Count!=m_IndexToKey.Count");
			}
		}

		private void Init()
		{
			m_keyToIndex = CreateKeyToIndex();
			m_IndexToKey = CreateIndexToKey();
			CheckKonsistenz();
		}

		public IEqualityComparer<object> Comparer
		{
			get { return m_comparer; }
			set
			{
				// Existing dictionary entries would still sit under the old equality rules, so
				// only an empty mapper accepts a new comparer.
				if (m_keyToIndex.Count > 0 || m_IndexToKey.Count > 0)
				{
					throw new InvalidOperationException("Die Eigenschaft darf nicht mehr verändert werden, wenn bereits Elemente eingefügt wurden.");
				}
				m_comparer = value;
				m_keyToIndex = CreateKeyToIndex();
				m_IndexToKey = CreateIndexToKey();
				CheckKonsistenz();
			}
		}


		public int Count
		{
			get
			{
				CheckKonsistenz();
				return m_IndexToKey.Count;
			}
		}

		public void Clear()
		{
			m_keyToIndex.Clear(); m_IndexToKey.Clear();
			CheckKonsistenz();
		}

		public class ChangedEventArgs: EventArgs
		{
			public Object Key;

			public ChangedEventArgs(Object key)
			{
				this.Key = key;
			}
		}

		public event EventHandler<ChangedEventArgs> BeforeChange;
		public event EventHandler<ChangedEventArgs> AfterChange;

		private void RaiseBeforeChange(object key)
		{
			if (BeforeChange != null)
			{
				BeforeChange(this, new ChangedEventArgs(key));
			}
		}

		private void RaiseAfterChange(object key)
		{
			if (AfterChange != null)
			{
				AfterChange(this, new ChangedEventArgs(key));
			}
		}

		public bool ContainsKey(object key)
		{
			if (key == null) throw new ArgumentNullException("key");
			return (KeyToIndex(key) >= 0);
		}

		/// <summary>
		/// When the mapper is empty, the dictionary is recreated with a capacity sized for the
		/// input, capped at 2000: 100 keys give 100*6/5+1 = 121. Keys already present are skipped
		/// by AddKey.
		/// </summary>
		public void AddKeys(IEnumerable<object> keys)
		{
			if (m_keyToIndex == null || m_keyToIndex.Count == 0)
			{
				m_keyToIndex = CreateKeyToIndex(Math.Min(2000, (keys.Count() * 6 / 5) + 1));
			}
			foreach (var key in keys)
			{
				AddKey(key);
			}
		}

		public void AddKey(Object key)
		{
			if (key == null) throw new ArgumentNullException("key");
			// A key that is already present keeps its position and raises no events.
			if (KeyToIndex(key) >= 0)
			{
				return;
			}
			RaiseBeforeChange(key);
			var index = m_IndexToKey.Count;
			m_IndexToKey.Add(key);
			m_keyToIndex[key] = index;
			CheckKonsistenz();
			RaiseAfterChange(key);
		}

		/// <summary>
		/// Entfernt diesen Schlüssel.
		/// </summary>
		/// <param name="key"></param>
		public void RemoveKey(Object key)
		{
			if (key == null) throw new ArgumentNullException("key");
			var index = KeyToIndex(key);
			if (index < 0)
			{
				return;
			}
			// Later positions move down by one so they stay dense: with A=0, B=1, C=2, removing B
			// leaves A=0, C=1. The keys are copied to an array because the dictionary is written
			// during the loop.
			foreach (var t in m_keyToIndex.Keys.ToArray())
			{
				if (m_keyToIndex[t] > index) m_keyToIndex[t] = m_keyToIndex[t] - 1;
			}
			RaiseBeforeChange(key);
			m_IndexToKey.RemoveAt(index);
			m_keyToIndex.Remove(key);
			CheckKonsistenz();
			RaiseAfterChange(key);
		}

		/// <summary>
		/// Ersetzt einen Schlüssel, der zugehörige Index bleibt erhalten.
		/// </summary>
		public void ChangeKeyValue(object keyOld, object keyNew)
		{
			if (keyOld == null || keyNew == null) throw new ArgumentNullException();
			var index = KeyToIndex(keyOld);
			if (index < 0)
			{
				return;
			}
			// keyNew may already be present only at the same position, which happens when it
			// equals keyOld under the comparer; any other position would give one key two
			// positions.
			if (m_keyToIndex.ContainsKey(keyNew) && m_keyToIndex[keyNew] != index)
			{
				throw new ArgumentException(string.Format("Es wird versucht, den Schlüssel {0} zum zweiten Mal in den IndexToKeyMapper einzutragen. (Indizes: {1} und {2})", keyNew, index, m_keyToIndex[keyNew]));
			}
			// BeforeChange reports the old key and AfterChange the new one.
			RaiseBeforeChange(keyOld);
			m_keyToIndex.Remove(keyOld);
			m_IndexToKey[index] = keyNew;
			m_keyToIndex[keyNew] = index;
			CheckKonsistenz();
			RaiseAfterChange(keyNew);
		}

		public IEnumerable<Object> ValidKeys
		{
			get
			{
				CheckKonsistenz();
				foreach (var o in m_IndexToKey)
				{
					yield return o;
				}
			}
		}

		public IEnumerable<int> ValidIndices
		{
			get
			{
				CheckKonsistenz();
				for (var i = 0; i < m_IndexToKey.Count; i++)
				{
					yield return i;
				}
			}
		}

		private Dictionary<object, int> CreateKeyToIndex()
		{
			return CreateKeyToIndex(2000);
		}

		private Dictionary<object, int> CreateKeyToIndex(int capacity)
		{
			var keyToIndex = new Dictionary<object, int>(capacity, Comparer);

			return keyToIndex;
		}

		private List<object> CreateIndexToKey()
		{
			var list = new List<object>();
			return list;
		}

		/// <summary>
		/// Returns -1 for an unknown key; a null key makes the dictionary lookup throw
		/// ArgumentNullException.
		/// </summary>
		public int KeyToIndex(object key)
		{
			CheckKonsistenz();
			int retval;
			if (m_keyToIndex.TryGetValue(key, out retval))
			{
				return retval;
			}
			else
			{
				return -1;
			}
		}

		public int this[object key]
		{
			get
			{
				CheckKonsistenz();
				return KeyToIndex(key);
			}
		}

		public object IndexToKey(int index)
		{
			CheckKonsistenz();
			if (index < 0 || index >= m_keyToIndex.Count)
			{
				throw new IndexOutOfRangeException();
			}
			return m_IndexToKey[index];
		}

		public object this[int index]
		{
			get
			{
				CheckKonsistenz();
				return IndexToKey(index);
			}
		}

		#region Clone

		/// <summary>
		/// Erstellt eine Kopie mit denselben Schlüsseln und Indizes.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// The copy gets its own containers holding the same keys, positions and comparer, but
			// no event subscribers; the key objects themselves are shared.
			var copy = new IndexToKeyMapper(Comparer);
			copy.m_keyToIndex = new Dictionary<object, int>(m_keyToIndex, m_keyToIndex.Comparer);
			copy.m_IndexToKey = new List<object>(m_IndexToKey);
			return copy;
		}

		#endregion
	}
}
