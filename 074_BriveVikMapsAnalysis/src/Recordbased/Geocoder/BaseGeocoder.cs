/*
 * Provides the shared base for record geocoders, which turn a table row into a coordinate through
 * GetPosition. Derived geocoders override Ready. When their settings change, they call
 * RaiseReadyStateChanged with the value Ready had before, so listeners hear only real transitions.
 * XML reading and writing pass the base class content through the LT helpers, and binding
 * descriptors come from GeocoderExtensions.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Recordbased.Geocoder
{
    public abstract class BaseGeocoder : LTComponent, IGeocoderComponent, IGeocoder2
    {
        public BaseGeocoder()
        {
            Caption = "BaseGeocoder";
        }
        
        public abstract IGeoCoordinate GetPosition(ITypedList table, object row);

        /// <summary>
        /// Called before a new run of GetPosition calls: drops what was cached for the previous run.
        /// </summary>
        public virtual void StartNewGeocoding()
        {
        }

        /// <summary>
        /// The binding descriptors of the geocoder; empty unless it provides some.
        /// </summary>
        System.Collections.Generic.List<BindingDescriptor> IGeocoder2.GetBindingDesriptors()
        {
            return GeocoderExtensions.GetBindingDesriptors(this);
        }
        public virtual bool Ready
        {
            get { return true; }
        }

        public event EventHandler ReadyStateChanged;

        /// <summary>
        /// The caller must read Ready before changing the state it depends on. The event fires only
        /// when there are subscribers and the current Ready differs, e.g. false before and true
        /// after both fields are set.
        /// </summary>
        protected void RaiseReadyStateChanged(bool oldReadyState)
        {
            if (ReadyStateChanged != null)
            {
                if (Ready != oldReadyState)
                {
                    ReadyStateChanged(this, EventArgs.Empty);
                }
            }
        }

        public override XmlSchema GetSchema()
        {
            return base.GetSchema();
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
            rh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
            wh.WriteBaseClass(base.WriteXml);
        }
    }

    public static class GeocoderExtensions
    {
        public static System.Collections.Generic.List<BindingDescriptor> GetBindingDesriptors(this IGeocoderComponent geocoder)
        {
            var hbd = geocoder as IHasBindingDesriptors;
            if (hbd != null)
            {
                return hbd.GetBindingDesriptors();
            }

            // Fallback for geocoders without IHasBindingDesriptors: a fresh empty list, so callers
            // get a list they can modify.
            return new System.Collections.Generic.List<BindingDescriptor>();
        }
    }
}
