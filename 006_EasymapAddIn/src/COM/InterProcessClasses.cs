/*
 * Declares three late-bound COM interfaces: a counted, indexed collection of Document objects that
 * can also create documents (with or without runtime licenses) and report whether a file is open;
 * a read-only indexed array of LTComponent; and a bag of string values keyed by string property
 * names. Explicit DispIds fix the dispatch ids that callers bind to, and each interface numbers
 * its members from 100001.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Easymap.AddIn.Common;

namespace Easymap.AddIn.COM
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDocumentCollection2
    {
        [DispId(100001)]
        Document this[int index] { get; }

        [DispId(100002)]
        int Count { get; }

        [DispId(100003)]
        Document CreateDoc(string filename, bool show, bool createAlways);

        [DispId(100004)]
        Document CreateEmptyDoc(bool show, bool createAlways);

        [DispId(100005)]
        bool IsDocumentOpen(string filename, bool show);

        [DispId(100006)]
        Document CreateDocLicensed(string filename, bool show, bool createAlways, RuntimeLicenseCollection licenses);

        /// <summary>
        /// This overload takes the license collection as an untyped object and has its own DispId,
        /// distinct from the typed overload's 100006.
        /// </summary>
        [DispId(100007)]
        Document CreateDocLicensed(string filename, bool show, bool createAlways, object runtimeLicenseCollection);

        [DispId(100008)]
        RuntimeLicenseCollection CreateRuntimeLicenseCollection();
    }


    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILTComponentdArray
    {
        [DispId(100001)]
        LTComponent this[int index] { get; }

        [DispId(100002)]
        int Count { get; }
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPropertyBag
    {
        [DispId(100001)]
        string this[string propertyName] { get; set; }

        [DispId(100002)]
        int Count { get; }

        [DispId(100003)]
        void Clear();

        [DispId(100004)]
        IEnumerable Keys { get; }

        [DispId(100005)]
        IEnumerable Values { get; }
    }
}
