/*
 * Declares the IDispatch interfaces through which COM clients such as VBA reach the add-in's
 * wrappers and event sources. The event interfaces list their handler methods with fixed dispatch
 * ids, by which sinks are bound, so renumbering them breaks existing sinks. Interfaces marked
 * EditorBrowsable Never stay callable but are hidden from editors' member lists.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.COM
{
    /// <summary>
    /// Default interface of every wrapper; as _BaseObject it gives late-bound callers the runtime
    /// type, and lets them release the wrapped object.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface _Wrapper
    {
        /// <summary>
        /// Declared so late-bound callers can call GetType and Dispose through the default
        /// interface; the implementing object's own methods serve these calls.
        /// </summary>
        Type GetType();
        void Dispose();
    }

    /// <summary>
    /// ApplicationEvents exposes only events, so its default interface has no members; the events
    /// reach COM sinks through DispApplicationEvents.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IApplicationEvents
    {
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface DispApplicationEvents
    {
        /// <summary>
        /// Each event interface numbers its methods from the same starting id; ids need to be
        /// distinct only within one interface.
        /// </summary>
        [DispId(100001)]
        void UnhandledException(object sender, Easymap.AddIn.UnhandledExceptionArgs e);

        [DispId(100002)]
        void FindFile(object sender, Easymap.AddIn.FindFileArgs e);
    }

    /// <summary>
    /// Default interface of EMCtlEvents; DocumentChanged reaches COM sinks through _IECtlEvents.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IEMCtlEvents
    {
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface DocumentEvents
    {
        [DispId(100001)]
        void Changed(object sender, EventArgs e);

        [DispId(100002)]
        void CurrentSheetChanged(object sender, EventArgs e);

        [DispId(100003)]
        void ViewStateChanged(object sender, EventArgs e);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface DocumentCollectionEvents
    {
        [DispId(100001)]
        void DocumentAdded(object sender, EventArgs e);

        [DispId(100002)]
        void DocumentRemoved(object sender, EventArgs e);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDocumentFunctions
    {
        Easymap.AddIn.DocumentFunctions.ObjectDescription GetObjectDescription(object obj);
        Easymap.AddIn.DocumentFunctions.ObjectDescription GetTableDescription(object obj);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAccessDataProvider
    {
        #region LTComponent
        /// <summary>
        /// Members of other interfaces are not carried into an interface exported to COM, so the
        /// LTComponent and DataProvider members are declared here again and must keep the
        /// signatures of the implementing class.
        /// </summary>
        string Name { get; set; }
        string Caption { get; set; }
        Common.LTComponentCollection Items { get; }
        bool Deleted { get; }
        #endregion

        #region DataProvider
        string Title { get; }
        string TableTitle { get; }
        System.Drawing.Icon Icon { get; }
        bool CanUse { get; }
        bool CanRetrieveData { get; }
        string SelectedTableName { get; set; }
        Data.Column[] Schema { get; }
        void Refresh();
        #endregion

        string Filename { get; set; }
        string[] TableNames { get; }
        string[] ViewNames { get; }
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IAnalysisCollection
    {
        /// <summary>
        /// DispId 0 makes the indexer the default member, so late-bound callers can write
        /// collection(index) without naming it.
        /// </summary>
        [DispId(0)]
        Easymap.AddIn.Analyse.Analysis this[int index] { get; }
        int Count { get; }
        Easymap.AddIn.Analyse.Analysis FindByCaption(string caption);
        /// <summary>
        /// FindByName returns the general component type, unlike FindByCaption.
        /// </summary>
        Common.LTComponent FindByName(string name);
    }
}
