/*
 * Lets dispatch clients create a command from a type and caption, keep commands in an indexed
 * collection, and run one against a document or call a named command-line handler with a packed
 * parameter string.
 */
using CommandType = BriveVik.Easymap.App.EMRegisteredCommandType;
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface ICommandCollection
	{
		[System.Runtime.InteropServices.DispId(0)]
		Command this[int index]{get;set;}
		void Add(Command item);
		void Clear();
		bool Contains(Command item);
		int Count{get;}
		Command CreateCommand(CommandType type, string caption);
		int IndexOf(Command item);
		void Remove(Command item);
		void ExecuteCommand(Document doc, Command item);
		void ExecuteCommandLineHandler(string name,string packedCommandParameters);
	}
}
