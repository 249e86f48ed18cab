/*
 * Holds the ordered child components of one WindowlessContainer in the base class's m_liste and
 * accepts only WindowlessComponent entries. Add funnels into InsertAt, which places the item,
 * attaches it, makes the container its Parent and fires the added event. When the container has a
 * parent, is not initializing and the item is not temporary, InsertAt also notifies the host.
 * Removal runs through overridden hooks: InternalCreateRemoveArgs decides whether a repaint area
 * is wanted, BeforeRemove stores that area on the args and unselects the item, and AfterRemove
 * reads it back to clear parent, selection and highlight state and repaint. The Move methods and
 * SwapOrder rearrange m_liste, notify the host and repaint unless Initializing, while Sort only
 * fires the moved event.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Utilities;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Sammlung von WindowlessComponent Object, die auch in
    /// einer hierarchischen Struktur angeordnet werden können.
    /// </summary>
    public class WindowlessComponentCollection : LTComponentCollection, IEnumerable<WindowlessComponent>
    {
        /// <summary>
        /// Owning container: it is assigned as Parent of every inserted item, and its Parent and
        /// Control decide whether host notifications, selection cleanup and repaints happen.
        /// </summary>
        private WindowlessContainer container;
        /// <summary>
        /// Backing field for AllowReorder, read by CheckAllowReorder and MoveChildRelativeTo; the
        /// constructor replaces the initial true with the container's AllowReorderChilds value.
        /// </summary>
        private bool m_bAllowReorder = true;


        public WindowlessComponentCollection(
            WindowlessContainer wc)
            : base(wc)
        {
            this.container = wc;
            this.AllowReorder = wc.AllowReorderChilds;
        }


        public override void Dispose()
        {
            base.Dispose();
        }


        /// <summary>
        /// Hides the base indexer with a typed one; the cast relies on entries being
        /// WindowlessComponent objects, which InsertAt enforces.
        /// </summary>
        public new WindowlessComponent this[int i] { get { return (WindowlessComponent)base[i]; } }



        /// <summary>
        /// Passing -1 makes InsertAt append, so adding and inserting share one path for attaching
        /// and notifications.
        /// </summary>
        public override void Add(ILTComponent node)
        {
            this.InsertAt(-1, node);
        }

        /// <summary>
        /// Rejects nodes that are not WindowlessComponent objects with ArgumentException before
        /// touching the list, so a failed call leaves the collection unchanged.
        /// </summary>
        public override void InsertAt(int index, ILTComponent node)
        {
            // Ensure that the data object is a WindowlessComponent object.
            if (!(node is WindowlessComponent))
            {
                throw new ArgumentException("Es können nur WindowlessComponents hinzugefügt werden.");
            }

            // get the component
            WindowlessComponent wctn = node as WindowlessComponent;

            // insert or add the new node
            int nIndex = index;
            // Any index that is negative or not below Count appends, and nIndex records where the
            // item really went for the added event; e.g. with Count 3, an index of 7 appends at 3
            // and the event reports 3.
            if (index < 0 || index >= m_liste.Count)
            {
                nIndex = m_liste.Count;
                m_liste.Add(wctn);
            }
            else
            {
                m_liste.Insert(index, wctn);
            }

            // attach the item
            this.AttachItem(wctn);
            // The container becomes the item's Parent only after AttachItem, so the added event
            // below already sees the new parent.
            wctn.Parent = container;

            // fire the item added event
            this.FireItemAdded(wctn, nIndex);

            // Host notification is skipped while the container has no parent of its own, during
            // initialization, and for temporary components; the item is still stored, attached and
            // reported through FireItemAdded.
            if (container.Parent != null
                && !this.Initializing
                && !wctn.IsTemporaryComponent())
            {
                // Both change notifications below sit inside this check, so a host that is not an
                // IWindowlessHostEventSink gets neither the structure event nor the component's
                // change events.
                if (container.Control is IWindowlessHostEventSink)
                {
                    (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(container);

                    // The inserted component reports its insertion first, then its new parent (the
                    // container) reports the child insertion through
                    // LTComponentInsertChildEventArgs carrying the node.
                    wctn.RaiseChangedExternal(ChangeCategory.ComponentInserted);
                    {
                        LTComponentInsertChildEventArgs args = new LTComponentInsertChildEventArgs(node);
                        wctn.Parent.RaiseChangedExternal(args);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the component's Location, or the parent's Viewport when reading Location throws;
        /// DebuggerHidden keeps the debugger from stopping inside this probe.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        static ParallelogramF GetInvalidationArea(WindowlessComponent wc)
        {
            try
            {
                return wc.Location;
            }
            catch
            {
                return wc.Parent.Viewport;
            }
        }

        /// <summary>
        /// Builds the args that travel through BeforeRemove and AfterRemove; a node that is not a
        /// WindowlessComponent triggers an assert and gets the base args instead.
        /// </summary>
        protected override RemoveArgs InternalCreateRemoveArgs(ILTComponent node, int lastIndex)
        {
            var elem = (node as WindowlessComponent);
            if(elem==null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false);
                return base.InternalCreateRemoveArgs(node, lastIndex);
            }

            // not attached and not temp component ~> remove
            bool hasParent = container?.Parent != null;
            // Decided while the item is still in place: a repaint area is only wanted when the
            // container has a parent, is not initializing and the item is not temporary.
            bool retrieveInvalidationArea = 
                hasParent && !this.Initializing && !elem.IsTemporaryComponent();
            WindowlessComponentRemovedArgs wcra = new WindowlessComponentRemovedArgs(
                elem, lastIndex, retrieveInvalidationArea);
            return wcra;
        }

        /// <summary>
        /// Runs before the item leaves the list, so its area can still be read and stored on the
        /// same args for AfterRemove to repaint.
        /// </summary>
        protected override void BeforeRemove(RemoveArgs e)
        {
            base.BeforeRemove(e);

            WindowlessComponentRemovedArgs wcra = e as WindowlessComponentRemovedArgs;
            if(wcra==null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false);
                return;
            }
            if (wcra.WindowlessComponent == null)
            {
                return;
            }
            // A failure while reading the area is only logged, so the removal goes ahead;
            // InvalidationArea then stays null and AfterRemove skips the repaint.
            try 
            {
                if (wcra.RetrieveInvalidationArea)
                {
                    var invalidationArea = GetInvalidationArea(wcra.WindowlessComponent);
                    wcra.InvalidationArea = invalidationArea;
                }
            }
            catch ( Exception ex ) 
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex);
            }
            // A selected component is unselected before it leaves the list.
            if ( wcra.WindowlessComponent.Selected )
            {
                wcra.WindowlessComponent.UnSelect();
            }
        }
        /// <summary>
        /// Does nothing unless the base reports the item as actually removed; then it detaches the
        /// component and, if the container has a parent, clears the host's selection target,
        /// selected-objects entry and highlight entry for it.
        /// </summary>
        protected override void AfterRemove(RemoveArgs e)
        {
            base.AfterRemove(e);

            WindowlessComponentRemovedArgs wcra = e as WindowlessComponentRemovedArgs;
            if(wcra==null)
            {
                BriveVik.Common.Logging.TraceHelper.Assert(false);
                return;
            }

            if(!wcra.Removed)
            {
                return;
            }

            if (wcra.WindowlessComponent == null)
            {
                return;
            }

            wcra.WindowlessComponent.Parent = null;

            if (container.Parent != null)
            {
                if (container.Control.SelectionTarget == wcra.WindowlessComponent)
                {
                    container.Control.SelectionTarget = null;
                }

                if (container.Control.SelectedObjects.Contains(wcra.WindowlessComponent))
                {
                    container.Control.SelectedObjects.Remove(wcra.WindowlessComponent);
                }

                if (container.Control is IInteractiveWindowlessHost)
                {
                    IInteractiveWindowlessHost interactiveHost = container.Control as IInteractiveWindowlessHost;
                    if (interactiveHost.HighlightedObjects.Contains(wcra.WindowlessComponent))
                    {
                        interactiveHost.HighlightedObjects.Remove(wcra.WindowlessComponent);
                    }
                }
            }

            // Repaints the area captured in BeforeRemove only when it was requested, was read and
            // is valid; the structure-changed and ComponentRemoved events are raised only on this
            // path, so a removal without a valid area sends neither.
            if (wcra.RetrieveInvalidationArea
                && wcra.InvalidationArea != null
                && wcra.InvalidationArea.IsValid())
            {
                IWindowlessHost host = container.Control;
                container.Invalidate(wcra.InvalidationArea);
                if(host is IWindowlessHostEventSink) 
                {
                    (host as IWindowlessHostEventSink).RaiseStructurChangedEvent(container);
                }
                wcra.WindowlessComponent.RaiseChangedExternal(ChangeCategory.ComponentRemoved);
            }
        }

        /// <summary>
        /// Remove args that carry the repaint decision from InternalCreateRemoveArgs and the area
        /// captured in BeforeRemove on to AfterRemove.
        /// </summary>
        protected class WindowlessComponentRemovedArgs : RemoveArgs
        {
            public WindowlessComponentRemovedArgs(WindowlessComponent wc, int nLastIndex,
                bool retrieveInvalidationArea)
                : base(wc, nLastIndex)
            {
                RetrieveInvalidationArea = retrieveInvalidationArea;
            }

            public bool RetrieveInvalidationArea { get; private set; } 

            /// <summary>
            /// Null until BeforeRemove stores the captured area; AfterRemove treats null or an
            /// invalid area as nothing to repaint.
            /// </summary>
            public ParallelogramF InvalidationArea { get; set; }

            /// <summary>
            /// Typed view of the base Component; null when that is not a WindowlessComponent, which
            /// both remove hooks treat as nothing to do.
            /// </summary>
            public WindowlessComponent WindowlessComponent
            {
                get
                {
                    return this.Component as WindowlessComponent;
                }
            }
        }



        /// <summary>
        /// Steuert das Indexverhalten bei Insert.
        /// </summary>
        public enum InsertIndexModes
        {
            /// <summary>
            /// Bei Insert gilt der bisherige Index. Alle folgenden Elemente verschieben sich.
            /// </summary>
            BeforeInsert,

            /// <summary>
            /// Die Position ist nach Insert. Die aktuell auf der gegebenen Position stehenden Elemente
            /// verschieben sich nicht.
            /// </summary>
            AfterInsert
        }

        /// <summary>
        /// Beschreibt eine relative Position bzgl. eines anderen Elementes.
        /// </summary>
        public enum RelativePosition
        {
            /// <summary>
            /// Vor dem relativen Element
            /// </summary>
            Before,

            /// <summary>
            /// Hinter dem relativen Element
            /// </summary>
            Behind,
            /// <summary>
            /// Alias of Behind with the same value, so code comparing against Behind also handles
            /// After.
            /// </summary>
            After = Behind
        }


        /// <summary>
        /// Steuert, ob die Reihenfolge der Elemente über diese Schnittstelle manipulierbar ist.
        /// </summary>
        public bool AllowReorder 
        {
            get { return m_bAllowReorder; }
            set { m_bAllowReorder = value; }
        }

        /// <summary>
        /// Guard used by MoveUp, MoveDown, MoveToEnd, MoveToBegin, MoveChildTo and both Sort
        /// overloads; it throws InvalidComponentMoveException when AllowReorder is false.
        /// </summary>
        void CheckAllowReorder()
        {
            if (this.AllowReorder == false)
            {
                throw new InvalidComponentMoveException();
            }
        }

        /// <summary>
        /// Verschiebt das angegebene Element um eine Stelle an der Hostreihenfolge nach oben.
        /// </summary>
        /// <param name="child"></param>
        public void MoveUp(WindowlessComponent child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }
            // The permission check comes before the lookup, so a disallowed call throws even when
            // child is not in the collection.
            CheckAllowReorder();

            int oldIndex = m_liste.IndexOf(child);
            // Below 1 covers both a child that is not found (-1) and one already first (0); both
            // return without an event.
            if (oldIndex < 1)
            {
                return;
            }

            // Swaps the child with its predecessor; e.g. [A,B,C] with child C becomes [A,C,B],
            // reported as a move from 2 to 1.
            this.Swap(this[oldIndex], this[oldIndex - 1]);

            // While the collection is initializing, host notification and repaint are skipped, but
            // the moved event below still fires.
            if (!Initializing)
            {
                if (container.Control is IWindowlessHostEventSink)
                {
                    (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(container);
                }

                child.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                container.Invalidate();
            }

            this.FireItemMoved(child, oldIndex, oldIndex - 1);
        }

        /// <summary>
        /// Verschiebt das angegebene Element um eine Stelle in der Hostreihenfolge nach unten.
        /// </summary>
        /// <param name="child"></param>
        public void MoveDown(WindowlessComponent child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }
            CheckAllowReorder();

            int oldIndex = m_liste.IndexOf(child);
            // Returns for a missing child or one already last; with Count 4, index 3 is a no-op.
            if (oldIndex < 0 || oldIndex >= Count - 1)
            {
                return;
            }

            this.Swap(this[oldIndex], this[oldIndex + 1]);

            if (!Initializing)
            {
                if (container.Control is IWindowlessHostEventSink)
                {
                    (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(this);
                }
                child.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                container.Invalidate();
            }

            this.FireItemMoved(child, oldIndex, oldIndex + 1);
        }

        /// <summary>
        /// Verschiebt das gegebene Element ans Ende der Liste.
        /// </summary>
        /// <param name="child"></param>
        public void MoveToEnd(WindowlessComponent child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }
            CheckAllowReorder();

            {
                int oldIndex = m_liste.IndexOf(child);
                // A found index is never above Count, so only a missing child returns here.
                if (oldIndex < 0 || oldIndex > Count)
                {
                    return;
                }

                // A child that is already last is still removed, appended and reported, with equal
                // old and new index.
                this.BeginInit();
                m_liste.Remove(child);
                m_liste.Add(child);
                this.EndInit();

                if (!Initializing)
                {
                    if (container.Control is IWindowlessHostEventSink)
                    {
                        (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(this);
                    }
                    child.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                    container.Invalidate();
                }

                this.FireItemMoved(child, oldIndex, m_liste.Count - 1);
            }
        }

        /// <summary>
        /// Verschiebt das gegebene Element an die erste Listenstelle.
        /// </summary>
        /// <param name="child"></param>
        public void MoveToBegin(WindowlessComponent child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }
            CheckAllowReorder();

            int oldIndex = m_liste.IndexOf(child);
            // As in MoveToEnd, only a missing child returns; a child already first is still
            // reinserted at 0 and reported.
            if (oldIndex < 0 || oldIndex > Count)
            {
                return;
            }

            this.BeginInit();
            m_liste.Remove(child);
            m_liste.Insert(0, child);
            this.EndInit();

            if (!Initializing)
            {
                if (container.Control is IWindowlessHostEventSink)
                {
                    (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(this);
                }
                child.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                container.Invalidate();
            }

            this.FireItemMoved(child, oldIndex, 0);
        }

        /// <summary>
        /// Verschiebt ein WindowlessComponent an die gewünschte Stelle. Das
        /// Element wird in jedem Fall eingefügt.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="position"></param>
        public void MoveChildTo(WindowlessComponent child, int position)
        {
            // Uses BeforeInsert, so position names the slot the child should end up in front of,
            // counted before the move.
            MoveChildTo(child, position, InsertIndexModes.BeforeInsert);
        }

        /// <summary>
        /// Verschiebt ein WindowlessComponent an die gewünschte Stelle. Das
        /// Element wird in jedem Fall eingefügt.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="position"></param>
        /// <param name="mode">Gibt die Einfügeregel bei ungleichen Index zur Elementeposition an.</param>
        public void MoveChildTo(WindowlessComponent child, int position, InsertIndexModes mode)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }

            int oldIndex = IndexOf(child);
            // Unlike MoveUp and the other single-step moves, a missing child throws
            // ArgumentException instead of returning.
            if (oldIndex < 0)
            {
                throw new ArgumentException("8628740976: 'child' nicht in Collection vorhanden.");
            }
            // Clamped to 0..Count (0..Count - 1 in AfterInsert mode); e.g. -5 becomes 0 and 99 becomes Count.
            position = Math.Max(position, 0);
            position = Math.Min(position, mode == InsertIndexModes.AfterInsert ? Count - 1 : Count);

            // In BeforeInsert mode, position counts slots before the child is removed; removing a
            // child that sits earlier shifts later items left, so position is decremented. E.g.
            // [A,B,C,D] moving A to 3: position becomes 2, giving [B,C,A,D] with A just before D.
            if (mode == InsertIndexModes.BeforeInsert && oldIndex < position && position > 0)
            {
                position--;
            }

            // Only BeforeInsert skips an unchanged position; in AfterInsert mode a child already
            // at its target is still removed, reinserted and reported.
            if (mode == InsertIndexModes.BeforeInsert && oldIndex == position)
            {
                return;
            }

            // The permission check follows the no-op test, so a BeforeInsert move that changes
            // nothing returns quietly even when reordering is disallowed.
            CheckAllowReorder();
            this.BeginInit();
            // try/finally makes sure BeginInit is always matched by EndInit, even if Remove or
            // Insert throws.
            try
            {
                // After removal, position is the final index; in AfterInsert mode, [A,B,C,D]
                // moving A to 3 gives [B,C,D,A].
                m_liste.Remove(child);
                m_liste.Insert(position, child);
            }
            finally
            {
                this.EndInit();
            }

            if (!Initializing)
            {
                if (container.Control is IWindowlessHostEventSink)
                {
                    (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(this);
                }
                child.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                container.Invalidate();
            }

            // Reports the adjusted final index, not the position the caller passed.
            this.FireItemMoved(child, oldIndex, position);
        }

        /// <summary>
        /// Verschiebt das gegebene Element auf eine bestimmte Position
        /// relativ zu einem anderen Element. Die Operation wird nur
        /// ausgeführt, wenn das relative Element und das sich vebindende Element in der Collection vorhanden sind.
        /// Der Index des Elementes kann nicht verändert werden.
        /// </summary>
        /// <param name="child"></param>
        /// <param name="relative"></param>
        /// <param name="relPos"></param>
        public void MoveChildRelativeTo(WindowlessComponent child, WindowlessComponent relative,
            RelativePosition relPos)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }
            if (relative == null)
            {
                throw new ArgumentNullException("relative");
            }

            int oldIndex = IndexOf(child);
            if (oldIndex < 0)
            {
                throw new ArgumentException("8628740976: 'child' nicht in Collection vorhanden.");
            }
            int relativeIndex = IndexOf(relative);
            if (relativeIndex < 0)
            {
                throw new ArgumentException("8628740977: 'relative' nicht in Collection vorhanden.");
            }

            // unnötiges Verschieben
            if (relPos == RelativePosition.Behind && relativeIndex == oldIndex - 1)
            {
                return;
            }
            if (relPos == RelativePosition.Before && relativeIndex == oldIndex + 1)
            {
                return;
            }

            // Disallowed reordering throws a plain Exception here, not the
            // InvalidComponentMoveException that CheckAllowReorder throws.
            if (!this.AllowReorder)
            {
                throw new Exception("Operation nicht möglich, da Umsortieren nicht erlaubt ist.");
            }

            int newIndex = -1;
            {
                this.BeginInit();
                try
                {
                    m_liste.Remove(child);

                    // Removing the child shifts the items after it left by one, so a relative that
                    // sat after the child moves down a slot. E.g. [A,B,C,D], A behind C: old 0,
                    // relative 2; after removal [B,C,D] relative is 1, newIndex 2, giving
                    // [B,C,A,D].
                    if (relativeIndex > oldIndex)
                    {
                        relativeIndex--;        // Verschiebung kompensieren
                    }
                    newIndex = relPos == RelativePosition.Behind ? relativeIndex + 1 : relativeIndex;
                    m_liste.Insert(newIndex, child);
                }
                finally
                {
                    this.EndInit();
                }

                if (!Initializing)
                {
                    if (container.Control is IWindowlessHostEventSink)
                    {
                        (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(this);
                    }
                    child.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                    container.Invalidate();
                }

                this.FireItemMoved(child, oldIndex, newIndex);
            }
        }

        /// <summary>
        /// Tauscht die Arrayposition zweier Elemente.
        /// </summary>
        /// <param name="wc1"></param>
        /// <param name="wc2"></param>
        public void SwapOrder(WindowlessComponent wc1, WindowlessComponent wc2)
        {
            // Both components must be non-null; unlike the Move methods, this does not consult
            // AllowReorder.
            if (wc1 == null)
            {
                throw new ArgumentNullException("wc1");
            }
            if (wc2 == null)
            {
                throw new ArgumentNullException("wc2");
            }

            this.Swap(wc1, wc2);

            if (!Initializing)
            {
                if (container.Control is IWindowlessHostEventSink)
                {
                    (container.Control as IWindowlessHostEventSink).RaiseStructurChangedEvent(this);
                }
                // Both swapped components raise a reorder change, not just one.
                wc1.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                wc2.RaiseChangedExternal(ChangeCategory.ReorderComponents);
                container.Invalidate();
            }

            // A null component and -1 indexes report a reorder without a single source and target,
            // since two items moved.
            this.FireItemMoved(null, -1, -1);
        }

        /// <summary>
        /// Liste nach gegebenem Schema sorteren.
        /// </summary>
        /// <param name="comparison"></param>
        public void Sort(Comparison<WindowlessComponent> comparison)
        {
            if (comparison == null)
            {
                throw new ArgumentNullException("comparison");
            }
            CheckAllowReorder();
            // The comparison receives the list entries cast to WindowlessComponent.
            m_liste.Sort((ILTComponent a, ILTComponent b) => comparison((WindowlessComponent)a, (WindowlessComponent)b));
            // Sorting raises no host structure event, change events or repaint; only the moved
            // event with null and -1 values reports it.
            this.FireItemMoved(null, -1, -1);
        }
        /// <summary>
        /// Liste nach gegebenem Schema sorteren.
        /// </summary>
        /// <param name="comparer"></param>
        public void Sort(IComparer<WindowlessComponent> comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException("comparer");
            }
            CheckAllowReorder();
            // Same as the Comparison overload, adapting the comparer to the list's element type.
            m_liste.Sort((ILTComponent a, ILTComponent b) => comparer.Compare((WindowlessComponent)a, (WindowlessComponent)b));
            this.FireItemMoved(null, -1, -1);
        }


        /// <summary>
        /// Liest alle Elemente aus einem XML-Dokument.
        /// </summary>
        /// <param name="reader"></param>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            base.ReadXml(reader);

            // Points every item's Parent at this container after the base has read the items.
            foreach (WindowlessComponent item in this)
            {
                item.Parent = container;
            }
        }


        /// <summary>
        /// Yields the entries of m_liste in order, cast to WindowlessComponent, for the typed
        /// interface and for the foreach in ReadXml.
        /// </summary>
        public IEnumerator<WindowlessComponent> GetEnumerator()
        {
            foreach (var wc in m_liste)
            {
                yield return (WindowlessComponent)wc;
            }
        }


    }



}
