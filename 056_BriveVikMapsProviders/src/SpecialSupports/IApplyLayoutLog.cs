/*
 * Defines a callback contract for reporting problems, each tied to a layer element.
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IApplyLayoutLog
    {
        void ReportError(string description, bool isError, ILayerElement element);
    }
}
