namespace BriveVik.Common.Controls.Containers
{
    /// <summary>
    /// How should the item in the DropDownPanel be displayed?
    /// </summary>
    public enum AccordeonModes
    {
        /// <summary>
        /// Only one Item is visible; it occupies the full space.
        /// </summary>
        SingleItemFill=0,

        /// <summary>
        /// Only one item is visible; it is squeezed to content size.
        /// </summary>
        SingelItemStack=1,

        /// <summary>
        /// Multiple items can be expanded; they share the available space.
        /// </summary>
        MultiItemFill=2,

        /// <summary>
        /// Multple items can be expanded; they are squeezed to content size, or reduced to
        /// the expanded title size.
        /// </summary>
        List=3,
        MultiItemCompact=4,

    }
}
