/*
 * Exception thrown when a named document object cannot be found or has the wrong type during
 * binding. The message combines the object name and a description of the expected binding in a
 * fixed format, and both values can be read back through properties.
 */
using System;

namespace BriveVik.Easymap.App.DataBinding
{
    public class ObjectBindingException : Exception
    {

        public ObjectBindingException(string objectName, string bindingDescription)
            : base(GetExcMessage(objectName, bindingDescription))
        {
            ObjectName = objectName;
            BindingDescription = bindingDescription;
        }

        /// <summary>
        /// Missing values become empty strings, so the message still fills both slots.
        /// </summary>
        public ObjectBindingException(string objectName)
            : this(objectName, string.Empty)
        {
        }

        public ObjectBindingException()
            : this(string.Empty)
        {
        }

        private static string GetExcMessage(string objectName, string bindingDescription)
        {
            return string.Format("77100 Bindungsfehler ({0},{1})", objectName, bindingDescription);
        }

        string m_objectName;
        public string ObjectName
        {
            get
            {
                return m_objectName;
            }
            set
            {
                m_objectName = value;
            }
        }

        string m_bindingDescription;
        public string BindingDescription
        {
            get
            {
                return m_bindingDescription;
            }
            set
            {
                m_bindingDescription = value;
            }
        }

    }
}
