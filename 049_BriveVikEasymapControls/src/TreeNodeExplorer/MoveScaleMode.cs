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
        
        Max
    }
}
