using BriveVik.OGRWrapper;
using BriveVik.Common.Comparison;
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	/// <summary>
	/// Maps the values of one key column to feature positions.
	/// </summary>
	class KeyToIndexMapping
	{
		bool m_bNormalizeKeys = true;
		Dictionary<object, uint> m_keyToIndex;

		/// <summary>
		///		Überführt einen Schlüssel in das numerische Index für das Feature.
		///		Wenn ein Schlüssel nicht gefunden werden kann wird -1 zurückgegeben.
		/// </summary>
		public int KeyToIndex(object key)
		{
			// Before SetKeys, or after Clear, every lookup yields -1.
			if(m_keyToIndex==null)
				return -1;

			object normalized = GetNormalized(key);

			uint index;
			if(!m_keyToIndex.TryGetValue(normalized, out index))
				return -1;
			return (int) index;
		}

		/// <summary>
		///     Erzwingt das Verwerfen der Zuordnungen
		/// </summary>
		public void Clear()
		{
			m_keyToIndex=null;
		}


		/// <summary>
		///     Gibt den normierten Schlüssel zurück
		/// </summary>
		object GetNormalized(object obj)
		{
			// Normalized keys are used only while they are unique; otherwise the plain ToString
			// form is used, with null becoming an empty string.
			if(m_bNormalizeKeys)
				return LTGeneralKeyComparer.GetNormalizedString(obj);
			return obj?.ToString() ?? string.Empty;
		}


		/// <summary>
		///		Erstellt die Tabelle zur KeyToIndex-Konversion
		/// </summary>
		public void SetKeys(object[] keys)
		{
			// Capacity is about 20 percent above the key count, e.g. 100 keys give 121.
			m_keyToIndex=new Dictionary<object, uint>(keys.Length*6/5+1);
			for(int n=0; n<keys.Length; n++)
			{
				object k = GetNormalized(keys[n]);
				// The first duplicate normalized key turns normalization off and restarts the loop
				// from index 0 with raw strings. A duplicate among raw strings just overwrites, so
				// the last position wins.
				if(m_bNormalizeKeys && m_keyToIndex.ContainsKey(k))
				{
					m_bNormalizeKeys=false;
					m_keyToIndex.Clear();
					// Set to -1 because the loop's n++ brings it back to 0.
					n = -1;
					continue;
				}
				// Filling starts again from an empty table, so nothing is left over from the
				// normalized pass.
				m_keyToIndex[k]=(uint) n;
			}
		}
	}


	/// <summary>
	///     Eine Verwaltungsklasse für alle Key-Indizierungen. Bei mehreren Layern mit der gleichen
	///     Datei und dem gleichen Schlüssel werden die KeyToIndex-Mappings eines Layers wieder verwendet.
	/// </summary>
	internal class KeyIndexPool
	{
		public static KeyIndexPool Instance { get; private set; } = new KeyIndexPool();

		List<_Entry> _entries;

		/// <summary>
		/// Both references are weak, so a cached mapping lives only while a layer still holds it.
		/// </summary>
		class _Entry
		{
			public WeakReference<ShapeFile> ShapeFile { get; set; }
			public int KeyColumn { get; set; }
			public WeakReference<KeyToIndexMapping> KeyToIndexMapping { get; set; }
		}

		private KeyIndexPool()
		{ }

		private KeyToIndexMapping GetExitingEntry(ShapeFile shapeFile, int keyColumn)
		{
			if (_entries == null)
			{
				_entries = new List<_Entry>();
			}

			// The loop runs backwards so that entries can be removed while it iterates.
			for (int i = _entries.Count - 1; i >= 0; i--)
			{
				var entry = _entries[i];
				// Entries whose file was collected or closed, or whose mapping was collected, are
				// dropped.
				bool isObsolete = !entry.ShapeFile.TryGetTarget(out ShapeFile sf) || !sf.IsOpen;
				isObsolete |= !entry.KeyToIndexMapping.TryGetTarget(out KeyToIndexMapping kti);
				if (isObsolete)
				{
					_entries.RemoveAt(i);
					continue;
				}
				// A match needs the same file instance, not just an equal file name.
				if (sf == shapeFile && entry.KeyColumn==keyColumn)
				{
					return kti;
				}
			}
			return null;
		}


		/// <summary>
		/// Only called after GetExitingEntry, which has created the list.
		/// </summary>
		private KeyToIndexMapping AddNewEntry(ShapeFile shapeFile, int keyColumn)
		{
			var entry = new _Entry();
			entry.KeyColumn = keyColumn;
			entry.ShapeFile = new WeakReference<ShapeFile>(shapeFile);
			var kti = BuildKeyIndexMapping(shapeFile, keyColumn);
			entry.KeyToIndexMapping = new WeakReference<KeyToIndexMapping>(kti);
			_entries.Add(entry);
			return kti;
		}

		static KeyToIndexMapping BuildKeyIndexMapping(ShapeFile shapeFile, int keyColumn)
		{
			var kti = new KeyToIndexMapping();
			if (keyColumn == -1)
			{
				throw new Exception("m_nKeyColumn == -1");
			}

			object[] keys = shapeFile.GetData((uint)keyColumn);
			// Every feature needs exactly one key; otherwise the positions would not line up with
			// the features.
			if (keys.Length != shapeFile.GetFeatureCount())
			{
				throw new Exception("Error in BuildKeyMapping");
			}
			kti.SetKeys(keys);
			return kti;
		}

		/// <summary>
		///		Gibt das KeyToIndex-Mapping zurück.
		///		@exception:Es ist was schief gelaufen und es wird einer generische Exception geworfen.
		///		
		///		Hinweis: 
		///		Das Mapping wird von der shp-Datei per GetData und anschließender Enumeration gewonnen. Das verursacht verständlicherweise
		///		Rechenzeit: insbesondere bei mehreren verschiedenen Maske-Layers auf der gleichen Datei. Datei und Schlüssel, für die
		///		eine Maske gebildet werden soll, sind aber fast immer gleich. Deshalb werden die Mappings hier zwischengespeichert.
		/// </summary>
		public KeyToIndexMapping  GetKeyToIndexMapping(ShapeFile shapeFile, int keyColumn)
		{
			KeyToIndexMapping kti = GetExitingEntry(shapeFile, keyColumn);
			if (kti != null)
			{
				return kti;
			}

			kti = AddNewEntry(shapeFile, keyColumn);
			return kti;
		}

	}
}
