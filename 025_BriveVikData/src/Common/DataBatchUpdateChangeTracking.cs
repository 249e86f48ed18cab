/*
 * Holds one flag that records whether a change happened during a batch data update; callers set,
 * check and reset it.
 */
namespace BriveVik.Data.Common
{
    public class DataBatchUpdateChangeTracking
    {
        bool _ChangesWhileDataBatchUpdate;

        public void SetChanged()
        {
            _ChangesWhileDataBatchUpdate = true;
        }

        public void ResetChanged()
        {
            _ChangesWhileDataBatchUpdate = false;
        }

        public bool HasChanged()
        {
            return _ChangesWhileDataBatchUpdate;
        }
    }
}
