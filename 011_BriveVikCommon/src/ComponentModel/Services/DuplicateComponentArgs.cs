/*
 * Holds only a component name, which stays null until assigned.
 */
namespace BriveVik.Common.ComponentModel.Services
{
	public class DuplicateComponentArgs
	{
		public string ComponentName { get; set; }
	}
}
