/*
 * Exposes a document's metadata to COM clients as a thin pass-through. Every property reads or
 * writes the matching field on the wrapped Document's EMDocument at the moment of the call, so
 * nothing is cached and changes made elsewhere show up at once. The object is built only from
 * inside the assembly, with an existing Document whose reference it keeps for its lifetime.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Easymap.AddIn
{
    [ComDefaultInterface(typeof(COM.IDocumentMetadata))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class DocumentMetadata : Common.BaseObject, COM.IDocumentMetadata
    {

        internal Easymap.AddIn.Document _Document;
        /// <summary>
        /// Internal, so only code in this assembly can create one. The given Document is stored
        /// without a null check, so a null one only fails when a property is first accessed.
        /// </summary>
        internal DocumentMetadata(Easymap.AddIn.Document doc)
        {
            _Document = doc;
        }


        public string Name
        {
            get 
            {
                return _Document.EMDocument.Name;
            }
            set
            {
                _Document.EMDocument.Name = value;
            }
        }
        public string Caption
        {
            get
            {
                return _Document.EMDocument.Caption;
            }
            set
            {
                _Document.EMDocument.Caption = value;
            }
        }
        public string Title
        {
            get
            {
                return _Document.EMDocument.DocTitle;
            }
            set
            {
                _Document.EMDocument.DocTitle  = value;
            }
        }
        /// <summary>
        /// Author and the read-only CreatedBy both map to EMDocument.CreatedBy, so setting Author
        /// also changes what CreatedBy returns.
        /// </summary>
        public string Author
        {
            get
            {
                return _Document.EMDocument.CreatedBy;
            }
            set
            {
                _Document.EMDocument.CreatedBy = value;
            }
        }
        public string Subject
        {
            get
            {
                return _Document.EMDocument.DocSubject;
            }
            set
            {
                _Document.EMDocument.DocSubject = value;
            }
        }
        public string Keywords
        {
            get
            {
                return _Document.EMDocument.DocKeywords;
            }
            set
            {
                _Document.EMDocument.DocKeywords = value;
            }
        }
        public string Category
        {
            get
            {
                return _Document.EMDocument.DocCategory;
            }
            set
            {
                _Document.EMDocument.DocCategory = value;
            }
        }
        public string Status
        {
            get
            {
                return _Document.EMDocument.DocStatus;
            }
            set
            {
                _Document.EMDocument.DocStatus = value;
            }
        }
        public string Comments
        {
            get
            {
                return _Document.EMDocument.DocComments;
            }
            set
            {
                _Document.EMDocument.DocComments = value;
            }
        }
        /// <summary>
        /// The last-saved, creation, version and revision members below have no setters here, so
        /// this class can only read them.
        /// </summary>
        public string LastSavedBy
        {
            get
            {
                return _Document.EMDocument.LastSavedBy;
            }
        }
        public DateTime LastSavedDate
        {
            get
            {
                return _Document.EMDocument.LastSavedDate;
            }
        }
        public string CreatedBy
        {
            get
            {
                return _Document.EMDocument.CreatedBy;
            }
        }
        public DateTime CreateDate
        {
            get
            {
                return _Document.EMDocument.CreateDate;
            }
        }
        /// <summary>
        /// Returned as text by calling ToString on DocVersion, so its format is whatever that
        /// type's ToString produces.
        /// </summary>
        public string Version
        {
            get
            {
                return _Document.EMDocument.DocVersion.ToString();
            }
        }
        public int Revision
        {
            get
            {
                return _Document.EMDocument.DocRevision;
            }
        }
    }
}
