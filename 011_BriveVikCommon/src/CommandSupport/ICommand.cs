/*
 * Contract for a UI command: display texts, placement and visibility flags, an async execution
 * step and a state update, both taking the caller's execution context.
 */
using System.Threading.Tasks;

namespace BriveVik.Common.CommandSupport
{
	public interface ICommand
	{
		string Name { get; set; }
		string Text { get; set; }
		string ToolTipText { get; set; }
		CommandType CommandType { get; set; }
		bool Visible { get; set; }

		bool Enabled { get; set; }
		Task ExecuteAsync(IExecutionContext executionContext);
		void Update( IExecutionContext executionContext );
		bool SupportsMultiselect { get; }
    }
}
