/*
 * Exposes a report's name, caption, item collection and deleted flag to COM clients, along with a
 * read-only Master component.
 */
namespace Easymap.AddIn.COM {
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IReport {
        string Name { get; set; }
        string Caption { get; set; }
        LTComponentCollection Items { get; }
        bool Deleted { get; }
        WindowlessComponent Master { get; }
    }
}
