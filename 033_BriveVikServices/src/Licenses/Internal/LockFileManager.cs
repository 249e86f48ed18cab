namespace BriveVik.Services.Licenses.Internal
{
    using System;
    using System.IO;

    /// <summary>
    /// Limits concurrent licence use on a machine: each process holds a one-byte range lock on a
    /// shared file, and a slot is free when its byte can be locked.
    /// </summary>
    internal sealed class LockFileManager : IDisposable
    {
        private FileStream m_Stream;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lockFilePath">The full file path to the lock file</param>
        /// <param name="maxCount">The maximum number of licenses to use (corresponds to the number of bytes in the lock file)</param>
        public LockFileManager(string lockFilePath, int maxCount)
        {
            LockFilePath = lockFilePath;
            MaxCount = maxCount;
        }

        /// <summary>
        /// The path to the lock file
        /// </summary>
        public string LockFilePath { get; private set; }

        /// <summary>
        /// The maximum number of licences to use (corresponds to the number of bytes in the lock file)
        /// </summary>
        public int MaxCount { get; private set; }

        /// <summary>
        /// The number of licenses currently in use
        /// </summary>
        public int LockCount { get; private set; }

        public bool AcquireLock()
        {
            if (m_Stream != null)
            {
                throw new InvalidOperationException("File already locked");
            }

            bool Locked = false;
            // Opened read-only with FileShare.Read so every process can open the same file while
            // the byte locks, not the share mode, decide who holds a slot.
            FileStream Stream = new FileStream(LockFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            try
            {
                // Tries bytes 0 to MaxCount-1 in order and keeps the first that locks; with
                // MaxCount 3 and bytes 0 and 1 held elsewhere, byte 2 is taken and LockCount
                // becomes 3.
                for (int i = 0; i < MaxCount; i++)
                {
                    try
                    {
                        // Throws IOException when another process holds this byte, which moves the
                        // loop on to the next one.
                        Stream.Lock(i, 1);
                        Locked = true;
                        LockCount = i + 1;
                        break;
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            finally
            {
                // The stream must stay open to keep the byte lock, so it is kept only on success
                // and closed otherwise.
                if (Locked)
                {
                    m_Stream = Stream;
                }
                else
                {
                    Stream.Close();
                }
            }

            return Locked;
        }

        /// <summary>
        /// Unlock file - releases all locked bytes
        /// </summary>
        public void ReleaseLock()
        {
            if (m_Stream != null)
            {
                // Closing the stream drops its byte lock, freeing the slot for other processes.
                m_Stream.Close();
            }

            m_Stream = null;
        }

        void IDisposable.Dispose()
        {
            ReleaseLock();
        }

        /// <summary>
        /// Creates an 8 KB zero-filled file, so MaxCount must not exceed 8192 slots; CreateNew
        /// throws if the file already exists.
        /// </summary>
        internal static void CreateLockFile(string filename)
        {
            const int BytesToAllocate = 8 * 1024;
            FileStream Stream = new FileStream(filename, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);
            try
            {
                byte[] Bytes = new byte[BytesToAllocate];
                Stream.Write(Bytes, 0, BytesToAllocate);
            }
            finally
            {
                Stream.Close();
            }
        }
    }
}
