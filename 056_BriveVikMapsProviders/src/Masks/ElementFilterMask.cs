/*
 * Pairs the geometric mask of SimpleMask with a key-list filter (ListElementFilter2). Union,
 * intersection and exclusion first get the geometric result from the base class. When the other
 * mask is also an ElementFilterMask and MayMergeFilter allows it, they wrap that geometry in a new
 * ElementFilterMask and merge the filters through ListElementFilter2.CombineFilter. Every read of
 * ElementFilter runs the OnRequestElementFilter hook first, so derived classes can supply the
 * filter lazily. Cloning and XML handling extend the base-class versions with the filter.
 */
using System;
using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.Projection;
using System.Xml.Serialization;
using System.Xml;

namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// support for loading masks and traditionally defined filterrs.
    /// </summary>
    public class ElementFilterMask : SimpleMask
    {
        ListElementFilter2 m_filter;

        public ElementFilterMask()
        {
        }

        /// <summary>
        /// Hook that runs on every read of ElementFilter, before the field is returned; derived
        /// classes can fill or refresh m_filter here. By default it does nothing.
        /// </summary>
        protected virtual void OnRequestElementFilter()
        { }

        public ListElementFilter2 ElementFilter
        {
            get
            {
                OnRequestElementFilter();
                return m_filter;
            }
            set { m_filter = value; }
        }

        protected override void CloneMembers(SimpleMask copySrc)
        {
            base.CloneMembers(copySrc);

            ElementFilterMask efm2 = (ElementFilterMask)copySrc;

            // Reading the property on the source runs its OnRequestElementFilter hook. A null
            // filter on the source leaves this instance's filter untouched.
            if (efm2.ElementFilter != null)
            {
                // A filter type that implements ICloneable copies itself; any other filter is
                // copied by serialization.
                if (efm2.ElementFilter is System.ICloneable)
                {
                    this.ElementFilter = (ListElementFilter2)((System.ICloneable)(efm2.ElementFilter)).Clone();
                }
                else
                {
                    this.ElementFilter = efm2.ElementFilter.CloneBySerialization();
                }
            }
        }

        /// <summary>
        /// Derived types can refuse to merge filters with a given mask. The set operations then
        /// return only the base-class geometric result, which carries no filter.
        /// </summary>
        protected virtual bool MayMergeFilter(IMask mask)
        {
            return true;
        }

        /// <summary>
        /// Wraps the geometry and spatial reference of a base-class result in a new
        /// ElementFilterMask; the caller assigns its filter afterwards.
        /// </summary>
        static ElementFilterMask CreateRaw(SimpleMask sm)
        {
            ElementFilterMask efm = new ElementFilterMask();
            efm.Mask = sm.Mask;
            efm.ProjectionSettings = sm.ProjectionSettings;
            return efm;
        }

        public override IMask UnionWith(IMask otherMask)
        {
            // The geometric union always comes from the base class. The filter is merged only when
            // the other mask is an ElementFilterMask and merging is allowed.
            SimpleMask sm = (SimpleMask)base.UnionWith(otherMask);

            if (!(otherMask is ElementFilterMask) || !MayMergeFilter(otherMask))
                return sm;

            ElementFilterMask efm = CreateRaw(sm);
            ElementFilterMask efm2 = otherMask as ElementFilterMask;
            // CombineFilter changes its arguments in place: here a copy of the other mask's filter
            // gains this filter's keys and becomes the result, so both masks stay unchanged. This
            // side reads the property, so OnRequestElementFilter is called for it.
            efm.ElementFilter = ListElementFilter2.CombineFilter(ElementFilter, efm2.ElementFilter?.CloneBySerialization(), MaskAlterOp.AlterUnion);

            return efm;
        }

        public override IMask IntersectWith(IMask otherMask)
        {
            SimpleMask sm = (SimpleMask)base.IntersectWith(otherMask);
            if (!(otherMask is ElementFilterMask) || !MayMergeFilter(otherMask))
                return sm;

            ElementFilterMask efm = CreateRaw(sm);
            // When this mask has no filter, CombineFilter hands back the other mask's filter
            // object itself, so the result then refers to that same object.
            ElementFilterMask efm2 = otherMask as ElementFilterMask;
            // A copy of this mask's filter is cut down to the intersection and becomes the result.
            efm.ElementFilter = ListElementFilter2.CombineFilter(ElementFilter?.CloneBySerialization(), efm2.ElementFilter, MaskAlterOp.AlterIntersection);

            return efm;
        }

        public override IMask Exclude(IMask otherMask)
        {
            SimpleMask sm = (SimpleMask)base.Exclude(otherMask);
            if (!(otherMask is ElementFilterMask) || !MayMergeFilter(otherMask))
                return sm;

            ElementFilterMask efm = CreateRaw(sm);
            ElementFilterMask efm2 = otherMask as ElementFilterMask;
            // A copy of this mask's filter loses the other mask's keys and becomes the result.
            efm.ElementFilter = ListElementFilter2.CombineFilter(ElementFilter?.CloneBySerialization(), efm2.ElementFilter, MaskAlterOp.AlterWithout);

            return efm;
        }

        /// <summary>
        /// Base-class elements are read first, then an optional ElementFilter element; when it is
        /// absent, the null default is stored.
        /// </summary>
        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            rh.ReadElements(base.ReadXml);
            ElementFilter = (ListElementFilter2)rh.Read("ElementFilter", null);

        }
        
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
            wh.WriteBaseClass(base.WriteXml);

            // A null filter writes no element, and ReadXml then restores null.
            if (this.ElementFilter != null)
            {
                wh.Write("ElementFilter", this.ElementFilter);
            }
        }
    }
}
