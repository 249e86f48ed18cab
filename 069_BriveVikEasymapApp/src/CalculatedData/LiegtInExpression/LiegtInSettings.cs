/*
 * Holds the settings of a LiegtIn expression: a target layer, a source geographic layer, the
 * geocoder type and the column tags the geocoder needs. After ReadXml, layers exist only as names
 * and are resolved lazily against Document.NodeManager on first access, then cached. Assigning a
 * layer clears its stored name. The geocoder is likewise built on first access from GeocoderType
 * and the tags. Document must be set before a layer is resolved by name or target layers are
 * listed.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Collections.Generic;
using System.Linq;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using Newtonsoft.Json.Linq;
using BriveVik.Easymap.App.Properties;
using System.ComponentModel.Design;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.Easymap.App;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents.TypeEditor;
using BriveVik.Drawing.Design;

namespace BriveVik.Easymap.App.CalculatedData.LiegtInExpression
{
	[LTHelp("LiegtInSpalte")]
	[DefaultResourceClass(typeof(CalculatedColumns_Resources))]
	public class LiegtInSettings : IXmlSerializable
	{
		private string _TargetLayerName;
		private WindowlessComponent _TargetLayer;
		private string _SourceGeographicLayerName;
		private GeographicLayer _SourceGeographicLayer;
		private IGeocoderComponent _Geocoder;

		static LiegtInSettings()
		{
			// Registration runs once per type, before the first instance or static member is used.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(LiegtInSettings));
		}

		[Browsable(false)]
		public EMDocument Document
		{
			get;
			set;
		}

		public static bool CanUseAsTarget(WindowlessComponent wc)
		{
			// A component qualifies as a target exactly when the factory returns an ILiegtInLayer
			// implementation for it.
			ILiegtInLayer item = LiegtInLayerFactory.GetImplementation(wc, true);
			return item != null;
		}

		private IEnumerable<WindowlessComponent> InternalEnumTargetLayers()
		{
			return LTComponentHelper.FindByType<WindowlessComponent>(Document.NodeManager, false).Where((WindowlessComponent c) => CanUseAsTarget(c));
		}

		public IEnumerable<WindowlessComponent> GetTargetLayers(IDataSource ds)
		{
			// ToArray runs the query inside the try. Returning the lazy sequence would defer
			// enumeration until after EndBatchUpdate, outside the batch.
			IBatchUpdate batch = ds.BatchUpdate(false);
			batch?.BeginBatchUpdate();
			try
			{
				WindowlessComponent[] array = InternalEnumTargetLayers().ToArray();
				return array;
			}
			finally
			{
				batch?.EndBatchUpdate();
			}
		}

		internal WindowlessComponent FindLayerByName(string name)
		{
			return LTComponentHelper.FindComponentByName(Document.NodeManager, name) as WindowlessComponent;
		}

        [TypeConverter(typeof(WindowlessTypedComponentConverter<GeographicLayer>))]
        [CategoryRes("Bezug")]
        [LTPropertyRes("Gebietsebene")]
        [WindowlessComponentEnumerator("GeographicLayers")]
        [Editor(typeof(WindowlessComponentTypeEditor), typeof(LTTypeEditor))]
        public WindowlessComponent TargetLayer
		{
			get
			{
				// A cached layer object wins. The stored name is used only while no object is
				// held, and an unresolved name leaves null, so resolution is retried on the next
				// get.
				if (_TargetLayer != null)
				{
					return _TargetLayer;
				}
				if (!string.IsNullOrEmpty(_TargetLayerName))
				{
					_TargetLayer = FindLayerByName(_TargetLayerName);
				}
				return _TargetLayer;
			}
			set
			{
				_TargetLayer = value;
				// Clearing the name keeps a stale saved name from being resolved after an explicit
				// assignment, including an assignment of null.
				_TargetLayerName = null;
			}
		}

		[Browsable(false)]
		public GeographicLayer SourceGeographicLayer
		{
			get
			{
				if (_SourceGeographicLayer != null)
				{
					return _SourceGeographicLayer;
				}
				if (!string.IsNullOrEmpty(_SourceGeographicLayerName))
				{
					// A component with this name that is not a GeographicLayer resolves to null.
					_SourceGeographicLayer = FindLayerByName(_SourceGeographicLayerName) as GeographicLayer;
				}
				return _SourceGeographicLayer;
			}
			set
			{
				_SourceGeographicLayer = value;
				_SourceGeographicLayerName = null;
			}
		}

		[Browsable(false)]
		public GeocoderType GeocoderType
		{
			get;
			set;
		}

		[Browsable(false)]
		public string KeyColumnTag
		{
			get;
			set;
		}

		[Browsable(false)]
		public string LatColumnTag
		{
			get;
			set;
		}

		[Browsable(false)]
		public string LonColumnTag
		{
			get;
			set;
		}

		[Browsable(false)]
		public IGeocoderComponent Geocoder
		{
			get
			{
				// The geocoder is built once and cached, so later changes to GeocoderType or the
				// tags take effect only after Geocoder is set to null. A type other than Map or
				// LatLon leaves it null.
				if (_Geocoder == null)
				{
					switch (GeocoderType)
					{
						case GeocoderType.Map:
							MapObjectGeocoder mapObjectGeocoder = new MapObjectGeocoder();
							mapObjectGeocoder.Layer = SourceGeographicLayer;
							mapObjectGeocoder.m_FieldKey = KeyColumnTag.ToTagName();
							_Geocoder = mapObjectGeocoder;
							break;
						case GeocoderType.LatLon:
							LatLonGeocoder latLonGeocoder = new LatLonGeocoder();
							latLonGeocoder.m_FieldLat = LatColumnTag.ToTagName();
							latLonGeocoder.m_FieldLon = LonColumnTag.ToTagName();
							_Geocoder = latLonGeocoder;
							break;
					}
				}
				return _Geocoder;
			}
			set
			{
				_Geocoder = value;
			}
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper lTXmlReaderHelper = new LTXmlReaderHelper(reader);
			_SourceGeographicLayerName = lTXmlReaderHelper.GetAttribute("SourceGeographicLayerName", _SourceGeographicLayerName);
			_TargetLayerName = lTXmlReaderHelper.GetAttribute("TargetGeographicLayerName", _TargetLayerName);
			// The current GeocoderType is passed as the default, so a missing attribute keeps the
			// existing value.
			GeocoderType = (GeocoderType)lTXmlReaderHelper.GetAttribute("GeocoderType", GeocoderType);
			KeyColumnTag = lTXmlReaderHelper.GetAttribute("KeyColumnTag", KeyColumnTag);
			LatColumnTag = lTXmlReaderHelper.GetAttribute("LatColumnTag", LatColumnTag);
			// This attribute name must stay identical to the one WriteXml uses, or saved longitude
			// tags would not be read back.
			LonColumnTag = lTXmlReaderHelper.GetAttribute("LonColunnTag", LonColumnTag);
			lTXmlReaderHelper.ReadElements();
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper lTXmlWriterHelper = new LTXmlWriterHelper(writer);
			// Reading the layer properties here may first resolve them from stored names, which
			// needs Document. A null layer writes a null name.
			lTXmlWriterHelper.WriteAttributeString("SourceGeographicLayerName", (SourceGeographicLayer != null) ? SourceGeographicLayer.Name : null);
			lTXmlWriterHelper.WriteAttributeString("TargetGeographicLayerName", (TargetLayer != null) ? TargetLayer.Name : null);
			lTXmlWriterHelper.WriteAttributeString("GeocoderType", GeocoderType);
			lTXmlWriterHelper.WriteAttributeString("KeyColumnTag", KeyColumnTag);
			lTXmlWriterHelper.WriteAttributeString("LatColumnTag", LatColumnTag);
			lTXmlWriterHelper.WriteAttributeString("LonColunnTag", LonColumnTag);
		}
	}
}
