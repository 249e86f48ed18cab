/*
 * Wraps a List<T> and raises weak events when items are set, added, inserted or removed through
 * its own methods, passing the collection and the affected index to each handler. Clear, SetSize
 * and ReadXml change the list without firing any event, so subscribers see only the single-item
 * edits. WriteXml writes a Count and a Mode attribute and then one Item_i element per item. The
 * mode depends on whether T is XML-serializable or convertible. ReadXml reads the same layout
 * back, and the read and write hooks are virtual so subclasses can change how each item is stored.
 * Equality and hashing compare the items, not the collection instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;

namespace BriveVik.Common.Collections
{
    /// <summary>
    /// Basisklasse mit Notify-Events für IList- und IEnumerable-Objekte
    /// </summary>
    [DebuggerDisplay("Count = {Count}, Type = {GetType()}")]
    public class NotifyingCollection<T> : IEnumerable, IXmlSerializable, ISupportInitialize, 
											IDisposable, IEnumerable<T>
    {
		#region ser mode constants

		/// <summary>
		/// These values are stored in the Mode attribute; when ReadXml sees -1 or any other unknown
		/// value, it adds no items at all.
		/// </summary>
		protected const int SERMODE_INVALID = -1;
		protected const int SERMODE_XMLSERIALIZABLE = 0;
		protected const int SERMODE_CONVERTIBLE = 1;

		#endregion

		/// <summary>
        /// Erweiterung der Basisklasse für unser Event Framework
        /// </summary>
        /// <param name="index"></param>
        public virtual T this[int index]
        {
            get
            {
                return m_liste[index];
            }
            set
            {
				// The setter notifies only when the stored value really changes. Null to null is
				// silent, and so is an old value that Equals the new one. Setting slot 2 from "a"
				// to "a" fires nothing, while "a" to "b" or null to "a" fires ItemChanged with
				// index 2.
				bool bNotify = (m_liste[index] == null && value != null) ||
								(m_liste[index] != null && !m_liste[index].Equals(value));

                m_liste[index] = value;

				if (bNotify && null != ItemChanged)
				{
					ItemChanged.Fire(new object[] { this, index });
				}
            }
        }

        public virtual void Add(T node)
        {
            m_liste.Add(node);

            if (null != ItemAdded)
            {
                // After List.Add the new item sits at Count - 1; for example, it is at index 3
                // when the list grew from 3 to 4 items.
                ItemAdded.Fire(new object[] { this, m_liste.Count - 1 });
            }
        }

        public virtual void AddRange(IEnumerable<T> range)
        {
            m_liste.AddRange(range);

            // Indices count down from the last slot while range is enumerated forwards. So when a
            // list of 2 gains x, y, z, the events carry 4, 3, 2 in that order.
            int index = m_liste.Count - 1;

            if (ItemAdded != null)
            {
                foreach (T t in range)
                {
                   ItemAdded.Fire(new object[] { this, index-- });
                }
            }
        }
        /// <summary>
        /// Hack für Events
        /// </summary>
        public virtual void InsertAt(int index, T node)
        {
            // Items at index and beyond shift up by one before ItemAdded reports index.
            m_liste.Insert(index, node);

            if (ItemAdded != null)
            {
                ItemAdded.Fire(new object[] { this, index });
            }
        }

        /// <summary>
        /// Hack für Events
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            // ItemRemoving fires while the item is still at index, so handlers can still read it.
            // ItemRemoved fires after the list has shifted, when index already holds the next item
            // or equals Count.
            if (null != ItemRemoving)
            {
                ItemRemoving.Fire(new object[] { this, index });
            }

            m_liste.RemoveAt(index);

            if (null != ItemRemoved)
            {
                ItemRemoved.Fire(new object[] { this, index });
            }
        }

        public virtual bool Remove(T obj)
        {
            // Only the first equal item is removed, and false is returned when there is none. The
            // removal goes through the virtual RemoveAt, so both removal events fire and overrides
            // take part.
            int index = IndexOf(obj);

            if (index == -1)
            {
                return false;
            }

            this.RemoveAt(index);

            return true;
        }

        public bool Contains(T node)
        {
            return m_liste.Contains(node); 
        }
        public int IndexOf(T node)
        {
            return m_liste.IndexOf(node);
        }
        public int Count
        {
            get {return m_liste.Count;}
        }

        /// <summary>
        /// Setzt die Größe des Feldes (Achtung: Objektreferenzen)
        /// </summary>
        /// <param name="nSize">Gewünschte Größe</param>
        public void SetSize(int nSize, T def)
        {
			// The list grows by appending def repeatedly, so every new slot shares the same
			// reference, and it shrinks from the end. Neither direction fires events. Example:
			// with 2 items, SetSize(5, d) appends d three times, and a following SetSize(1, d)
			// drops the last four.
			while(this.Count < nSize)
			{
				m_liste.Add(def);
			}
			while(this.Count > nSize)
			{
				m_liste.RemoveAt(this.Count - 1);
			}
        }

        /// <summary>
        /// Ruft die Kapazität der Elementenliste des <see cref="T:System.Collections.ArrayList"></see> ab oder legt sie fest.
        /// </summary>
        /// <returns>
        /// Die Anzahl der Elemente, die die Elementenliste des <see cref="T:System.Collections.ArrayList"></see> enthalten kann.
        /// </returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">Die Eigenschaft wird auf einen Wert festgelegt, der kleiner als <see cref="P:System.Collections.ArrayList.Count"></see> ist.- oder - Beim Abrufen der Eigenschaft ist nicht genügend Arbeitsspeicher verfügbar.</exception>
        public int Capacity
        {
            get { return m_liste.Capacity; }
            set { m_liste.Capacity = value; }
        }

        public void Clear()
        {
            // Empties the list without ItemRemoving or ItemRemoved, so listeners are not told.
            m_liste.Clear();
        }

        public T[] ToArray()
        {
            return m_liste.ToArray();
        }

		#region IEnumerable Member

		/// <summary>
		/// foreach over the collection binds to this public non-generic method and casts each
		/// Current to the loop type. LINQ uses the explicit IEnumerable&lt;T&gt; implementation
		/// instead.
		/// </summary>
		public IEnumerator GetEnumerator()
        {
            return m_liste.GetEnumerator();
        }

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)m_liste).GetEnumerator();
		}

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            // nie implementieren !
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

            // Existing items are dropped here without events, so reading replaces the contents
            // rather than merging.
            this.Clear();

            int nCount = LTReader.GetAttribute("Count", 0);
            int serMode = LTReader.GetAttribute("Mode", SERMODE_INVALID);

            int tm = Environment.TickCount;

			// The convertible handler must be registered before ReadElements, which is what
			// invokes it. In convertible mode that handler appends the items in element order, and
			// the loop below adds nothing.
			ReadSerModeValue(LTReader, serMode);

			LTReader.ReadElements(null);

            // Only XML-serializable items are fetched by tag here, from Item_0 to Item_{Count-1},
            // matching the numbering in WriteXml.
            for (int i = 0; i < nCount; i++)
            {
                string sTag = string.Format("Item_{0}", i);

				if (serMode == SERMODE_XMLSERIALIZABLE)
				{ 
					m_liste.Add((T) LTReader.Read(sTag, null));
				}
            }
        }

		protected virtual void ReadSerModeValue(LTXmlReaderHelper LTReader, int serMode)
		{
			if (serMode == SERMODE_CONVERTIBLE)
			{
				// The wildcard handler turns every child element into one item. A null value or
				// the text marker "__null" becomes null before the cast to T.
				LTReader.AddCustomHandler("*", rdr =>
				{
					ConvertibleSerializer obj = new ConvertibleSerializer();

					obj.ReadXml(rdr);

					IConvertible t = obj.Convertible;

					if (t == null || (t as string == "__null"))
						t = null;

					m_liste.Add((T)t);
				});
			}
		}

        public virtual void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);

            LTWriter.WriteAttributeString("Count", this.Count);

            // T is checked before any item is written but after the Count attribute, so an
            // unsupported type throws with that attribute already on the writer.
            int serMode = GetSerModeFromType(SERMODE_INVALID);

            if (SERMODE_INVALID == serMode)
                throw new NotSupportedException("Nur von IXmlSerializable oder IConvertible abgeleitete Typen können serialisiert werden");
            
            LTWriter.WriteAttributeString("Mode", serMode);

            LTWriter.WriteBaseClass(null);

            for (int i = 0; i < this.Count; i++)
            {
                string sTag = string.Format("Item_{0}", i);

				WriteSerModeValue(LTWriter, serMode, i, sTag);
            }
        }

		protected virtual void WriteSerModeValue(LTXmlWriterHelper LTWriter, int serMode, int i, string tag)
		{
			if (serMode == SERMODE_XMLSERIALIZABLE)
			{
				// Each item is cast to the interface its mode names; subclasses override this
				// method to store items differently.
				LTWriter.Write(tag, (IXmlSerializable)this[i], null);
				return;
			}

			if (serMode == SERMODE_CONVERTIBLE)
			{
				LTWriter.WriteConvertible(tag, (IConvertible)this[i]);
			}
		}

		protected virtual int GetSerModeFromType(int serMode)
		{
			// IXmlSerializable wins when T matches both interfaces. If neither matches, the
			// passed-in value comes back unchanged, and WriteXml passes -1.
			if (ComponentModel.LTComponentHelper.MatchType(typeof(T), typeof(IXmlSerializable)))
				serMode = SERMODE_XMLSERIALIZABLE;
			else
				if (ComponentModel.LTComponentHelper.MatchType(typeof(T), typeof(IConvertible)))
					serMode = SERMODE_CONVERTIBLE;

			return serMode;
		}
		#endregion

		#region ISupportInitialize Members

		public void BeginInit()
		{
			// Calls nest: two BeginInit calls need two EndInit calls before Initializing turns
			// false.
			m_Init++;
		}

		public void EndInit()
		{
			m_Init--;
			// The assert checks that EndInit calls never outnumber BeginInit calls.
			TraceHelper.Assert(m_Init >= 0);
		}

		protected bool Initializing
		{
			get {return m_Init > 0;}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// This disposes the items, not the list or the events. Every stored item is cast to
			// IDisposable and disposed in list order, and the items stay in the list afterwards.
			foreach (T obj in this.m_liste)
			{
				IDisposable d = (IDisposable) obj;

				d.Dispose();
			}
		}

		#endregion

		#region Implementation


		protected int						m_Init;
		protected List<T>					m_liste = new List<T>();

		#region Events
		/// <summary>
		/// Handlers receive an object array holding the collection and the index. Within this
		/// class, ItemChanged fires from the indexer setter, ItemAdded from Add, AddRange and
		/// InsertAt, and the two removal events from RemoveAt.
		/// </summary>
		public WeakEvent<ItemEventHandler>	ItemAdded = new WeakEvent<ItemEventHandler>();
		public WeakEvent<ItemEventHandler>	ItemRemoving = new WeakEvent<ItemEventHandler>();
		public WeakEvent<ItemEventHandler>	ItemRemoved = new WeakEvent<ItemEventHandler>();
		public WeakEvent<ItemEventHandler>	ItemChanged = new WeakEvent<ItemEventHandler>();
		#endregion

		#endregion

		#region IEnumerable<T> Members

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return m_liste.GetEnumerator();
		}

		#endregion

		#region equals and hashcode

		/// <summary>
		/// Overloaded um Gleichheit ohne Referenzen zu prüfen
		/// </summary>
		/// <param name="obj">irgendein Object</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality needs the same closed generic type, so a NotifyingCollection<object> never
			// equals a NotifyingCollection<string>, even with equal items.
			NotifyingCollection<T> other = obj as NotifyingCollection<T>;

			if (other == null)
				return false;

			if (m_liste == null)
				return other.m_liste == null;

			// Items are compared in order by their own Equals, so two distinct collections with the
			// same items compare equal.
			return other.m_liste != null && m_liste.SequenceEqual(other.m_liste);
		}


		public override int GetHashCode()
		{
			if (m_liste != null)
			{
				// The XOR of item hashes ignores order, so [a, b] and [b, a] share a hash without
				// being equal. Equal sequences always produce equal hashes, which keeps this
				// consistent with Equals. Null items add 0.
				int hash = 0;
				foreach (T t in m_liste)
					hash ^= (t == null ? 0 : t.GetHashCode());
				return hash;
			}
			return base.GetHashCode();
		}

		#endregion
	}
}
