/*
 * A contract with a single parameterless NotifyActivated call for implementers to receive.
 */
namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	internal interface INotifyActivated
	{
		void NotifyActivated();
	}
}
