using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.App.Factories.Kopieren
{
    /// <summary>
    /// Element factory (drag and drop, paste, duplicate) that inserts copies of named windowless
    /// components of a source document into a container of the target document. The copies are
    /// made through XML by an EMCopyComponentFactory; several components come as one
    /// MultiComponent whose children are inserted.
    /// </summary>
    public class EMCopyElementFactory : ElementFactory
    {
        private readonly EMCopyComponentFactory m_Copier;
        private object m_InnerObject;

        public EMCopyElementFactory(EMDocument sourceDocument, EMDocument targetDocument, string name)
            : this(sourceDocument, targetDocument, new[] { name })
        {
        }

        public EMCopyElementFactory(EMDocument sourceDocument, EMDocument targetDocument, IEnumerable<string> names)
        {
            m_Copier = new EMCopyComponentFactory(sourceDocument, targetDocument, names);
        }

        /// <summary>
        /// Raised when a copied binding (control UI) cannot be bound in the target document.
        /// </summary>
        public event EventHandler<BindingErrorEventArgs> BindingError;

        /// <summary>
        /// When true (the default) a copied root object (one without parent) is not inserted
        /// itself: its children take its place in the target container.
        /// </summary>
        public bool ReplaceRootObject { get; set; } = true;

        /// <summary>
        /// Names of the source components.
        /// </summary>
        public IEnumerable<string> ComponentNames
        {
            get { return m_Copier.ComponentNames; }
        }

        /// <summary>
        /// Old name to new name of every copied component.
        /// </summary>
        public IDictionary<string, string> Renaming
        {
            get { return m_Copier.Renaming; }
        }

        public class BindingErrorEventArgs : EventArgs
        {
            public BindingErrorEventArgs(ILTComponent binding, Exception exception)
            {
                Binding = binding;
                Exception = exception;
            }

            public ILTComponent Binding { get; private set; }

            public Exception Exception { get; private set; }

            /// <summary>
            /// Whether the copy stops with the error (default); false goes on without the binding.
            /// </summary>
            public bool ThrowException { get; set; } = true;
        }

        #region ElementFactory

        public override object Create(WindowlessComponentFactory factory)
        {
            if (m_InnerObject != null)
                return m_InnerObject;
            m_Copier.CreateCopy();
            WindowlessComponent[] copies = m_Copier.Copies.OfType<WindowlessComponent>().ToArray();
            if (copies.Length != m_Copier.Copies.Count)
                throw new CopyException("Nur grafische Objekte können so eingefügt werden.", CopyException.CopyExceptionReasons.Unknown);
            if (copies.Length == 1)
            {
                m_InnerObject = copies[0];
            }
            else
            {
                MultiComponent multi = new MultiComponent();
                foreach (WindowlessComponent wc in copies)
                    multi.AddChild(wc, wc.Location);
                m_InnerObject = multi;
            }
            return m_InnerObject;
        }

        public override bool CanInsertInto(WindowlessContainer ce)
        {
            if (ce == null)
                return false;
            return m_Copier.GetSources().All(s => ce.CanInsertObject(s));
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
        {
            return InsertMoved(wc, ce, Delta.Width, Delta.Height);
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin)
        {
            if (wc == null || ce == null)
                return false;
            RectangleF bounds = GetBounds(wc);
            // The point is a root point (a drop, a paste at the container's pivot), as EMElementFactory
            // places it; the copies' locations are in the container's coordinates.
            PointF origin = ce.InverseCompositeTransform.TransformPoint(Origin);
            return InsertMoved(wc, ce, origin.X - bounds.X, origin.Y - bounds.Y);
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, ParallelogramF Rect)
        {
            if (wc == null || ce == null)
                return false;
            if (wc is MultiComponent || IsReplacedRoot(wc))
                return Insert(wc, ce, Rect.Origin);
            IInteractiveWindowlessHost host = ce.Control as IInteractiveWindowlessHost;
            host?.BeginComponentAction(EasyMapContainerCtrlUI.GetInsertUndoText(wc));
            try
            {
                ce.AddChild(wc, Rect);
                Finish(wc);
            }
            catch when (host != null)
            {
                // A copy that cannot be bound (what a pasted legend or report shows is neither copied nor in
                // the target document) takes back what its step put in: nothing of it is left.
                m_Copier.TargetDocument.UndoManager.CancelCurrentContainer();
                throw;
            }
            finally
            {
                host?.EndComponentAction();
            }
            return true;
        }

        public override bool CreateAndInsert(WindowlessContainer ce)
        {
            return Insert(Create(ce?.Control?.Factory) as WindowlessComponent, ce);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, PointF Origin)
        {
            return Insert(Create(ce?.Control?.Factory) as WindowlessComponent, ce, Origin);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, ParallelogramF par)
        {
            return Insert(Create(ce?.Control?.Factory) as WindowlessComponent, ce, par);
        }

        public override Type GetInnerType()
        {
            return m_InnerObject != null ? m_InnerObject.GetType() : typeof(WindowlessComponent);
        }

        public override object InnerObject
        {
            get { return m_InnerObject; }
            set { m_InnerObject = value; }
        }

        #endregion

        /// <summary>
        /// A single copied root object whose children are inserted instead of itself.
        /// </summary>
        private bool IsReplacedRoot(WindowlessComponent wc)
        {
            if (!ReplaceRootObject || !(wc is WindowlessContainer) || m_Copier.Copies.Count != 1)
                return false;
            WindowlessComponent source = m_Copier.GetSources()[0] as WindowlessComponent;
            return source != null && source.Parent == null;
        }

        private static RectangleF GetBounds(WindowlessComponent wc)
        {
            if (wc is MultiComponent multi && multi.Childs.Count > 0)
            {
                RectangleF r = multi.Childs[0].Location.Bounds;
                foreach (WindowlessComponent child in multi.Childs)
                    r = RectangleF.Union(r, child.Location.Bounds);
                return r;
            }
            return wc.Location.Bounds;
        }

        /// <summary>
        /// Inserts the copy (or the children of a MultiComponent or replaced root) moved by dx, dy,
        /// with what came with it, as one undo step "... einfügen".
        /// </summary>
        private bool InsertMoved(WindowlessComponent wc, WindowlessContainer ce, float dx, float dy)
        {
            if (wc == null || ce == null)
                return false;
            IInteractiveWindowlessHost host = ce.Control as IInteractiveWindowlessHost;
            host?.BeginComponentAction(EasyMapContainerCtrlUI.GetInsertUndoText(wc));
            try
            {
                if (wc is MultiComponent || IsReplacedRoot(wc))
                {
                    WindowlessContainer holder = (WindowlessContainer)wc;
                    foreach (WindowlessComponent child in holder.Childs.Cast<WindowlessComponent>().ToArray())
                    {
                        ParallelogramF location = child.Location.Translate(dx, dy);
                        holder.RemoveChild(child);
                        ce.AddChild(child, location);
                    }
                }
                else
                {
                    ce.AddChild(wc, wc.Location.Translate(dx, dy));
                }
                Finish(wc);
            }
            catch when (host != null)
            {
                // A copy that cannot be bound (what a pasted legend or report shows is neither copied nor in
                // the target document) takes back what its step put in: nothing of it is left.
                m_Copier.TargetDocument.UndoManager.CancelCurrentContainer();
                throw;
            }
            finally
            {
                host?.EndComponentAction();
            }
            return true;
        }

        /// <summary>
        /// Binds the copied control UIs once the copies stand in the target container.
        /// </summary>
        private void Finish(WindowlessComponent wc)
        {
            m_Copier.FinishInsert(OnBindingError);
            Finish(new object[] { wc });
        }

        private bool OnBindingError(ILTComponent binding, Exception exception)
        {
            BindingErrorEventArgs e = new BindingErrorEventArgs(binding, exception);
            BindingError?.Invoke(this, e);
            return e.ThrowException;
        }
    }
}
