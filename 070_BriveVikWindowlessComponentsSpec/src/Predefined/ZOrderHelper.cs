namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// Places components among their siblings by their z-order block (<see cref="ICustomZOrderBlock"/>).
    /// </summary>
    public static class ZOrderHelper
    {
        /// <summary>
        /// Block of components that name none (texts, legends, images...): above all layer blocks.
        /// </summary>
        public const int DefaultZOrderBlock = 10000;

        public static int GetZOrderBlock(WindowlessComponent wc)
        {
            ICustomZOrderBlock block = wc as ICustomZOrderBlock;
            return block != null ? block.GetZOrderBlock() : DefaultZOrderBlock;
        }

        /// <summary>
        /// Position for <paramref name="wc"/> in <paramref name="childs"/> (counted before it is
        /// moved, as MoveChildTo expects): before the first sibling of a higher block, so it comes
        /// last among the siblings of its own block.
        /// </summary>
        public static int GetInsertPosition(WindowlessComponent wc, WindowlessComponentCollection childs)
        {
            int block = GetZOrderBlock(wc);
            for (int i = 0; i < childs.Count; i++)
            {
                WindowlessComponent sibling = childs[i];
                if (sibling == wc)
                    continue;
                if (GetZOrderBlock(sibling) > block)
                    return i;
            }
            return childs.Count;
        }
    }
}
