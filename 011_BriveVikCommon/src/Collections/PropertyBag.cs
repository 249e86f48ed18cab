/*
 * Stores string values under string keys that compare case-insensitively with the invariant
 * culture, so "Name" and "NAME" address one entry. Reading a missing key gives null. Typed
 * indexers with a default value convert through XmlConvert, so the stored text does not depend on
 * the culture, and they fall back to the default when the text is null or empty. XML output is a
 * run of Entry_0, Entry_1 and so on, each carrying Key and Value attributes. Reading stops at the
 * first missing number, and cloning is a write-then-read round trip through that format.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using BriveVik.Common.Xml;

namespace BriveVik.Common.Collections
{
	/// <summary>
	/// Klasse zum Speichern von Key/Value Wertepaaren.
	/// </summary>
	public sealed class PropertyBag : ICloneable, IXmlSerializable, IEnumerable<KeyValuePair<string, string>>
	{
        /// <summary>
        /// enthält komplette Liste der Key/Values 
        /// </summary>
        #region Properties

        private Dictionary<string, string> m_Properties;

        #endregion

        #region Constructors

        /// <summary>
        /// Erstellt eine Instanz dieser Klasse mit einer leeren Key/Value Liste.
        /// </summary>
        public PropertyBag() : this( StringComparer.InvariantCultureIgnoreCase ) { }

        /// <summary>
        /// Every bag gets the case-insensitive comparer through the public constructor, and the
        /// conversion from Dictionary also goes through that constructor.
        /// </summary>
        private PropertyBag( IEqualityComparer< string > comparer )
        {
            m_Properties = new Dictionary< string, string >( comparer );
        } 

        #endregion

        #region Methods

        /// <summary>
        /// Holt oder legt ein Value anhand des zugehörigen Propertyname fest.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                // A missing key gives null instead of throwing, while a null key still throws from
                // the dictionary.
                return !m_Properties.ContainsKey( propertyName ) ? null : m_Properties[propertyName];
            }

            set
            {
                // Adding and overwriting end the same way; null values are stored as they are.
                if ( m_Properties.ContainsKey( propertyName ) )
                {
                    m_Properties[propertyName] = value;
                }

                else
                {
                    m_Properties.Add( propertyName, value );
                }
            }
        }

        /// <summary>
        /// Only a null or missing value falls back to _default; an empty string is returned
        /// unchanged, unlike the numeric and bool overloads.
        /// </summary>
        public string this[string propertyName, string _default]
        {
            get
            {
                var s = this[propertyName];
                if ( s == null )
                    return _default;
                return s;
            }

            set
            {
                this[propertyName] = value;
            }
        }

        public int this[string key, int _default]
        {
            get
            {
                string s = this[key];
                // Empty or missing text yields _default. Any other text must be an XML integer:
                // "42" gives 42, while "abc" throws FormatException.
                return string.IsNullOrEmpty( s ) ? _default : XmlConvert.ToInt32( s );
            }
            set
            {
                this[key] = XmlConvert.ToString( value );
            }
        }

		public bool this[string key, bool _default]
		{
			get
			{
				string s = this[key];
				// XmlConvert accepts true, false, 1 and 0 when reading and writes true or false.
				return string.IsNullOrEmpty(s) ? _default : XmlConvert.ToBoolean(s);
			}
			set
			{
				this[key] = XmlConvert.ToString(value);
			}
		}

        public double this[string key, double _default]
		{
			get
			{
				string s = this[key];
                // The format is invariant: "1.5" parses, while "1,5" throws.
                return string.IsNullOrEmpty( s ) ? _default : XmlConvert.ToDouble( s );
			}
			set
			{
                this[key] = XmlConvert.ToString( value );
			}
        }

        public float this[string key, float _default]
        {
            get
            {
                // Reads through the double overload and then narrows, so a stored "0.1" comes back
                // as the float nearest to that double.
                return ( float )this[key, ( double )_default];
            }
            set
            {
                this[key] = XmlConvert.ToString( value );
            }
        }

        public DateTime this[string key, DateTime _default]
        {
            get
            {
                // Both directions use UTC mode: a local time is converted to UTC when written, and
                // the parsed value comes back as a UTC DateTime.
                string s = this[key];
                // Spezielle Umwandlung als UTC
                return string.IsNullOrEmpty( s ) ? _default : XmlConvert.ToDateTime( s, XmlDateTimeSerializationMode.Utc );
            }
            set
            {
                // Spezielle Umwandlung als UTC
                this[key] = XmlConvert.ToString( value, XmlDateTimeSerializationMode.Utc );
            }
        }

		public void AddRange(IEnumerable<KeyValuePair<string, string>> vals)
		{
			if (vals == null)
				return;

			foreach (var kvp in vals)
			{
                // Null or empty keys are skipped, and later pairs overwrite earlier ones whose
                // keys differ only in case.
                if ( string.IsNullOrEmpty( kvp.Key ) )
                    continue;

                this[kvp.Key] = kvp.Value;
			}
		}

		/// <summary>
		/// Holt die Anzahl der Key/Value Paare in der Klasse
		/// </summary>
		public int Count
		{
			get
			{
				return m_Properties.Count;
			}
		}

        /// <summary>
        /// löscht die Key/Values Paare in der Klasse
        /// </summary>
		public void Clear()
		{
			m_Properties.Clear();
		}

		/// <summary>
		/// Prüft, ob die Key/Values Paare in der Klasse bereits enthalten ist.
		/// </summary>
        /// <param name="key">ein Key, anhand der den zugehörigen Value festgelegt wird</param>
		public bool ContainsKey( string key )
		{
			return m_Properties.ContainsKey( key );
		}

		/// <summary>
		/// Entfernt anhand vom strKey ein Eintrag aus der Liste.
		/// </summary>
        /// <param name="key">ein Key, anhand der den zugehörigen Value festgelegt wird</param>
		public void Remove(string key)
		{
			m_Properties.Remove(key);
		}

        /// <summary>
        /// Holt die Inhalt eines Dictionary in der Liste ein
        /// </summary>
        /// <param name="props">Dictionary key/values</param>
        [SuppressMessage( "Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "Alternates not appropriate when using implicit conversion." )]
        public static implicit operator PropertyBag( Dictionary< string, string > props )
        {
            if ( props == null )
                throw new ArgumentNullException( "props" );

            // Entries are copied into a new case-insensitive bag. Source keys that differ only in
            // case collapse into one entry, and the one enumerated last wins.
            var pb = new PropertyBag();
            foreach ( var kvp in props )
                pb[kvp.Key] = kvp.Value;
            return pb;
        }

        /// <summary>
        /// Holt den Inhalt der Liste aus einer Dictionary
        /// </summary>
        /// <param name="bag">PropertyBag key/values</param>
        [SuppressMessage( "Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "Alternates not appropriate when using implicit conversion." )]
        public static implicit operator Dictionary< string, string >( PropertyBag bag )
        {
            if ( bag == null )
                throw new ArgumentNullException( "bag" );

            // Hands out the internal dictionary rather than a copy, so changes show in the bag and
            // lookups stay case-insensitive.
            return bag.m_Properties;
        }

		#endregion

		#region IEnumerable<KeyValuePair<string,string>> Members

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return this.m_Properties.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var LTReader = new LTXmlReaderHelper(reader);

			// Entries are added on top of the current contents instead of replacing them.
			LTReader.ReadElements(null);
			int i = 0;
            // Reading stops at the first Entry_i that yields nothing, so entries after a gap are
            // ignored.
            while ( true )
            {
                var kv = ( PropertyBagEntry )LTReader.Read( "Entry_" + i.ToString(), null );
                if ( kv == null )
                    break;

                this[kv.Key] = kv.Value;
                i++;
            }
		}

		public void WriteXml(XmlWriter writer)
		{
			var LTWriter = new LTXmlWriterHelper(writer);


			int i = 0;
            foreach ( var kvp in this.m_Properties )
			{
                // Null values are not written, and i only advances for written entries, which
                // keeps the numbering gap-free for ReadXml.
                if ( kvp.Value == null )
                    continue;

                var kv = new PropertyBagEntry( kvp.Key, kvp.Value );
				LTWriter.Write("Entry_" + i.ToString(), kv, null);
                i++;
			}
		}

       
        /// <summary>
        /// Holds one key/value pair, stored as two attributes of its element.
        /// </summary>
        public class PropertyBagEntry : IXmlSerializable
        {
            public PropertyBagEntry() {}
            public PropertyBagEntry( string key, string value )
            {
                this.Key = key;
                this.Value = value;             
            }
            public string Key { get; set; }
            public string Value { get; set; }
 
            public XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml( XmlReader reader )
            {
                // A missing attribute keeps the current property value, which is null for a newly
                // created entry.
                var LTReader = new LTXmlReaderHelper( reader );

                // Werte können auch mit XML-Attributen angegeben werden
                this.Key   = LTReader.GetAttribute( "Key",   this.Key );
                this.Value = LTReader.GetAttribute( "Value", this.Value );

                LTReader.ReadElements( null );
            }

            public void WriteXml( XmlWriter writer )
            {
                var LTWriter = new LTXmlWriterHelper( writer );

                LTWriter.WriteAttributeString( "Key",   this.Key );
                LTWriter.WriteAttributeString( "Value", this.Value );
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Writes this bag to XML and reads a new one back, so null values are dropped from the
            // copy; a null result becomes an exception.
            var ret = SerializationBasedClone.CloneBySerialization(this, null);

            if ( ret == null )
                throw new Exception( "Clone failed" );

			return ret;
        }


		#endregion
	}
}
