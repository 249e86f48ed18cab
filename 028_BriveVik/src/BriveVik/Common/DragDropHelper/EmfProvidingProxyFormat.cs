/*
 * Wraps another data object and reports an enhanced-metafile format as available on top of what
 * the wrapped object holds. Only the presence checks and format lists are changed, with the
 * metafile name put first. All other reads and writes go straight to the wrapped object. Storing
 * data under the metafile name through the string overloads is refused. The
 * StandardOleMarshalObject base lets COM callers reach the object through standard OLE marshaling.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik.Common.DragDropHelper
{
    public class EmfProvidingProxyFormat : StandardOleMarshalObject, IDataObject
    {
        /// <summary>
        /// Every call except the metafile checks is forwarded to this object. It is set once in the
        /// constructor.
        /// </summary>
        private readonly IDataObject m_wrappedDataObject;
        public const string EmfFormat = "EnhancedMetafile";
        
        public EmfProvidingProxyFormat(IDataObject wrappedDataObject)
        {
            m_wrappedDataObject = wrappedDataObject;
        }

        /// <summary>
        /// GetData is not intercepted, so a request for the metafile format is answered by the
        /// wrapped object.
        /// </summary>
        public object GetData(Type format)
        {
            return m_wrappedDataObject.GetData(format);
        }

        public object GetData(string format)
        {
            return m_wrappedDataObject.GetData(format);
        }

        public object GetData(string format, bool autoConvert)
        {
            return m_wrappedDataObject.GetData(format, autoConvert);
        }

        public bool GetDataPresent(Type format)
        {
            return m_wrappedDataObject.GetDataPresent(format);
        }

        public bool GetDataPresent(string format)
        {
            // The comparison is ordinal and case-sensitive, so any other spelling is passed to the
            // wrapped object.
            if (format == EmfFormat) { return true; }
            return m_wrappedDataObject.GetDataPresent(format);
        }

        public bool GetDataPresent(string format, bool autoConvert)
        {
            if (format == EmfFormat) { return true; }
            return m_wrappedDataObject.GetDataPresent(format, autoConvert);
        }

        public string[] WithOwnFormat(string[] s)
        {
            // The new array is one longer than the input. For example, {"Text","FileDrop"} becomes
            // {EmfFormat,"Text","FileDrop"}. If the input already lists the metafile format, the
            // name appears twice.
            var r = new string[s.Length + 1];
            Array.Copy(s, 0, r, 1, s.Length);
            r[0] = EmfFormat;
            return r;
        }

        public string[] GetFormats()
        {
            return WithOwnFormat(m_wrappedDataObject.GetFormats());
        }

        public string[] GetFormats(bool autoConvert)
        {
            return WithOwnFormat(m_wrappedDataObject.GetFormats(autoConvert));
        }

        public void SetData(object data)
        {
            m_wrappedDataObject.SetData(data);
        }

        public void SetData(Type format, object data)
        {
            m_wrappedDataObject.SetData(format, data);
        }

        public void SetData(string format, object data)
        {
            // The Type-based and object-only SetData overloads skip this check.
            if (format == EmfFormat) { throw new NotSupportedException(); }
            m_wrappedDataObject.SetData(format, data);
        }

        public void SetData(string format, bool autoConvert, object data)
        {
            if (format == EmfFormat) { throw new NotSupportedException(); }
            m_wrappedDataObject.SetData(format, autoConvert, data);
        }
    }
}
