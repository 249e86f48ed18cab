/*
 * Adapts a COM IStream to a .NET Stream, so that .NET stream code can read and write COM streams.
 * Every operation goes through Inner, which throws ObjectDisposedException once Dispose has
 * released the COM object and cleared the field; from then on the Can properties report false.
 * Read and Write go through a temporary array when offset is not zero, because the IStream calls
 * take only an array and a count. Position is built on Seek.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace BriveVik.Common.IO
{
    /// <summary>
    /// <see cref="Stream"/> over a COM <see cref="IStream"/>, e.g. a stream of a structured
    /// storage file. Closing the stream releases the COM stream.
    /// </summary>
    public class ComStream : Stream
    {
        /// <summary>
        /// Null after Dispose; the Can properties and Inner both test it.
        /// </summary>
        private IStream m_Stream;

        public ComStream(IStream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            m_Stream = stream;
        }

        private IStream Inner
        {
            get
            {
                if (m_Stream == null)
                    throw new ObjectDisposedException(nameof(ComStream));
                return m_Stream;
            }
        }

        public override bool CanRead => m_Stream != null;

        public override bool CanSeek => m_Stream != null;

        public override bool CanWrite => m_Stream != null;

        public override long Length
        {
            get
            {
                STATSTG stat;
                // STATFLAG_NONAME (1): the name is not needed.
                Inner.Stat(out stat, 1);
                return stat.cbSize;
            }
        }

        public override long Position
        {
            // Seeking zero bytes from the current position moves nothing and returns the position.
            get { return Seek(0, SeekOrigin.Current); }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
                throw new ArgumentOutOfRangeException(nameof(count));
            if (count == 0)
                return 0;

            // With offset 0 the COM stream fills buffer directly; otherwise it fills a count-sized
            // array that is then copied into buffer at offset.
            byte[] data = offset == 0 ? buffer : new byte[count];
            // The number of bytes read comes back through unmanaged memory, which is freed in
            // finally whether or not Read throws.
            IntPtr pRead = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                Inner.Read(data, count, pRead);
                // Can be less than count; only that many bytes are copied and reported to the
                // caller.
                int read = Marshal.ReadInt32(pRead);
                if (data != buffer)
                    Array.Copy(data, 0, buffer, offset, read);
                return read;
            }
            finally
            {
                Marshal.FreeCoTaskMem(pRead);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
                throw new ArgumentOutOfRangeException(nameof(count));
            if (count == 0)
                return;

            // The part at offset is copied into an array of its own, because IStream.Write reads
            // from index 0.
            byte[] data = buffer;
            if (offset != 0)
            {
                data = new byte[count];
                Array.Copy(buffer, offset, data, 0, count);
            }
            // IntPtr.Zero: the number of written bytes is not requested.
            Inner.Write(data, count, IntPtr.Zero);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // Room for the 64-bit new position that IStream.Seek writes back.
            IntPtr pPos = Marshal.AllocCoTaskMem(sizeof(long));
            try
            {
                // SeekOrigin and STREAM_SEEK share the values Begin/SET = 0, Current/CUR = 1,
                // End/END = 2.
                Inner.Seek(offset, (int)origin, pPos);
                return Marshal.ReadInt64(pPos);
            }
            finally
            {
                Marshal.FreeCoTaskMem(pPos);
            }
        }

        public override void SetLength(long value)
        {
            Inner.SetSize(value);
        }

        public override void Flush()
        {
            // STGC_DEFAULT
            Inner.Commit(0);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_Stream != null)
            {
                // Drops this wrapper's reference to the COM object; clearing the field makes a
                // second Dispose do nothing and later calls throw.
                Marshal.ReleaseComObject(m_Stream);
                m_Stream = null;
            }
            base.Dispose(disposing);
        }
    }
}
