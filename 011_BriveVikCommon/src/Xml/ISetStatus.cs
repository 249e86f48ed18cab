/*
 * A sink that receives a status string through SetStatusText.
 */
namespace BriveVik.Common.Xml
{
    public interface ISetStatus
    {
        void SetStatusText(string s);
    }
}
