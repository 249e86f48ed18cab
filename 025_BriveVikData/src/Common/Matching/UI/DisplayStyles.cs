namespace BriveVik.Data.Common.Matching.UI
{
    /// <summary>
    /// How the traffic lights are drawn.
    /// </summary>
    public enum DisplayStyles
    {
        RoundLights,
        SquareLights,
        Rectangle
    }
}
