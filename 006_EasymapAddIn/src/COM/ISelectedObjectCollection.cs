/*
 * Lets COM clients walk and change a selection of components: the indexer is the default member,
 * with Contains, IndexOf, Clear, Invert and a settable SelectionContainer.
 */
namespace Easymap.AddIn.COM {
    using System.Runtime.InteropServices;
    using Easymap.AddIn.Common;

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISelectedObjectCollection {

        [DispId(0)]
        WindowlessComponent this[int index] { get; }
        int Count { get; }
        bool Contains(WindowlessComponent value);
        int IndexOf(WindowlessComponent value);
        void Clear();
        void Invert();
        WindowlessComponent SelectionContainer { get; set; }
    }
}
