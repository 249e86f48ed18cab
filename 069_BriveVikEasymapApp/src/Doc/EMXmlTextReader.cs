/*
 * Adapts an EMDocumentStreamReader to the XML reader base. The base reads the text reader that
 * rdr.CreateDocumentStreamReader() returns. The wrapper keeps rdr itself, so it can report load
 * progress from rdr's FileStream position and pass archive requests through to it. Archive members
 * assume rdr is an ArchiveDocumentStreamReader: IsArchive reports false for any other reader, and
 * ReadDocProperties throws InvalidOperationException.
 */
using System;
using System.IO;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
    public class EMXmlTextReader : EvtaRix, IArchiveReader
    {
        EMDocumentStreamReader m_DocumentStreamReader = null;

        /// <summary>
        /// Records the first failure, so later progress queries return -1 at once without touching
        /// the stream again.
        /// </summary>
        bool retrievePercentFailed = false;

        public EMXmlTextReader(EMDocumentStreamReader rdr)
        : base(rdr.CreateDocumentStreamReader())
        {
            this.m_DocumentStreamReader = rdr;
        }

        protected override int GetPercentReady()
        {
            if (this.retrievePercentFailed)
                return -1;
            try
            {
                Stream st = m_DocumentStreamReader?.FileStream;
                if (st == null)
                {
                    this.retrievePercentFailed = true;
                    return -1;
                }
                // Position * 100 is computed as a long before the double division, so with
                // Position 512 and Length 2048 the result is 51200 / 2048 = 25.
                int res = (int)((double)(st.Position * 100) / (double)st.Length);
                return res;
            }
            catch (IOException)
            {
                this.retrievePercentFailed = true;
                return -1;
            }
        }

        #region IArchiveReader Members

        public System.IO.Stream GetStream(string key)
        {
            ArchiveDocumentStreamReader rdr = (ArchiveDocumentStreamReader)m_DocumentStreamReader;
            return rdr.GetStream(key);
        }
        public bool IsArchive
        {
            get
            {
                if (!(m_DocumentStreamReader is ArchiveDocumentStreamReader))
                    return false;
                return ((ArchiveDocumentStreamReader)m_DocumentStreamReader).IsArchive;
            }
        }
        public DocProperties ReadDocProperties()
        {
            if (!(m_DocumentStreamReader is ArchiveDocumentStreamReader))
                throw new InvalidOperationException();
            return ((ArchiveDocumentStreamReader)m_DocumentStreamReader).ReadDocProperties();
        }
        #endregion
    }
}
