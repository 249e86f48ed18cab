namespace EasyView.WorkbookInfo
{
    /// <summary>
    /// The enum has no data-contract attributes, and its values are fixed explicitly. Zero,
    /// ClearCacheOnClose, is the default.
    /// </summary>
    public enum CacheMode
    {
        /// <summary>
        /// All objects of the related temporary session are deleted after 
        /// closing the temporary Easyview session (default).
        /// </summary>
        ClearCacheOnClose = 0,

        /// <summary>
        /// The Easyview instance provides a cache for this session. This improves the performance 
        /// of deriving objects in a temporary session.
        /// The cache is flushed after reaching the flush limit specified to server
        /// <see cref="Server.ClearCache(int, bool)"/> and if called.
        /// </summary>
        /// <remarks>
        /// The option is relevant only, if session mode is <see cref="SessionMode.OneWorkbookPerUser"/>
        /// </remarks>
        Cache = 1
    }
}
