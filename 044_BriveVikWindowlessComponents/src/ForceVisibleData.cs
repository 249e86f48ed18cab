namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Records, saves the initial value of Visible and counts the requests to show.
    /// </summary>
    class ForceVisibleData
    {
        public bool InitialVisible;
        /// <summary>
        /// Starts at zero; each request to show counts up.
        /// </summary>
        public int RefCount;
        public ForceVisibleData()
        {
            RefCount = 0;
        }
    }
}
