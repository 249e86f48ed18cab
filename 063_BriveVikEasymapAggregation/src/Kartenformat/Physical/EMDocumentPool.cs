/*
 * Shares one EMDocument per file name among several physical maps. OpenDoc finds an entry by file
 * name, ignoring case, under a lock and raises its count; the first reference creates the document
 * through EMApplication and unlocks its main form. CloseDoc finds the entry by document and lowers
 * the count, and at zero the document is closed and cleared. The entry stays in the list, so a
 * later OpenDoc for that file creates a fresh document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Physical
{
    internal class EMDocumentPool
    {
        /// <summary>
        /// A single process-wide instance; the private constructor prevents others.
        /// </summary>
        public static readonly EMDocumentPool Instance = new EMDocumentPool();

        private EMDocumentPool()
        {

        }

        class PoolEntry
        {
            /// <summary>
            /// Starts at 0; the constructor's AddRef raises it to 1, which creates the document.
            /// </summary>
            private int _RefCount = 0;

            public PoolEntry(string filename)
            {
                Filename = filename;

                AddRef();
            }

            public EMDocument Document { get; private set; }
            public string Filename { get; private set; }

            public void AddRef()
            {
                int res = Interlocked.Increment(ref _RefCount);

                // The document is created only on the step from 0 to 1, so later opens of the same
                // file reuse it.
                if (res == 1)
                {
                    CreateEMDocumentArgs args = new CreateEMDocumentArgs(EMDocumentFileMoniker.Create(Filename, Filename), false);
                    args.CloseFileHandle = true;
                    Document = EMApplication.Current.CreateDoc(args, true);
                    Document.MainForm.Unlock();
                }
            }

            public void Release()
            {
                int res = Interlocked.Decrement(ref _RefCount);

                // Reaching 0 closes the document and clears Document, leaving the entry ready to
                // be reopened.
                if (res == 0)
                {
                    EMDocument doc = Document;
                    Document = null;

                    EMApplication.Current.CloseDocument(doc, false);
                }
            }
        }

        private List<PoolEntry> _PoolEntries = new List<PoolEntry>();

        public EMDocument OpenDoc(string filename)
        {
            lock(_PoolEntries)
            {
                // Paths that differ only in case share one entry.
                PoolEntry entry = _PoolEntries.Where(
                    (PoolEntry _entry) => { return StringComparer.InvariantCultureIgnoreCase.Equals(_entry.Filename, filename); }).FirstOrDefault();

                if (entry != null)
                {
                    // alle weiteren Aufrufe greifen auf den Document-Entry zu
                    entry.AddRef();

                    return entry.Document;
                }
                else
                {
                    // zum ersten Mal wird die Datei geöffnet
                    entry = new PoolEntry(filename);

                    _PoolEntries.Add(entry);

                    return entry.Document;
                }
            }
        }

        public void CloseDoc(EMDocument doc)
        {
            lock (_PoolEntries)
            {
                // The match is by reference, so a document that the pool did not hand out is
                // ignored.
                PoolEntry entry = _PoolEntries.Where(
                (PoolEntry _entry) => { return _entry.Document == doc; }).FirstOrDefault();
            
                if (entry != null)
                    // die Datei wird entweder nicht mehr benutzt, oder wird von weiteren Datasets benutzt
                    entry.Release();
            }
        }
    }
}
