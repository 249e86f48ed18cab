/*
 * Subclass that forwards each constructor to CAlphanumericAreaID and adds no state; its equality
 * with base ids follows the shared comparer.
 */
namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CAreaID : CAlphanumericAreaID
    {
        // Konstruktoren
        public CAreaID() : base()
        {
        }

        public CAreaID(CAlphanumericAreaID aid) : base(aid)
        {
        }

        public CAreaID(long ll) : base(ll)
        {
        }

        public CAreaID(string s) : base(s)
        {
        }

        public CAreaID(object s) : base(s)
        {
        }
    }
}
