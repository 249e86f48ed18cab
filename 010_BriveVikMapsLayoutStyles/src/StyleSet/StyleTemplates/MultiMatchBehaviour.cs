namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    /// <summary>
    /// Behaviour for <see cref="IStyleTemplate"/>s that can hit multiple times.
    /// </summary>
    public enum MultiMatchBehaviour
    {
        /// <summary>
        /// Continue lets later templates also match; Break stops after this one.
        /// </summary>
        Continue,
        Break,

        // Another name the callers use for the value above.
        Abort = Break
    }
}
