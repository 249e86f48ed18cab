/*
 * Lets a printing object report the name of its printer driver.
 */
namespace BriveVik.Drawing.Printing
{
	public interface IPrinterDriverNameSupport
	{
		string GetDriverName();
	}
}
