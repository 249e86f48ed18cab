/*
 * Help contracts that suspend and resume help-request handling and supply an LTHelpAttribute on
 * demand.
 */
namespace BriveVik.Common.Help
{
    public interface IHelpHandler
    {
        void SuspendHandleHelpRequests();
        void ResumeHandleHelpRequests();
    }

    public interface ILTHelpAttributeProvider
    {
        LTHelpAttribute GetHelpAttribute();
    }
}
