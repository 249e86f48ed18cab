/*
 * Holds string properties keyed by name for COM clients, backed by a single dictionary. The
 * indexer returns null for a missing name and adds or overwrites on set. The implicit conversions
 * to and from Dictionary<string, string> hand over that same dictionary instead of copying it, so
 * edits made through either side show up in the other.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(ILTPropBag))]
    public class PropertyBag : BaseObject, ILTPropBag
    {
        /// <summary>
        /// Replaced wholesale by the conversion from a dictionary; that conversion rejects null, so
        /// this field is never null.
        /// </summary>
        private Dictionary<string, string> m_Properties = new Dictionary<string,string>();

        public PropertyBag()
        { }

        #region ILTPropBag Members

        public string this[string propertyName]
        {
            get
            {
                // A missing name yields null instead of throwing, so callers cannot tell it apart
                // from a name stored with a null value. A null name throws from ContainsKey.
                if (!m_Properties.ContainsKey(propertyName))
                    return null;

                return m_Properties[propertyName];
            }
            set
            {
                if (m_Properties.ContainsKey(propertyName))
                    m_Properties[propertyName] = value;
                else
                    m_Properties.Add(propertyName, value);
            }
        }

        public int Count
        {
            get
            {
                return m_Properties.Count;
            }
        }

        public void Clear()
        {
            m_Properties.Clear();
        }

        public System.Collections.IEnumerable Keys
        {
            get { return m_Properties.Keys; }
        }

        public System.Collections.IEnumerable Values
        {
            get { return m_Properties.Values; }
        }
      
        #endregion

        public static implicit operator PropertyBag(Dictionary<string, string> props)
        {
            if (props == null)
                throw new ArgumentNullException();

            var pb = new PropertyBag();

            // The caller's dictionary is adopted as is, including its key comparer, so later
            // changes to it also change this bag.
            pb.m_Properties = props;
            
            return pb;
        }

        public static implicit operator Dictionary<string, string>(PropertyBag bag)
        {
            if (bag == null)
                throw new ArgumentNullException();

            return bag.m_Properties;
        }

       
    }
}
