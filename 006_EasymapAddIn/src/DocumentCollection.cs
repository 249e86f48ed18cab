using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Licenses;
using BriveVik.Common.Threading;
using Easymap.AddIn.Common;


namespace Easymap.AddIn
{
    /// <summary>
    /// A collection of all document objects in Easymap.
    /// This collectionis a one stop shop for documents.
    /// </summary>
    [ComSourceInterfaces(typeof(COM.DocumentCollectionEvents))]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(COM.IDocumentCollection))]
    public sealed class DocumentCollection : BaseObject, COM.IDocumentCollection, IEnumerable<Document>, IEnumerable, IList, ICollection
    {
        /// <summary>
        /// Relays the application's document list changes as DocumentAdded and DocumentRemoved for
        /// as long as this collection exists.
        /// </summary>
        internal DocumentCollection(Application application)
        {
            application.EMApplication.Documents.Added += Documents_Added;
            application.EMApplication.Documents.Removed += Documents_Removed;
        }

        internal Application Application
        {
            // Always returns Application.Current, not the instance passed to the constructor.
            get { return Application.Current; }
        }


        #region IDocuments Implementation
        public Document this[int index]
        {
            get
            {
                // The index goes directly to the application's document list, which decides how an
                // out-of-range index is handled.
                return (Document)Creator.Current.CreateWrapper(EMApplication.Current.Documents[index], null, true);
            }
        }

        public int Count
        {
            get { return EMApplication.Current.Documents.Count; }
        }

        /// <summary>
        /// Create a new Document or if it already is open return it - A runtime configuration file can be specified.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="show">If true it will also make sure the document is visible.</param>
        /// <param name="createAlways">Always try to create a new document. If the file is already open it will still try to lock the same file!</param>
        /// <param name="licenses">RuntimeLicenseCollection describes al licenses to be used (plugins in Easymap)</param>
        public Document CreateDocLicensed(string filename, bool show, bool createAlways, RuntimeLicenseCollection licenses)
        {
            // When createAlways is false, an already open document with this filename is reused
            // and returned instead of creating a new one.
            EMDocument emdoc = null;

            // Does it already exist?
            if (!createAlways)
                emdoc = EMApplication.Current.IsOpenDocument(filename, show, true);

            // If it already exist - use it.
            if (emdoc != null)
                return Creator.CreateWrapper<Document>(emdoc, emdoc);

            // No map - create a new one.
            List<RuntimeLicenseItem> dict = null;
            // An empty license collection is treated the same as none, and null is passed on.
            if (licenses != null && licenses.Count > 0)
                dict = licenses.CreateClonedList();

            // The filename fills both moniker arguments. An empty filename, as used by
            // CreateEmptyDoc, gives a new unsaved document.
            CreateEMDocumentArgs args = new CreateEMDocumentArgs(EMDocumentFileMoniker.Create(filename, filename), show, createAlways, dict);
            // Marks the document as created through the object model rather than by the user.
            args.IsCreatedFromObjectModel = true;
            emdoc = EMApplication.Current.CreateDoc(args, true);
            // If the application does not create the document, callers receive null instead of an
            // exception.
            if (emdoc == null)
                return null;

            return Creator.CreateWrapper<Document>(emdoc, emdoc);
        }

        public Document CreateDocLicensed(string filename, bool show, bool createAlways, object runtimeLicenseCollection)
        {
            // COM entry point that takes the licenses as a plain object. Any non-null argument
            // that is not a RuntimeLicenseCollection throws InvalidCastException.
            return CreateDocLicensed(filename, show, createAlways, (RuntimeLicenseCollection)runtimeLicenseCollection);
        }

        public Document CreateDoc(string filename, bool show, bool createAlways)
        {
            return CreateDocLicensed(filename, show, createAlways, (RuntimeLicenseCollection)null);
        }

        /// <summary>
        /// Create new empty Document. Often used to create new map and sheets.
        /// </summary>
        /// <param name="show"></param>
        /// <returns></returns>
        public Document CreateEmptyDoc(bool show, bool createAlways)
        {
            return CreateDoc("", show, createAlways);
        }

        /// <summary>
        /// Returns true if a document by the given filename exists in the document collection.
        /// </summary>
        /// <param name="filename">The filename includung path to test for existance.</param>
        /// <param name="show">If true then bring the document main window to the user. It will also make sure the document is not minimized.</param>
        /// <returns></returns>
        public bool IsDocumentOpen(string filename, bool show)
        {
            return EMApplication.Current.IsDocumentOpen(filename, show);
        }

        /// <summary>
        /// Create a collection that you can use to add licenses and setup when creating a document using CreateDocLicense.
        /// </summary>
        /// <returns></returns>
        public RuntimeLicenseCollection CreateRuntimeLicenseCollection()
        {
            return new RuntimeLicenseCollection();
        }

        /// <summary>
        /// Occur after new document is created.
        /// </summary>
        public event EventHandler DocumentAdded;

        /// <summary>
        /// Occur after the document has been removed.
        /// </summary>
        public event EventHandler DocumentRemoved;

        void Documents_Added(object sender, EventArgs e)
        {
            // The underlying event's sender is the EMDocument. It is wrapped so subscribers
            // receive a Document.
            Invoker.InvokeEvent(DocumentAdded, Creator.CreateWrapper<Document>(sender, sender), EventArgs.Empty);
        }

        void Documents_Removed(object sender, EventArgs e)
        {
            Invoker.InvokeEvent(DocumentRemoved, Creator.CreateWrapper<Document>(sender, sender), EventArgs.Empty);
        }

        #endregion

        #region IEnumerable<Document> Members

        public IEnumerator<Document> GetEnumerator()
        {
            // Walks the application's live document list and wraps each entry as it is reached.
            foreach (EMDocument doc in EMApplication.Current.Documents)
                yield return Creator.CreateWrapper<Document>(doc, doc);
        }


        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IList Members

        /// <summary>
        /// The list cannot be changed through this API. Documents are added with the Create methods
        /// and removed by closing them.
        /// </summary>
        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(object value)
        {
            // The value must be a Wrapper around an EMDocument. Other types throw
            // InvalidCastException, and null throws NullReferenceException.
            Wrapper wrapper = (Wrapper)value;
            return EMApplication.Current.Documents.Contains((EMDocument)wrapper.Object);
        }

        public int IndexOf(object value)
        {
            Wrapper wrapper = (Wrapper)value;
            return EMApplication.Current.Documents.IndexOf((EMDocument)wrapper.Object);
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            int cnt = 0;
            // Copies Count documents starting at the given array position. For example, index 2
            // with three open documents fills slots 2 to 4. SetValue throws if the array is too
            // short.
            for (int i = 0; i < this.Count; i++)
            {
                array.SetValue(this[i], index + cnt);
                cnt++;
            }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // No lock object is offered, so callers cannot synchronize on this collection.
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
