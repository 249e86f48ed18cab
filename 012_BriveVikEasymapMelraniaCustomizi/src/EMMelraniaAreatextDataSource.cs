/*
 * Adds a read-only "Area" property for area text elements to a geographic layer's data source,
 * flagged to show in feature data tables. The descriptor finds the element's logical layer and
 * keeps a cache sized to that layer's element count. It computes an element's area once through
 * the layer's Ebene, rounds it with RoundMetric and serves later reads from the cache. Values are
 * formatted by one static converter shared by all descriptors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Melrania.Customizing
{
    public class EMMelraniaAreatextDataSource : GeographicLayerDataSource
    {
        public EMMelraniaAreatextDataSource()
        {
        }

        public EMMelraniaAreatextDataSource(GeographicLayer layer) : base(layer)
        {
        }

        protected internal override PropertyDescriptorCollection InternalPropertyDescriptors
        {
            get
            {
                // Each call of this getter creates a new area descriptor, and with it an empty
                // area cache, then appends it to the base collection.
                PropertyDescriptorCollection coll = base.InternalPropertyDescriptors;

                coll.Add(new FlächePropDescr());
                return coll;
            }
        }
    }

    public class FlächePropDescr : PropertyDescriptor
    {
        /// <summary>
        /// Indexed by the element's Index. A 0 entry means "not computed yet", so an element whose
        /// real area is 0 is recalculated on every read.
        /// </summary>
        private double[] m_dCachedAreas;
        private AttributeCollection m_attribs;

        public FlächePropDescr() : base("Area", null)
        {}

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override System.Type ComponentType
        {
            get { return typeof(MelraniaAreatextElement); }
        }

        public override TypeConverter Converter
        {
            get
            {
                return s_converter;
            }
        }

        public override object GetValue(object component)
        {
            MelraniaAreatextElement areatext = component as MelraniaAreatextElement;

            if (areatext == null)
                return null;
            MelraniaLogicalLayer llayer = areatext.Layer as MelraniaLogicalLayer;

            if (llayer == null)
                return null;

            // The cache is reallocated, discarding every stored area, whenever the layer's element
            // count no longer matches its length. This happens after elements are added or
            // removed, or when this descriptor is asked about a layer of another size.
            if (m_dCachedAreas == null || 
                m_dCachedAreas.Length != llayer.Elements.Count)
            {
                m_dCachedAreas = new double[llayer.Elements.Count];
            }

            int index = (int)areatext.Index;

            // An Index outside the cache yields null instead of throwing; e.g. Index 10 in a layer
            // of 10 elements.
            if (index >= m_dCachedAreas.Length)
                return null;

            if (m_dCachedAreas[index] > 0)
                return m_dCachedAreas[index];
            m_dCachedAreas[index] = llayer.RoundMetric(llayer.Ebene.CalcArea(areatext.Index));
            return m_dCachedAreas[index];
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override System.Type PropertyType
        {
            get
            {
                return typeof(double);
            }
        }

        public override void ResetValue(object component)
        {}

        public override void SetValue(object component, object value)
        {
        }
        
        private static TypeConverter s_converter = new BriveVik.Common.TypeConverter.QuadratSizeFloatConverterQKm();

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override string DisplayName
        {
            get
            {
                return Properties.Resources.Flaeche;
            }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                // Built on first access and then reused. The base attributes are kept, and the
                // FeatureData visibility flag is added to them.
                if (m_attribs != null)
                    return m_attribs;
                List<Attribute> attribs = new List<Attribute>();
                attribs.AddRange(base.Attributes.Cast<Attribute>());
                attribs.Add(new InitialTableVisibilityAttribute(InitialTableVisibilityFlags.FeatureData));
                m_attribs = new AttributeCollection(attribs.ToArray());
                return m_attribs;
            }
        }
    }
}
