/*
 * Serves as a Windows Forms data object that carries a list of object names under the single
 * string format ObjectNames, or hands back the object itself when asked by its own type. SetData
 * copies the strings out of any enumerable into the private list, replacing the old contents, and
 * GetData returns that same list instance. The autoConvert overloads ignore the flag and forward
 * to the plain ones, and GetDataPresent is just a non-null test on GetData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Utilities;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    internal class MultipleComponentDataObject : IDataObject
    {
        public const string ObjectNames = "EMObjectNames";

        public object GetData(Type format)
        {
            // When TypeHelpers.MatchType accepts the requested type, the whole data object is
            // returned rather than the name list.
            if (TypeHelpers.MatchType(typeof(MultipleComponentDataObject), format))
                return this;
            return null;
        }

        public object GetData(string format)
        {
            // The live list is returned, not a copy, so a later SetData changes what earlier
            // callers already hold.
            if (format == ObjectNames)
                return m_objectNames;
            return null;
        }

        public object GetData(string format, bool autoConvert)
        {
            return GetData(format);
        }

        public bool GetDataPresent(Type format)
        {
            return GetData(format) != null;
        }

        public bool GetDataPresent(string format)
        {
            return GetData(format) != null;
        }

        public bool GetDataPresent(string format, bool autoConvert)
        {
            return GetData(format) != null;
        }

        public string[] GetFormats()
        {
            return new string[] {ObjectNames};
        }

        public string[] GetFormats(bool autoConvert)
        {
            return GetFormats();
        }

        public void SetData(object data)
        {
            var e = data as IEnumerable;
            if (e == null)
                throw new ArgumentException("data muss IEnumerable implementieren");
            // Clearing first makes each SetData replace the names; non-string items are skipped
            // silently, so an enumerable with no strings leaves the list empty.
            m_objectNames.Clear();
            foreach (object selO in e)
            {
                string selectedObjectName = selO as string;
                if (selectedObjectName != null)
                    m_objectNames.Add(selectedObjectName);
            }
        }

        public void SetData(Type format, object data)
        {
            if (!TypeHelpers.MatchType(typeof(MultipleComponentDataObject), format))
                throw new ArgumentException("Dieses Format wird nicht unterstützt.");
            SetData(data);
        }

        public void SetData(string format, object data)
        {
            if (format != ObjectNames)
                throw new ArgumentException("Dieses Format wird nicht unterstützt.");
            SetData(data);
        }

        public void SetData(string format, bool autoConvert, object data)
        {
            SetData(format, data);
        }

        private List<string> m_objectNames = new List<string>();
    }
}
