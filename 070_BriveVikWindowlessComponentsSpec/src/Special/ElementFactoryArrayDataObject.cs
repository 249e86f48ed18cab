/*
 * Wraps an array of ElementFactory objects as a System.Windows.Forms.IDataObject so that several
 * factories can be handed over together. The array format is always offered. When the array holds
 * exactly one factory, the single ElementFactory format is offered as well, and every other format
 * request is forwarded to that factory's own IDataObject members. With zero or several factories,
 * only the array format is answered.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using BriveVik.Common.Utilities;

namespace BriveVik.WindowlessComponents.Special.Special
{
    public class ElementFactoryArrayDataObject : System.Windows.Forms.IDataObject
    {
        /// <summary>
        /// Kept as passed in; the array is not copied.
        /// </summary>
        protected ElementFactory[] m_Factories;
        public ElementFactoryArrayDataObject(ElementFactory[] factories)
        {
            m_Factories = factories;
        }

        #region IDataObject Members

        /// <summary>
        /// The array format is checked first. The single-factory and forwarding branches apply only
        /// when GetLength(0) is 1. For example, two factories and a request for ElementFactory give
        /// null.
        /// </summary>
        public virtual object GetData(Type format)
        {
            if (TypeHelpers.MatchType(typeof(ElementFactory[]), format))
                return m_Factories;
            else if (TypeHelpers.MatchType(typeof(ElementFactory), format) && m_Factories.GetLength(0) == 1)
                return m_Factories[0];
            else if (m_Factories.GetLength(0) == 1)
                return ((IDataObject)m_Factories[0]).GetData(format);
            else
                return null;
        }

        public virtual object GetData(string format)
        {
            if (format == typeof(ElementFactory[]).ToString())
                return m_Factories;
            else if (format == typeof(ElementFactory).ToString() && m_Factories.GetLength(0) == 1)
                return m_Factories[0];
            else if (m_Factories.GetLength(0) == 1)
                return ((IDataObject)m_Factories[0]).GetData(format);
            else
                return null;
        }

        public virtual object GetData(string format, bool autoConvert)
        {
            return this.GetData(format);
        }

        /// <summary>
        /// Tests the same conditions as GetData(Type) in a different order; the result is the same.
        /// </summary>
        public virtual bool GetDataPresent(Type format)
        {
            if (TypeHelpers.MatchType(typeof(ElementFactory), format) && m_Factories.GetLength(0) == 1)
                return true;
            else if (TypeHelpers.MatchType(typeof(ElementFactory[]), format) )
                return true;
            else if (m_Factories.GetLength(0) == 1)
                return ((IDataObject)m_Factories[0]).GetDataPresent(format);
            else
                return false;
        }

        public virtual bool GetDataPresent(string format)
        {
            if (format == typeof(ElementFactory).ToString() && m_Factories.GetLength(0) == 1)
                return true;
            else if (format == typeof(ElementFactory[]).ToString() )
                return true;
            else if (m_Factories.GetLength(0) == 1)
                return ((IDataObject)m_Factories[0]).GetDataPresent(format);
            else
                return false;
        }

        public virtual bool GetDataPresent(string format, bool autoConvert)
        {
            return this.GetDataPresent(format);
        }

        /// <summary>
        /// With one factory the list reads: array format, ElementFactory, then that factory's own
        /// list, which itself begins with ElementFactory again.
        /// </summary>
        public string[] GetFormats()
        {
            ArrayList str = new ArrayList();
            str.Add(typeof(ElementFactory[]).ToString());
            if (m_Factories.GetLength(0) == 1)
            {
                str.Add(typeof(ElementFactory).ToString());             
                str.AddRange(((IDataObject)m_Factories[0]).GetFormats());
            }
            return (string[])str.ToArray(typeof(string));
        }

        public string[] GetFormats(bool autoConvert)
        {
            return this.GetFormats();
        }

        /// <summary>
        /// Data cannot be added: every SetData overload throws.
        /// </summary>
        public void SetData(object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetData(Type format, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetData(string format, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void SetData(string format, bool autoConvert, object data)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
