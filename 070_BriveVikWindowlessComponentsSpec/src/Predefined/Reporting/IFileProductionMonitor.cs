/*
 * Receives each created file with the object key it was made for, plus a completion call.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IFileProductionMonitor
	{
		void AddCreatedFile(string s, object createdForObjectKey);
		void FileProductionComplete();
	}
}
