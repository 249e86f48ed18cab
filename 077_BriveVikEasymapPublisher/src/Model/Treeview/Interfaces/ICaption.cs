/*
 * Caption and name contract; Caption is settable, Name is read-only, and each has a Show integer
 * and a ShouldSerialize check.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    public interface ICaption
    {
        string Caption
        {
            get;
            set;
        }

        string Name { get; }
        int ShowCaption { get; }
        int ShowName { get; }

        bool ShouldSerializeCaption();
        bool ShouldSerializeName();
    }
}
