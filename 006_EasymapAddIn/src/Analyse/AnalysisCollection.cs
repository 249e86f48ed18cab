/*
 * Presents a document's analyses to COM and dynamic callers as a read-only collection addressed by
 * index, caption or name. It keeps no list of its own: each member reads
 * Document.EMDocument.AnalysisManager.Items afresh and wraps the entry it finds through
 * Creator.Current.CreateWrapper, so Count and contents always match the manager. Enumeration walks
 * the indices through the int indexer. Dynamic member access is handed to AddInDynamicMetaObject,
 * and TryGetMember treats unknown member names as analysis captions.
 */
using LTComponent = Easymap.AddIn.Common.LTComponent;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Easymap.AddIn.Common;
using Easymap.AddIn.Common.Diagnostics;
using Easymap.AddIn.Common.Dynamic;
using BriveVik.Common.ComponentModel;

namespace Easymap.AddIn.Analyse
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(COM.IAnalysisCollection))]
    public sealed class AnalysisCollection : BaseObject, COM.IAnalysisCollection, IEnumerable<Analysis>, IDynamicMetaObjectProvider
    {
        internal AnalysisCollection(Document doc) { Document = doc; }

        /// <summary>
        /// The current document
        /// </summary>
        public Document Document { get; private set; }

        /// <summary>
        /// Access via index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Analysis this[int index]
        {
            get
            {
                // The index goes straight to the manager's Items, so any range check happens there
                // and not here.
                return (Analysis)Creator.Current.CreateWrapper(
                                       Document.EMDocument.AnalysisManager.Items[index], Document);
            }
        }

        /// <summary>
        /// Access by caption
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        public Analysis this[string caption]
        {
            get
            {
                // The caption lookup uses FindByCaptionLocal, the same call FindByCaption makes,
                // so the two give the same result for the same caption.
                return (Analysis)Creator.Current.CreateWrapper(
                                       Document.EMDocument.AnalysisManager.Items.FindByCaptionLocal(caption), Document);
            }
        }

        /// <summary>
        /// Wraps the internal analysis
        /// </summary>
        internal static Analysis CreateAnalysisWrapper(ILTComponent c, Document doc)
        {
            return (Analysis)Creator.Current.CreateWrapper(c, doc);
        }

        /// <summary>
        /// Checks in the action sequence is contained in the collection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(Analysis item)
        {
            // The test runs on the wrapped EMAnalysis rather than on the wrapper, so two different
            // wrappers of one analysis both count as contained.
            item.VerifyNotNull();
            return Document.EMDocument.AnalysisManager.Items.Contains(item.EMAnalysis);
        }

        /// <summary>
        /// Gets the index of the item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(Analysis item)
        {
            // As in Contains, the position is looked up for the wrapped component, so it matches
            // the int indexer's order.
            item.VerifyNotNull();
            return Document.EMDocument.AnalysisManager.Items.IndexOf(item.EMAnalysis);
        }

        public int Count
        {
            get { return Document.EMDocument.AnalysisManager.Items.Count; }
        }

        /// <summary>
        /// Finds a component by caption
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        public Analysis FindByCaption(string caption) 
        {
            return (Analysis)Creator.Current.CreateWrapper(
                                   Document.EMDocument.AnalysisManager.Items.FindByCaptionLocal(caption), Document);
        }

        /// <summary>
        /// Finds the analysis action sequence by name
        /// </summary>
        /// <param name="name">Name of the analysis action sequence</param>
        /// <returns>The analysis action sequence</returns>
        public LTComponent FindByName(string name) 
        {
            // The lookup uses the Items string indexer, and the wrapper is returned typed as the
            // LTComponent alias.
            return (Analysis)Creator.Current.CreateWrapper(
                                   Document.EMDocument.AnalysisManager.Items[name], Document);
        }

        public IEnumerator<Analysis> GetEnumerator()
        {
            // Count is read again on every pass, so analyses added or removed during the loop
            // change how far the walk goes.
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override void Dispose()
        {
            // Document is cleared before the base dispose, so members that go through Document
            // cannot be used after this call.
            Document = null;
            base.Dispose();
        }

        DynamicMetaObject IDynamicMetaObjectProvider.GetMetaObject(Expression parameter)
        {
            return new AddInDynamicMetaObject(parameter, this);
        }

        private bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A real public instance member of this class, such as Count, takes priority;
            // returning false leaves normal binding to resolve it.
            if (GetType().GetMember(binder.Name, BindingFlags.Instance | BindingFlags.Public).FirstOrDefault() != null)
            {
                result = null;
                return false;
            }
            // Any other name is taken as a caption: for example, collection.Roads gives the
            // analysis captioned "Roads", found through FindByCaptionSP.
            var a = CreateAnalysisWrapper(Document.EMDocument.AnalysisManager.FindByCaptionSP(binder.Name), Document);
            // If no analysis is wrapped, returning false makes the dynamic binder treat the name
            // as a missing member.
            if (a != null)
            {
                result = a;
                return true;
            }
            result = null;
            return false;
        }
    }
}
