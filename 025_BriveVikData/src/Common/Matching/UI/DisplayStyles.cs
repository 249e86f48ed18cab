namespace BriveVik.Data.Common.Matching.UI
{
    /// <summary>
    /// How the traffic lights are drawn.
    /// </summary>
    public enum DisplayStyles
    {
        RoundLights,
        // The traffic light's name for the round three-lamp style.
        ThreeLamps = RoundLights,
        SquareLights,
        Rectangle
    }
}
