using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using BriveVik.Common;
using Easymap.AddIn.Common;



namespace Easymap.AddIn
{
    /// <summary>
    /// This is an collection of variables that are designated for a specific document.
    /// (Document specific variables are stored within the document, not in an registry or similar)
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(COM.IDocumentVariablesCollection))]
    public class DocumentVariablesCollection : BaseObject, COM.IDocumentVariablesCollection, IEnumerable<KeyValuePair<string, string>>, IEnumerable
    {
        internal DocumentVariablesCollection(Document doc)
        {
            // Holds no copy of the variables. Every read and write goes to the document's
            // DocumentProperties.
            Document = doc;
        }

        internal Document Document { get; private set; }

        #region  IDocumentVariablesCollection implementation
        public string this[string key]
        {
            get
            {
                return Document.EMDocument.DocumentProperties.GetVariable(key);
            }
            set
            {
                Document.EMDocument.DocumentProperties.SetVariable(key, value);
            }
        }

        /// <summary>
        /// Returns how many document variables there are.
        /// </summary>
        public int Count
        {
            get
            {
                // This calls LINQ's Count extension, not this property, so every read walks all
                // variables.
                return this.Count();
            }
        }

        public void Remove(string key)
        {
            Document.EMDocument.DocumentProperties.RemoveVariable(key);
        }

        /// <summary>
        /// All the keys in this collection.
        /// </summary>
        public string[] Keys
        {
            get
            {
                // Builds a new array on each read, a snapshot that later changes do not update.
                List<string> l = new List<string>();
                foreach (var kvp in this)
                {
                    l.Add(kvp.Key);
                }

                return l.ToArray();
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Enumerates the document's live variable set on each call.
            foreach (var item in Document.EMDocument.DocumentProperties.Variables)
            {
                yield return item;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
