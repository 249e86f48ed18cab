/*
 * Wraps an arbitrary object as a windowless component whose behaviour depends on which interfaces
 * that object implements. An IDraweable object is drawn with the parent's mask swapped in for the
 * duration of the draw. An IRectBound object supplies the layer's location. When the layer sits in
 * a GeographicArea, it subscribes to that area's child-change event and gives an
 * ICompoundContextDependent object the logical layers of its GeographicLayer siblings. XML
 * persistence writes a flag first and includes the wrapped object only when that flag is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;

using System.Xml;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined
    {
    public class LightweightLayer : WindowlessComponent, IUseMirroredCoordinates
        {
        /// <summary>
        /// The wrapped object's runtime interfaces decide drawing, location and context updates;
        /// null is allowed and makes the layer draw only its base content.
        /// </summary>
        private object m_wrappedObject;

        public LightweightLayer()
            {
            }

        public LightweightLayer(object wrappedObject)
            {
            WrappedObject = wrappedObject;
            }

        public object WrappedObject
            {
            get { return m_wrappedObject; }
            set
                {
                // The value is stored before the assertion runs, so an ILogicalLayer is still
                // accepted as the wrapped object.
                m_wrappedObject = value;
                TraceHelper.Assert(!(value is ILogicalLayer), "Für ILogicalLayer sollte GeographicLayer verwendet werden.", false);
                }
            }

        /// <summary>
        /// Decides whether WriteXml and ReadXml include the wrapped object; the flag itself is
        /// always written as an attribute, so the reader knows whether to expect the element.
        /// </summary>
        public bool SerializeWrappedObject
            {
            get;
            set;
            }

        protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
            {
            // Detaching before the base call and attaching only after Location is set means no
            // handler on the old area survives the move, and the first context update sees the
            // final placement.
            DetachParent(oldParent);

            base.OnParentChanged(oldParent, newParent);

            // The layer takes the new parent's viewport as its location, if there is a new parent,
            // so it covers the whole visible area.
            if (newParent != null)
                Location = newParent.Viewport;

            AttachParent(newParent);
            }

        /// <summary>
        /// Parents that are not a GeographicArea, including null, are ignored; the handler is also
        /// run once immediately so the wrapped object gets its layer list without waiting for the
        /// first change.
        /// </summary>
        private void AttachParent(WindowlessContainer parent)
            {
            GeographicArea ga = parent as GeographicArea;
            if (ga != null)
                {
                ga.GeographicAreaChildsChanged += this.GeographicAreaChildsChanged;
                GeographicAreaChildsChanged(ga, EventArgs.Empty);
                }
            }

        /// <summary>
        /// Mirrors AttachParent; for a null or non-GeographicArea parent nothing was subscribed, so
        /// nothing is removed.
        /// </summary>
        private void DetachParent(WindowlessContainer parent)
            {
            GeographicArea ga = parent as GeographicArea;
            if (ga != null)
                {
                ga.GeographicAreaChildsChanged -= GeographicAreaChildsChanged;
                }
            }

        public override ParallelogramF Location
            {
            get
                {
                // For an IRectBound object the getter ignores the stored location and returns its
                // ParentPlacement; the setter still stores into the base, so the viewport assigned
                // on reparenting only shows when the object is not IRectBound.
                if (m_wrappedObject is IRectBound)
                    {
                    return new ParallelogramF(((IRectBound)m_wrappedObject).ParentPlacement);
                    }
                return base.Location;
                }
            set
                {
                base.Location = value;
                }
            }

        public IMask Mask
            {
            // The mask is only read through the parent; it is null when the layer has no IMaskable
            // parent.
            get
                {
                if (Parent is IMaskable)
                    {
                    IMask m = (Parent as IMaskable).Mask;
                    return m;
                    }
                else
                    return null;
                }
            }

        protected override void internalDrawContent(PaintArgs e)
            {
            // Base content is drawn first, so the wrapped object paints on top of it.
            base.internalDrawContent(e);

            IDraweable drb = m_wrappedObject as IDraweable;

            if (drb == null)
                return;

            IMask origMask = null;

            // The wrapped object's own mask is saved, replaced by the parent's mask (possibly
            // null) for the draw, and restored in the finally block, so an exception in Draw
            // cannot leave the borrowed mask on it.
            IMaskable origMaskable = m_wrappedObject as IMaskable;
            if (origMaskable != null)
                {
                origMask = origMaskable.Mask;
                origMaskable.Mask = Mask;
                }

            try
                {
                drb.Draw(e.Graphics);
                }
            finally
                {
                if (origMaskable != null)
                    {
                    origMaskable.Mask = origMask;
                    }
                }
            }

        /// <summary>
        /// The sender is ignored and the current Parent is read instead, so a stale event from a
        /// former parent only acts on the present one.
        /// </summary>
        void GeographicAreaChildsChanged(object sender, EventArgs e)
            {
            ICompoundContextDependent ccdWO = this.WrappedObject as ICompoundContextDependent;
            if (ccdWO == null)
                return;

            GeographicArea ga = Parent as GeographicArea;
            if (ga == null)
                return;

            // Collects the LogicalLayer of every GeographicLayer child in child order and skips
            // other children; a fresh list is assigned on each call and is empty when there are no
            // geographic layers.
            List<ILogicalLayer> gal = new List<ILogicalLayer>();

            foreach (WindowlessComponent wc in ga.Childs)
                {
                GeographicLayer gl = wc as GeographicLayer;
                if (gl != null)
                    {
                    gal.Add(gl.LogicalLayer);
                    }
                }

            ccdWO.LayersNearby = gal;
            }

        public override void WriteXml(XmlWriter writer)
            {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            // The attribute is written before the base class content and the wrapped element.
            helper.WriteAttributeString("SerializeWrappedObject", SerializeWrappedObject);

            helper.WriteBaseClass(base.WriteXml);

            if (SerializeWrappedObject)
                {
                // A null wrapped object passes this check and is handed to the helper as null; a
                // non-null object that is not IXmlSerializable makes the whole write throw.
                if (WrappedObject != null && !(WrappedObject is System.Xml.Serialization.IXmlSerializable))
                    throw new Exception("WrappedObject kann nicht serialisiert werden, da es die Schnittstelle IXmlSerializable nicht unterstützt.");

                helper.Write("WrappedObject", WrappedObject as System.Xml.Serialization.IXmlSerializable);
                }
            }

        public override void ReadXml(XmlReader reader)
            {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // The current flag value is the default when the attribute is absent.
            SerializeWrappedObject = helper.GetAttribute("SerializeWrappedObject", SerializeWrappedObject);

            helper.ReadElements(base.ReadXml);

            if (SerializeWrappedObject)
                {
                // Assigning through the property runs the same ILogicalLayer assertion as a normal
                // assignment.
                WrappedObject = helper.Read("WrappedObject", null);
                }
            }
        }
    }
