namespace BriveVik.Drawing
{
    /// <summary>
    /// Holds no members, so instances carry no state or behaviour.
    /// </summary>
    public class PointFExtensions
    {
        public PointFExtensions()
        {

        }
    }
}
