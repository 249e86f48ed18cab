using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents.Special.Special.Factories
{
    /// <summary>
    /// Factory for any windowless component type. It either creates a new component of the type
    /// or hands on an existing one (<see cref="InnerObject"/>), e.g. a component that is dragged.
    /// An existing component keeps its size; <see cref="ElementFactory.Delta"/> moves it.
    /// </summary>
    public class DefaultElementFactory : ElementFactory
    {
        private readonly Type m_type;
        private object m_innerObject;

        public DefaultElementFactory(Type type)
        {
            m_type = type ?? typeof(WindowlessComponent);
        }

        public override Type GetInnerType()
        {
            return m_innerObject != null ? m_innerObject.GetType() : m_type;
        }

        public override object InnerObject
        {
            get { return m_innerObject; }
            set { m_innerObject = value; }
        }

        public override object Create(WindowlessComponentFactory factory)
        {
            if (m_innerObject != null)
                return m_innerObject;
            if (m_type.IsAbstract)
                return null;
            WindowlessComponent wc = factory?.Create(m_type);
            if (wc == null)
                wc = (WindowlessComponent)Activator.CreateInstance(m_type);
            m_innerObject = wc;
            return wc;
        }

        public override bool CanInsertInto(WindowlessContainer ce)
        {
            return ce != null;
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
        {
            if (wc != null && wc.Location != null)
            {
                // An existing component stays where it was, moved by Delta.
                return Insert(wc, ce, wc.Location.Translate(Delta.Width, Delta.Height));
            }
            return Insert(wc, ce, GetDefaultRootLocation(ce));
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, PointF Origin)
        {
            SizeF size = (wc != null && wc.Location != null) ? wc.Location.Bounds.Size : GetDefaultRootSize(ce);
            return Insert(wc, ce, new ParallelogramF(new RectangleF(Origin, size)));
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, ParallelogramF Rect)
        {
            if (wc == null || !CanInsertInto(ce))
                return false;
            ce.AddChild(wc, Rect);
            return true;
        }

        public override bool CreateAndInsert(WindowlessContainer ce)
        {
            return Insert(Create(null) as WindowlessComponent, ce);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, PointF Origin)
        {
            return Insert(Create(null) as WindowlessComponent, ce, Origin);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, ParallelogramF par)
        {
            return Insert(Create(null) as WindowlessComponent, ce, par);
        }

        /// <summary>
        /// Caption of the factory: the caption of the handed-on component, else the type name.
        /// </summary>
        public override string ToString()
        {
            if (m_innerObject is WindowlessComponent wc && !string.IsNullOrEmpty(wc.Caption))
                return wc.Caption;
            return m_type.Name;
        }
    }
}
