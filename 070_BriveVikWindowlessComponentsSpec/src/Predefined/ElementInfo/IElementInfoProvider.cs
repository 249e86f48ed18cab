/*
 * Implemented by objects that expose their element infos as one collection.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.ElementInfo
{
    public interface IElementInfoProvider
    {
        ElementInfoCollection ElementInfos { get; }
    }
}
