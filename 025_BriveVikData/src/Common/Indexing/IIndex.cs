/*
 * A named index that can be switched on and off, marked dirty, invalidated with a bool result,
 * counted and looked up by an object key to an int.
 */
namespace BriveVik.Data.Common.Indexing
{
    public interface IIndex
    {
        string Name { get; set; }
        bool Enabled { get; set; }

        void SetDirty(IndexInvalidationArgs ia);
        bool Invalidate();
        int Count { get; }
        int this[object key] { get; }
    }
}
