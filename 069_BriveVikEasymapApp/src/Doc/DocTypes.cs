/*
 * Document-level types: delete and dependency callbacks, the formats a document file can have, and
 * a view state that attaches and detaches views and raises ViewStateChanged.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.App.Doc {

    public delegate void DeleteObjectEventHandler(object sender, DeleteObjectEventArgs e);

    public delegate IEnumerable<ILTComponent> GetDependenciesDelegate(ILTComponent root);

    /// <summary>
    /// ZipArchive is 0 and so the default; RawXML is 2 and Easymap is 4.
    /// </summary>
    public enum EMDocumentFileFormat {
        ZipArchive = 0,
        GZipStream = 1,
        RawXML = 2,
        ZipArchiveEmbeded = 3,
        /// <summary>
        /// A document in the Easymap file format (no reader here sets it).
        /// </summary>
        Easymap = 4
    }

    public interface IDocumentViewState {
        bool Show { get; set; }

        void AttachView(object view);
        void DetachView(object view);

        bool ViewAttached { get; }

        event EventHandler ViewStateChanged;
    }
}
