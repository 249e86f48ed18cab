/*
 * Declares dispatch-only COM interfaces for late-bound clients: event callback signatures with
 * fixed DispIds, two read-only event argument shapes, a font interface, two indexed collections
 * and a type query. A dispatch caller reaches each event member by its numeric DispId, not by its
 * name or its position in the declaration. Both collection interfaces put their indexer at DispId
 * 0, which makes it the default member.
 */
using Easymap.AddIn.Common;
using Easymap.AddIn.Common.Graphics;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.COM
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface LTComponentEvents
    {
        /// <summary>
        /// DispId 100001 is the same value as WindowlessComponentEvents.Changed, and the signature
        /// is identical, so a sink of either interface answers that ID in the same way.
        /// </summary>
        [DispId(100001)]
        void Changed(object sender, Easymap.AddIn.Common.LTComponentChangedArgs e);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface WindowlessComponentEvents
    {
        [DispId(100001)]
        void Changed(object sender, Easymap.AddIn.Common.LTComponentChangedArgs e);

        /// <summary>
        /// The mouse, drag, key, viewport and location callbacks use the 2000xx range. Their IDs do
        /// not follow declaration order, so a new member needs a number not yet taken, not the next
        /// one by position.
        /// </summary>
        [DispId(200001)]
        void Click(object sender, Easymap.AddIn.Common.MouseEventArgs e);

        [DispId(200002)]
        void MouseDown(object sender, Easymap.AddIn.Common.MouseEventArgs e);

        [DispId(200003)]
        void MouseUp(object sender, Easymap.AddIn.Common.MouseEventArgs e);

        [DispId(200004)]
        void MouseHover(object sender, Easymap.AddIn.Common.MouseEventArgs e);

        [DispId(200005)]
        void MouseEnter(object sender, Easymap.AddIn.Common.MouseEventArgs e);

        /// <summary>
        /// MouseMove is 200014 even though it is declared between 200005 and 200006. Clients bind
        /// by this number, so keep the value when reordering.
        /// </summary>
        [DispId(200014)]
        void MouseMove(object sender, Easymap.AddIn.Common.MouseEventArgs e);

        /// <summary>
        /// MouseLeave passes WindowlessComponentEventArgs, unlike the other mouse callbacks, which
        /// pass MouseEventArgs.
        /// </summary>
        [DispId(200006)]
        void MouseLeave(object sender, Easymap.AddIn.Common.WindowlessComponentEventArgs e);

        [DispId(200008)]
        void DragOver(object sender, Easymap.AddIn.Common.DragDropArgs e);

        [DispId(200009)]
        void DragDrop(object sender, Easymap.AddIn.Common.DragDropArgs e);

        [DispId(200010)]
        void KeyDown(object sender, Easymap.AddIn.Common.KeyEventArgs e);

        [DispId(200011)]
        void KeyUp(object sender, Easymap.AddIn.Common.KeyEventArgs e);

        [DispId(200012)]
        void ViewportChanged(object sender, EventArgs e);

        [DispId(200013)]
        void LocationChanged(object sender, EventArgs e);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IECtlEvents
    {
        [DispId(100991)]
        void DocumentChanged(object sender, EventArgs e);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface SheetEvents
    {
        /// <summary>
        /// ViewChanged through SheetStatusChanged take IDs 900091 to 900098 in declaration order.
        /// Only SheetStatusChanged carries a typed argument class; the rest pass plain EventArgs.
        /// </summary>
        [DispId(900091)]
        void ViewChanged(object sender, EventArgs args);
        [DispId(900092)]
        void SelectionChanged(object sender, EventArgs args);
        [DispId(900093)]
        void Paint(object sender, EventArgs args);
        [DispId(900094)]
        void AfterZoom(object sender, EventArgs args);
        [DispId(900095)]
        void AfterPan(object sender, EventArgs args);
        [DispId(900096)]
        void BeforeSelectionContainerChanged(object sender, EventArgs args);
        [DispId(900097)]
        void AfterSelectionContainerChanged(object sender, EventArgs args);
        [DispId(900098)]
        void SheetStatusChanged(object sender, Easymap.AddIn.SheetStatusChangedEventArgs args);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISheetStatusChangedEventArgs
    {
        string Text { get; }
        string Position { get; }
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWindowlessComponentEventArgs
    {
        /// <summary>
        /// All three flags have setters, so a receiver can write them back through dispatch.
        /// </summary>
        bool Catched { get; set; }
        bool Handled { get; set; }
        bool ProcessChilds { get; set; }
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IcFont
    {
        /// <summary>
        /// The factory member sits on the font interface itself; every other member here is
        /// read-only.
        /// </summary>
        cFont CreatecFont(string familyName, float size, bool bold, bool italic, bool underline);
        string Name { get; }
        float Size { get; }
        bool Bold { get; }
        bool Underline { get; }
        bool Italic { get; }
        int Height { get; }
    }
}


namespace Easymap.AddIn.COM
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISheetCollection
    {
        /// <summary>
        /// DispId 0 is the COM default member, so a late-bound client can index the collection
        /// without naming the property.
        /// </summary>
        [DispId(0x0)]
        Easymap.AddIn.Sheet this[int index] { get; }
        int Count { get; }
        Easymap.AddIn.Sheet FindByCaption(string caption);
        Easymap.AddIn.Sheet FindByName(string name);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IViewCollection
    {
        [DispId(0x0)]
        Easymap.AddIn.Data.View this[int index] { get; }
        bool Contains(Easymap.AddIn.Data.View item);
        int Count { get; }
        int IndexOf(Easymap.AddIn.Data.View item);
        Easymap.AddIn.Data.View FindByName(string name);
        Easymap.AddIn.Data.View FindByCaption(string caption);
    }
}

namespace Easymap.AddIn.COM
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _BaseObject
    {
        /// <summary>
        /// Declares GetType on a dispatch interface so that a COM client can ask for the
        /// System.Type of the object behind it.
        /// </summary>
        Type GetType();
    }
}
