/*
 * Tracks whether aggregation changes start from a user edit in a grid control. Once a document is
 * assigned, each GridControl found in its node manager gets handlers for its before/after add-new
 * and edit events. Before an edit, these mark the document's aggregation UI state as triggered by
 * the UI, and afterwards they reset it. Assigning Document detaches from the old document before
 * attaching to the new one, and Dispose assigns null, which removes all handlers. The node
 * manager's item added/removed events are also handled, so a sender that is a GridControl gets
 * attached or detached.
 */
using System;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Aggregation.UI.UIState
{
    class UIStateSupervisor : IDisposable
    {
        /// <summary>
        /// Only the Document setter writes this field, which keeps attach and detach matched to the
        /// current value.
        /// </summary>
        EMDocument m_doc;

        public UIStateSupervisor()
        {
        }

        public void Dispose()
        {
            Document = null;
        }

        public EMDocument Document
        {
            get { return m_doc; }
            set
            {
                // Runs while m_doc still holds the old document, so its handlers come off first.
                // Reassigning the same document detaches and reattaches it, leaving one
                // subscription per handler.
                DetachDoc();

                m_doc = value;

                AttachDoc();
            }
        }

        void AttachDoc()
        {
            // Reached with null after Dispose or an assignment of null, when there is nothing to
            // subscribe to.
            if (Document == null)
                return;

            foreach (GridControl gc in Document.NodeManager.FindByType<GridControl>(false))
                AttachGridControl(gc);

            // Subscribed after the existing controls are hooked, so controls added later are
            // handled through these events.
            Document.NodeManager.Items.ItemAdded += Items_ItemAdded;
			Document.NodeManager.Items.ItemRemoved += Items_ItemRemoved;
        }

        void DetachDoc()
        {
            if (Document == null)
                return;

            foreach (GridControl gc in Document.NodeManager.FindByType<GridControl>(false))
                DetachGridControl(gc);

			Document.NodeManager.Items.ItemAdded -= Items_ItemAdded;
			Document.NodeManager.Items.ItemRemoved -= Items_ItemRemoved;
        }

        void Items_ItemRemoved(object sender, ItemRemovedEventArgs e)
        {
            // Acts on the event's sender, not on e. When the sender is not a GridControl, the
            // notification is ignored.
            GridControl gc = sender as GridControl;
            if (gc != null)
                DetachGridControl(gc);
        }

        void Items_ItemAdded(object sender, ItemAddedEventArgs e)
        {
            GridControl gc = sender as GridControl;
            if (gc != null)
                AttachGridControl(gc);
        }

        void AttachGridControl(GridControl gc)
        {
            gc.BeforeAddNewItem += new EventHandler(gc_BeforeAddNewItem);
            gc.AfterAddNewItem += new EventHandler(gc_AfterAddNewItem);

            gc.BeforeEditItem += new EventHandler(gc_BeforeEditItem);
            gc.AfterEditItem += new EventHandler(gc_AfterEditItem);
        }

        void DetachGridControl(GridControl gc)
        {
            // Removing with a method group matches the delegates created with new EventHandler in
            // AttachGridControl, because delegates compare by target and method.
            gc.BeforeAddNewItem -= gc_BeforeAddNewItem;
            gc.AfterAddNewItem -= gc_AfterAddNewItem;

            gc.BeforeEditItem -= gc_BeforeEditItem;
            gc.AfterEditItem -= gc_AfterEditItem;
        }

        void gc_AfterAddNewItem(object sender, EventArgs e)
        {
            OnEndUserEdit();
        }

        void gc_BeforeAddNewItem(object sender, EventArgs e)
        {
            OnBeginUserEdit();
        }

        void gc_AfterEditItem(object sender, EventArgs e)
        {
            OnEndUserEdit();
        }

        void gc_BeforeEditItem(object sender, EventArgs e)
        {
            OnBeginUserEdit();
        }

        void OnBeginUserEdit()
        {
            // Needs a non-null Document. Handlers exist only while a document is set, because
            // DetachDoc removes them before m_doc changes.
            Document.GetAggregationState().UIState.SetTriggeredByUi();
        }

        void OnEndUserEdit()
        {
            Document.GetAggregationState().UIState.ResetTriggeredByUi();
        }
    }
}
