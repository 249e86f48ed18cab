/*
 * Wraps a Dictionary and raises a weak ItemChanged event, carrying the dictionary and the key,
 * whenever a value is set through the indexer or either Add, or a key is removed. Clear, ReadXml
 * and edits made through the implicit conversion bypass the event. Both Add overloads route
 * through the indexer, so adding an existing key overwrites its value instead of throwing.
 * WriteXml stores ModeKey and ModeValue attributes and paired Key_i and Value_i elements. ReadXml
 * collects those elements through a wildcard handler and converts them back, and protected virtual
 * hooks let subclasses change how keys and values are turned into and out of stored objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;

namespace BriveVik.Common.Collections
{
	/// <summary>
	/// Klasse mit Notify-Events für Dictionary-Objekte
	/// </summary>
	[DebuggerDisplay("Count = {Count}, Type = {GetType()}")]
	public class NotifyingDictionary<TKey,TValue> : IXmlSerializable, ICloneable
		, System.Collections.Generic.IDictionary<TKey, TValue>
	{
		/// <summary>
		/// Serializationsmodi.
		/// </summary>
		#region serialization constants
 
		protected const int SERMODE_INVALID = -1;
		/// <summary>
		/// These values are written into ModeKey and ModeValue. When Count is above zero, ReadXml
		/// throws if either attribute is missing or holds -1.
		/// </summary>
		protected const int SERMODE_XMLSERIALIZABLE = 0;
		protected const int SERMODE_CONVERTIBLE = 1;
 
		#endregion

		/// <summary>
		/// Tells the virtual conversion hooks whether they are handling a key or a value; the base
		/// implementations ignore it.
		/// </summary>
		protected enum ObjectKinds
		{
			Key,Value
		}


		public NotifyingDictionary()
		{
		}

		public NotifyingDictionary(IEqualityComparer<TKey> keyComparer)
		{
			// The field initializer has already created a default dictionary. These constructors
			// replace it, so the given comparer or the copied entries take effect.
			m_table = new Dictionary<TKey,TValue>(keyComparer);
		}

		public NotifyingDictionary(Dictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> keyComparer)
		{
			m_table = new Dictionary<TKey, TValue>(dictionary, keyComparer);
		}

		public NotifyingDictionary(Dictionary<TKey, TValue> dictionary)
		{
			m_table = new Dictionary<TKey, TValue>(dictionary);
		}

		/// <summary>
		/// Implizite Umwandlung in das interne Dictionary.
		/// </summary>
		/// <param name="nd"></param>
		public static implicit operator Dictionary<TKey, TValue>(NotifyingDictionary<TKey, TValue> nd)
		{
			// Returns the wrapped dictionary itself, so writes through the result skip ItemChanged
			// and show up in this object.
			return nd.m_table;
		}

		public TValue this[TKey k]
		{
			get { return this.m_table[k]; }
			set
			{
				// Adds or overwrites. Unlike the list indexer, ItemChanged fires on every set,
				// even when the value is unchanged.
				m_table[k] = value;

				if (null != ItemChanged)
				{
					ItemChanged.Fire(new object[] { this, k });
				}
			}
		}

		/// <summary>
		/// Löscht alle Elemente der Collection.
		/// </summary>
		public void Clear()
		{
			// Removes everything without firing ItemChanged.
			this.m_table.Clear();
		}

		/// <summary>
		/// Holt die Anzahl der Elemente ein.
		/// </summary>
		public int Count
		{
			get
			{
				return m_table.Count;
			}
		}

		#region Properties and Indexers

		/// <summary>
		/// Holt den Wert für Key oder null, falls key nicht in der Collection enthalten ist.
		/// </summary>
		/// <param name="key">Der key</param>
		public bool TryGetValue(TKey key, out TValue value)
		{
			return m_table.TryGetValue(key, out value);
		}

		/// <summary>
		/// Prüft, ob ein Key bereits enthalten ist.
		/// </summary>
		/// <param name="key">Der key</param>
		public bool ContainsKey(TKey key)
		{
			return m_table.ContainsKey(key);
		}

		/// <summary>
		/// holt die Liste aller Keys ein.
		/// </summary>
		public Dictionary<TKey, TValue>.KeyCollection Keys
		{
			get
			{
				return this.m_table.Keys;
			}
		}

		#endregion


		#region Methods

		/// <summary>
		/// Einen Hashtable Eintrag löschen
		/// ACHTUNG: Obwohl die Hash-Table Remove keinen Rückgabewert hat, wird aus
		/// Gründen der Konsistenz hier ein bool Wert zurückgegeben
		/// </summary>
		public bool Remove(TKey key)
		{
			// ItemChanged fires whether or not the key was present; only the return value tells
			// whether anything was removed.
			bool bOk = this.m_table.Remove(key);

			if (null != ItemChanged)
			{
				ItemChanged.Fire(new object[] { this, key });
			}

			return bOk;
		}
		#endregion


		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		protected virtual T_Func FromSerializableObject<T_Func>(ObjectKinds ok, IXmlSerializable obj)
		{
			// The default hook just casts the read object to the target type; subclasses override
			// it to build keys or values from that object.
			return (T_Func)(object)obj;
		}

		protected virtual T_Func FromConvertibleObject<T_Func>(ObjectKinds ok, string obj)
		{
			// The default conversion parses the element text with Convert.ChangeType; for example,
			// "42" becomes 42 for int.
			return (T_Func) System.Convert.ChangeType(obj, typeof(T_Func));
		}

		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

			int nCount = LTReader.GetAttribute("Count", 0);
			int modeKey = LTReader.GetAttribute("ModeKey", SERMODE_INVALID);
			int modeValue = LTReader.GetAttribute("ModeValue", SERMODE_INVALID);

			// Eventuell in den Base-Klassen IXmlSerializable implementierende Objekte gefunden.
			LTReader.AddCustomHandler("*", rdr =>
			{
				// This handler runs for every child element. An element without a Type attribute
				// is read as plain text into a StringElementSerializer, and one with Type is read
				// as a serializable object. Either is registered under the current path plus its
				// tag, so the loop below can fetch it with Read(tag).
				string tag = rdr.Name;
				string typeString = rdr.GetAttribute("Type");

				string curr_path = LTReader.CurrentPath;

				if (typeString == null)
				{
					var sr = new StringElementSerializer();

					sr.ReadXml(rdr);

					LTReader.AddObject(curr_path + tag, sr);

				}
				else
				{
					IXmlSerializable obj = LTReader.ReadSerializableObject();

					if (obj != null)
						LTReader.AddObject(curr_path + tag, obj);
				}
			});

			// The handler only buffers elements; conversion to TKey and TValue happens in the loop
			// after all elements are read.
			LTReader.ReadElements(null);

			// Entries are merged into the existing table without clearing it or firing
			// ItemChanged, and a repeated key keeps the last value read.
			for (int i = 0; i < nCount; i++)
			{
				string sTagK = string.Format("Key_{0}", i);
				string sTagV = string.Format("Value_{0}", i);

				TKey key;
				TValue value;

				if (modeKey == SERMODE_XMLSERIALIZABLE)
					key = FromSerializableObject<TKey>(ObjectKinds.Key, (IXmlSerializable) LTReader.Read(sTagK, null));
				else if (modeKey == SERMODE_CONVERTIBLE)
				{
					// A missing Key_i element yields default(TKey) rather than an error.
					var v = (StringElementSerializer)LTReader.Read(sTagK, null);

					if (v != null)
					{
						string k = v.String;

						// Only when TKey is exactly IConvertible does the hook decide the key; a
						// concrete convertible type such as int or string is converted straight
						// from the text.
						if (typeof(TKey) != typeof(IConvertible))
							key = (TKey)System.Convert.ChangeType(k, typeof(TKey));
						else
							key = FromConvertibleObject<TKey>(ObjectKinds.Key, k);
					}
					else
						key = default(TKey);
				}
				else
					throw new NotSupportedException("Nur von IXmlSerializable oder IConvertible abgeleitete Typen können deserialisiert werden");

				if (modeValue == SERMODE_XMLSERIALIZABLE)
					value = FromSerializableObject<TValue>(ObjectKinds.Value, (IXmlSerializable)LTReader.Read(sTagV, null));
				else if (modeValue == SERMODE_CONVERTIBLE)
				{
					// Unlike keys, values always go through FromConvertibleObject, so a subclass
					// can intercept every convertible value.
					var v = (StringElementSerializer)LTReader.Read(sTagV, null);

					if (v != null)
					{
						string k = v.String;

						value = FromConvertibleObject<TValue>(ObjectKinds.Value, k);
					}
					else
						value = default(TValue);
				}
				else
					throw new NotSupportedException("Nur von IXmlSerializable oder IConvertible abgeleitete Typen können deserialisiert werden");

				m_table[key] = value;
			}
		}

		/// <summary>
		/// Bestimmt Mode von gegebenem Type
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		protected virtual int	GetSerializationMode(Type t)
		{
			// IXmlSerializable is checked first, so a type matching both interfaces is written as
			// an object, not as text.
			if (LTComponentHelper.MatchType(t, typeof(IXmlSerializable)))
				return SERMODE_XMLSERIALIZABLE;
			else if (LTComponentHelper.MatchType(t, typeof(IConvertible)))
				return SERMODE_CONVERTIBLE;

			return SERMODE_INVALID;
		}

		protected virtual IXmlSerializable GetSerializableObject(ObjectKinds ok, object obj)
		{
			return (IXmlSerializable)obj;
		}

		protected virtual IConvertible GetConvertibleObject(ObjectKinds ok, object obj)
		{
			return (IConvertible)obj;
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);

			LTWriter.WriteAttributeString("Count", this.m_table.Count);

			int modeKey = GetSerializationMode(typeof(TKey));
			int modeValue = GetSerializationMode(typeof(TValue));
			// The exception comes after Count is already written but before any entry.
			if ((SERMODE_INVALID == modeKey) || (SERMODE_INVALID == modeValue))
				throw new NotSupportedException("Nur von IXmlSerializable oder IConvertible abgeleitete Typen können serialisiert werden");
			LTWriter.WriteAttributeString("ModeKey", modeKey);
			LTWriter.WriteAttributeString("ModeValue", modeValue);

			LTWriter.WriteBaseClass(null);

			// i advances once per pair, so Key_i and Value_i always share a number in enumeration
			// order; for example, the third key goes to Key_2 and its value to Value_2.
			int i = 0;
			foreach (TKey key in m_table.Keys)
			{
				string sTagK = string.Format("Key_{0}", i);
				string sTagV = string.Format("Value_{0}", i);

				if (modeKey == SERMODE_XMLSERIALIZABLE)
					LTWriter.Write(sTagK, GetSerializableObject(ObjectKinds.Key, key), null);
				else if (modeKey == SERMODE_CONVERTIBLE)
					LTWriter.WriteConvertible(sTagK, GetConvertibleObject(ObjectKinds.Key, key));

				object value = m_table[key];

				if (modeValue == SERMODE_XMLSERIALIZABLE)
					LTWriter.Write(sTagV, GetSerializableObject(ObjectKinds.Value, value), null);
				else if (modeValue == SERMODE_CONVERTIBLE)
					LTWriter.WriteConvertible(sTagV, GetConvertibleObject(ObjectKinds.Value, value));

				i++;
			}
		}
		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// The copy is always a plain NotifyingDictionary with a fresh ItemChanged that has no
			// subscribers. Entries are copied, but the key and value objects themselves are
			// shared.
			NotifyingDictionary<TKey, TValue> ret = new NotifyingDictionary<TKey,TValue>();

			// peflaster: hier nur die Hashtable kopieren
			ret.m_table = new Dictionary<TKey, TValue>(this.m_table);

			return ret;
		}

		#endregion

		#region IDictionary<TKey,TValue> Members

		public void Add(TKey key, TValue value)
		{
			// Goes through the indexer, so an existing key is overwritten and ItemChanged fires
			// where Dictionary.Add would throw.
			this[key] = value;
		}

		ICollection<TKey> System.Collections.Generic.IDictionary<TKey,TValue>.Keys
		{
			get { return m_table.Keys; }
		}

		public ICollection<TValue> Values
		{
			get { return m_table.Values; }
		}

		#endregion

		#region ICollection<KeyValuePair<TKey,TValue>> Members

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			this[item.Key] = item.Value;
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			// Only the key is compared: {k, 1} counts as contained when the table holds {k, 2}.
			return m_table.ContainsKey(item.Key);
		}

		/// <summary>
		/// Dictionary implements this CopyTo only explicitly, hence the cast.
		/// </summary>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)m_table).CopyTo(array, arrayIndex);
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes by key regardless of the value and fires ItemChanged just like Remove(key).
			return Remove(item.Key);
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion

		#region IEnumerable<KeyValuePair<TKey,TValue>> Members

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return m_table.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_table.GetEnumerator();
		}

		#endregion

		#region members
		protected Dictionary<TKey,TValue>			m_table = new Dictionary<TKey, TValue>();

		#region Events

		/// <summary>
		/// Handlers get the dictionary and the affected key.
		/// </summary>
		public WeakEvent<DictionaryItemEventHandler<TKey>>	ItemChanged = new WeakEvent<DictionaryItemEventHandler<TKey>>();

		#endregion

		#endregion
	}
}
