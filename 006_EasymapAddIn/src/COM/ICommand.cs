/*
 * Describes a registered command for COM callers: its caption, command type, image and shortcut
 * keys.
 */
using CommandType = BriveVik.Easymap.App.EMRegisteredCommandType;
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface ICommand 
	{
		string	Caption{get;set;}
		CommandType CommandType{get;set;}
		/// <summary>
		/// Image is write-only, so callers can assign a picture but cannot read it back through
		/// this interface.
		/// </summary>
		System.Drawing.Image	Image{set;}
		System.Windows.Forms.Keys ShortcutKeys{get;set;}
	}
}
