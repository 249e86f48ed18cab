/*
 * Internal contract for tool strip items that refresh through a parameterless Update call.
 */
namespace BriveVik.Common.Controls.Toolstrips {
	internal interface IUpdateableToolStripItem {
		void Update();
	}
}
