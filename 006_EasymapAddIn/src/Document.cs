namespace Easymap.AddIn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Crownwood.DotNetMagic.Controls;

    using BriveVik.Easymap.App;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Doc.Licenses;
    using BriveVik.Easymap.Controls;
    using BriveVik.Common;
    using BriveVik.Common.Collections;
    using BriveVik.Common.Threading;
    using Easymap.AddIn.Export;
    using Easymap.AddIn.Analyse;
    using Easymap.AddIn.Common;
    using Easymap.AddIn.DocumentFunctions;
    using Easymap.AddIn.FileStore;
    using Easymap.AddIn.Data;
    using Easymap.AddIn.Reports;

    /// <summary>
    /// Document class. Represents a Document in Easymap.
    /// </summary>
    [ComSourceInterfaces(typeof(COM.DocumentEvents))]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None),
      ComDefaultInterface(typeof(COM.IDocument))]
    public sealed class Document : Wrapper, IWin32Window, COM.IDocument
    {
        private SheetCollection m_Sheets;
        private Export.Export m_Export;
        private AnalysisCollection m_Analysis;
        private DataSourceCollection m_DataSources;
        private ViewCollection m_Views;
        private NodeCollection m_Nodes;
        private ReportCollection m_Reports;
        private DocumentMetadata _DocumentMetadata;
        private DocumentVariablesCollection _DocumentVariables;


        /// <summary>
        /// Export, sheets, analyses, data sources, views, functions and nodes are created here.
        /// Reports, metadata and variables are created on first access, so Dispose has to handle
        /// them never having been created.
        /// </summary>
        internal Document()
        {
            m_Export = new Export.Export(this);
            m_Sheets = new SheetCollection(this);
            m_Analysis = new AnalysisCollection(this);
            m_DataSources = new DataSourceCollection(this);
            m_Views = new ViewCollection(this);
            DocumentFunctions = new DocumentFunctions.DocumentFunctions(this);
            m_Nodes = new NodeCollection(this);
        }

        #region  Events handters
        /// <summary>
        /// The sender is either a MapView or a DotNetMagic TabPage that hosts one. Any other sender
        /// is reported as a null sheet.
        /// </summary>
        void Form_ActivePageChanged(object sender, EventArgs e)
        {
            MapView map = null;
            if (sender is MapView)
                map = (MapView)sender;
            if (sender is Crownwood.DotNetMagic.Controls.TabPage)
                map = (MapView)((Crownwood.DotNetMagic.Controls.TabPage)sender).Control;

            // Subscribers receive the Sheet wrapper as the sender, not this document, and null
            // when no map view could be found.
            if (map != null)
                sender = Creator.CreateWrapper<Sheet>(map, this);
            else
                sender = null;
            Invoker.InvokeEvent(CurrentSheetChanged, sender, EventArgs.Empty);
        }

        void Document_ViewStateChanged(object sender, EventArgs e)
        {
            // Forwards the original sender unchanged, unlike Changed, which always reports this
            // wrapper as the sender.
            Invoker.InvokeEvent(ViewStateChanged, sender, EventArgs.Empty);
        }

        void Document_Changed(object sender, EventArgs e)
        {
            Invoker.InvokeEvent(Changed, this, EventArgs.Empty);
        }

        #endregion

        #region  Wrapper
        internal EMDocument EMDocument
        {
            get { return (EMDocument)Object; }
        }

        /// <summary>
        /// Every handler attached here must be removed in ObjectDetach, or the EMDocument keeps
        /// raising events on this wrapper. ActivePageChanged is only wired when the form exists,
        /// and ObjectDetach applies the same check.
        /// </summary>
        internal override void ObjectAttach(object obj)
        {
            base.ObjectAttach(obj);
            var doc = (EMDocument)obj;
            if (doc != null)
            {
                if (doc.Form != null)
                {
                    doc.Form.ActivePageChanged += Form_ActivePageChanged;
                }
                ((IDocumentViewState)doc).ViewStateChanged += Document_ViewStateChanged;
                doc.Changed += Document_Changed;
            }
        }

        internal override void ObjectDetach(object obj)
        {
            base.ObjectDetach(obj);
            var doc = (EMDocument)obj;
            if (doc != null)
            {
                if (doc.Form != null)
                {
                    doc.Form.ActivePageChanged -= Form_ActivePageChanged;
                }
                ((IDocumentViewState)doc).ViewStateChanged -= Document_ViewStateChanged;
                doc.Changed -= Document_Changed;
            }
        }
        #endregion

        #region IDocument implementation

        public Export.Export Export { get { return m_Export; } }

        /// <summary>
        /// Get documents SheetCollection
        /// </summary>
        public SheetCollection Sheets
        {
            get { return m_Sheets; }
        }

        public AnalysisCollection Analysis
        {
            get { return m_Analysis; }
        }

        public DataSourceCollection DataSources
        {
            get { return m_DataSources; }
        }

        public ViewCollection Views
        {
            get { return m_Views; }
        }

        /// <summary>
        /// The currently active Sheet or null if no Sheet is available.
        /// </summary>
        public Sheet CurrentSheet
        {
            get
            {
                return (Sheet)Creator.Current.CreateWrapper(EMDocument.ActivePage, this, true);
            }
            set
            {
                // Assigning null is ignored, so the active page cannot be cleared through this
                // setter.
                if (value == null)
                    return;

                // This is a reference comparison. A Sheet is accepted only if its Document is this
                // very wrapper object.
                if (value.Document != this)
                    throw new System.InvalidOperationException("The Sheet does not belong to this Document.");

                EMDocument.ActivePage = value.MapView;
            }
        }

        /// <summary>
        /// Occur when the CurrentSheet changes.
        /// </summary>
        public event EventHandler CurrentSheetChanged;

        /// <summary>
        /// Occur when the view state changes.
        /// </summary>
        public event EventHandler ViewStateChanged;

        /// <summary>
        /// occur when document changes (any key property it depends on is changed).
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// The title of the document that is visible in the Window title bar.
        /// </summary>
        public string Title
        {
            get
            {
                return EMDocument.Title;
            }
            set
            {
                EMDocument.Title = value;
            }
        }

        /// <summary>
        /// If the document has unsaved changes. 
        /// </summary>
        public bool Modified
        {
            get
            {
                return EMDocument.Modified;
            }
            set
            {
                EMDocument.Modified = value;
            }
        }

        /// <summary>
        /// If the document is visible in the application.
        /// </summary>
        public bool Show
        {
            get
            {
                return EMDocument.Show;
            }
            set
            {
                EMDocument.Show = value;
            }
        }

        /// <summary>
        /// The filename on disk for this document.
        /// </summary>
        public string Filename
        {
            get
            {
                return EMDocument.Filename;
            }
            set
            {
                EMDocument.Filename = value;
            }
        }

        /// <summary>
        /// Delete given object from this document. Document must support the object.
        /// </summary>
        /// <param name="component"></param>
        public void Delete(COM.ILTComponent component)
        {
            // Throws InvalidCastException for any component that is not an LTComponent from this
            // library.
            LTComponent delItem = (LTComponent)component;

            DocumentHelper.DeleteComponent(EMDocument, delItem.Component);
        }

        /// <summary>
        /// Close this document. You must verify an document is created from the collection before using it.
        /// </summary>
        public bool Close()
        {
            // Only this overload calls Verify. Close(bool) goes straight to the application.
            Verify();
            return Close(true);
        }

        /// <summary>
        /// Release the file so it can be modified by others.
        /// A released document can not do anything useful anymore.
        /// </summary>
        public void ReleaseFile()
        {
            EMDocument.ReleaseFileHandle();
        }

        /// <summary>
        /// Close a document while specifying if it should be saved.
        /// </summary>
        /// <param name="save"></param>
        public bool Close(bool save)
        {
            // The application performs the close and decides the result, including any save step.
            return EMApplication.Current.CloseDocument(EMDocument, save);
        }

        /// <summary>
        /// Save the document
        /// </summary>
        public bool Save()
        {
            return EMDocument.Save();
        }

        /// <summary>
        /// Save my document - possibly saving as a new file
        /// </summary>
        public bool Save(bool saveAs)
        {
            return EMDocument.Save(saveAs);
        }


        /// <summary>
        /// Gets an Factories object. This object contains properties for creating components.
        /// </summary>
        public Factories Factories
        {
            get
            {
                // Each read returns a new Factories instance.
                return new Factories(this);
            }
        }

        /// <summary>
        /// Find a named LTComponent on this document.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public LTComponent FindByName(string name)
        {
            var comp = EMDocument.FindNamedObject(name);
            if (comp == null)
                return null;

            // The "as" cast yields null for objects that are not components, so callers see the
            // same null as for a name that is not found.
            return Creator.Current.CreateWrapper(comp, this, true) as LTComponent;
        }

        /// <summary>
        /// Find a LTComponent on this document based on the shown Caption in Easymaps GUI.
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        public LTComponent FindByCaption(string caption)
        {
            var comp = EMDocument.FindObjectByCaption(caption);
            if (comp == null)
                return null;

            return Creator.Current.CreateWrapper(comp, this, true) as LTComponent;
        }

        /// <summary>
        /// Find a LTComponent on this document based on the shown Caption path in Easymaps GUI.
        /// Example Map1/Sheet1/Layer1/RedLine
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public LTComponent FindElementByCaptionPath(string path)
        {
            var comp = EMDocument.FindObjectByCaptionPath(path);
            if (comp == null)
                return null;

            return Creator.Current.CreateWrapper(comp, this, true) as LTComponent;
        }

        /// <summary>
        /// Gets a PropertyBag by its key. If the bag does not exist and empty bag is assigned.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Common.PropertyBag GetProperties(string key)
        {
            // An empty key also throws ArgumentNullException.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException();

            // Add-in bags are stored under an "AddIn_" prefix, apart from other document
            // properties. For example, key "Layout" is stored as "AddIn_Layout". A null result
            // from the lookup means no bag exists yet.
            var bag = (BriveVik.Common.Collections.PropertyBag)((PropertyStore)EMDocument.DocumentProperties)["AddIn_" + key, (System.Xml.Serialization.IXmlSerializable)null];
            if (bag == null)
            {
                // The new bag is stored right away, so later calls with the same key find it
                // instead of creating another.
                bag = new BriveVik.Common.Collections.PropertyBag();

                ((PropertyStore)EMDocument.DocumentProperties)["AddIn_" + key] = bag;
            }

            return (Common.PropertyBag)(Dictionary<string, string>)bag;
        }

        public DocumentFunctions.DocumentFunctions DocumentFunctions
        {
            get;
            private set;
        }

        /// <summary>
        /// This is an object for getting and setting metadata for the document.
        /// </summary>
        public DocumentMetadata DocumentMetadata
        {
            get
            {
                // Created on first access and kept until Dispose.
                if (this._DocumentMetadata == null)
                    this._DocumentMetadata = new DocumentMetadata(this);

                return this._DocumentMetadata;
            }
        }

        /// <summary>
        /// This is an collection of variables that are designated for a specific document.
        /// (Document specific variables are stored within the document, not in an registry or similar)
        /// </summary>
        public DocumentVariablesCollection DocumentVariables
        {
            get
            {
                if (this._DocumentVariables == null)
                    this._DocumentVariables = new DocumentVariablesCollection(this);

                return this._DocumentVariables;
            }
        }

        public ReportCollection Reports
        {
            get
            {
                if (m_Reports == null)
                    m_Reports = new ReportCollection(this);

                return m_Reports;
            }
        }

        public NodeCollection Nodes
        {
            get
            {
                return m_Nodes;
            }
        }
        #endregion

        /// <summary>
        /// Dispose this object.
        /// </summary>
        public override void Dispose()
        {
            // APIs
            if (m_Export != null)
                m_Export.Dispose();
            // Each API object is disposed and then its field is cleared. The null checks cover
            // lazily created members and repeated calls.
            m_Export = null;

            if (m_Sheets != null)
                m_Sheets.Dispose();
            m_Sheets = null;

            if (m_Analysis != null)
                m_Analysis.Dispose();
            m_Analysis = null;

            if (m_Reports != null)
                m_Reports.Dispose();
            m_Reports = null;

            if (_DocumentVariables != null)
                _DocumentVariables.Dispose();
            _DocumentVariables = null;

            if (_DocumentMetadata != null)
                _DocumentMetadata.Dispose();
            _DocumentMetadata = null;

            if (m_DataSources != null)
                m_DataSources.Dispose();
            m_DataSources = null;

            if (m_Views != null)
                m_Views.Dispose();
            m_Views = null;

            if (m_Nodes != null)
                m_Nodes.Dispose();
            m_Nodes = null;

            // DocumentFunctions is disposed last, after every collection has been released.
            if (DocumentFunctions != null)
                DocumentFunctions.Dispose();
            DocumentFunctions = null;
        }


        /// <summary>
        /// Lets a Document serve as the owner window for dialogs and message boxes. The document
        /// form is created before its handle is returned.
        /// </summary>
        IntPtr IWin32Window.Handle
        {
            get
            {
                ((Form)EMDocument.Form).CreateControl();
                return ((IWin32Window)EMDocument.Form).Handle;
            }
        }

    }
}
