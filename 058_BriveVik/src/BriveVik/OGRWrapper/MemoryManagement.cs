namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Contains some memory handling information.
    /// </summary>
    public class MemoryManagement
    {
        /// <summary>
        /// remove Data in Ogr Thread static Storage area for this thread.
        /// This must be done, when an ogr-thread is ended or every n Layer
        /// created, to avoid high allocated memory under Windows Vista.
        /// </summary>
        public static void ClearThreadLocalMemory()
        {
            // Affects only the calling thread's storage. Dataset.Close calls this when it runs on
            // a thread other than the creator.
            Module1.CPLCleanupTLS();
        }
    }
}
