namespace BriveVik.Common.Interfaces.ControlBehaviour {
    /// <summary>
    /// <see cref="IDrawingHints.DrawingQuality"/>
    /// </summary>
    public enum DrawingQualities {
        /// <summary>
        /// <see cref="IDrawingHints.DrawingQuality"/>
        /// </summary>
        Quick,

        /// <summary>
        /// <see cref="IDrawingHints.DrawingQuality"/>
        /// </summary>
        High,

        HighSpeed = Quick,
        Fast = Quick,
        Good = High,
        Quality = High
    }
}
