namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    /// <summary>
    /// Which scale bound is being moved, if any.
    /// </summary>
    public enum MoveScaleMode : int
    {
        /// <summary>
        /// No scale bound is moved.
        /// </summary>
        None, 
        
        Min, 
        
        Max,

        // Names used by the scale context menu: the lower bound is set with LeftToRight, the upper one with RightToLeft.
        LeftToRight = Min,
        RightToLeft = Max
    }
}
