/*
 * Declares a class whose only shown member is an empty public constructor.
 */
namespace BriveVik.Drawing
{
    public partial class PointFExtensions
    {
        /// <summary>
        /// Creating an instance sets no state.
        /// </summary>
        public PointFExtensions()
        {

        }
    }
}
