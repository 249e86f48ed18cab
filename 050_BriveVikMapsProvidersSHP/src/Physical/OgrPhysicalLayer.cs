/*
 * Wraps one OGR layer of a physical map, identified by a connection string, and turns it into the
 * logical layers the map model works with. The constructor stores the OGR layer, the owning map
 * and the connection string, then derives Filename from the DSN argument and Layername from the
 * Layer argument. ID, Name and the physical key are built from those two values. GetLogicalLayers
 * picks layer classes by the OGR feature type and names each one through the owning map and the
 * naming service. It lets the map veto each layer and returns the rest. Equality and hashing both
 * go through the parsed connection-string arguments and ArgumentDictionaryEqualityComparer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BriveVik.Common.Graphics;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Shapes;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Layer.Special;
using BriveVik.Maps.Providers.SHP.Layer.SpecialTextual;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.SHP.Physical
{
	#region OgrPhysicalLayer
	[System.Diagnostics.DebuggerDisplay("PhysicalMap = {PhysicalMap}, Filename = {m_filename}, Type = {GetType()}")]
	public class OgrPhysicalLayer : IPhysicalLayer, IHasBrowseResult, IPhysicalKey
	{
		#region Fields
		/// <summary>
		/// The opened OGR layer. FeatureType and GetLogicalLayersImp read its open state and
		/// feature type. When it is null, GetHashCode and the physical key take their fallback
		/// paths.
		/// </summary>
		private BriveVik.OGRWrapper.Layer m_shpFile;

		/// <summary>
		/// Owning map. It supplies the service provider, the default caption, the created-callback
		/// and the inclusion check used while building logical layers.
		/// </summary>
		private OgrBasePhysicalMap m_physicalMap;

		/// <summary>
		/// Set once in the constructor. It is the source of Filename, Layername, equality, hashing
		/// and the per-layer browse lookup.
		/// </summary>
		private string m_connectionString;

		/// <summary> Aktuell werden immer alle Features ausgegeben. Das Flag hilft evtl in Zukunft dabei,
		/// den SQL-Filter dynamischer zu machen (indem man ihn ändert). </summary>
		private bool m_bUseCompoundLayers;
		#endregion

		#region Konstruktor
		protected internal OgrPhysicalLayer(OgrBasePhysicalMap physicalMap, string connectionString, BriveVik.OGRWrapper.Layer shpFile)
		{
			this.m_shpFile = shpFile;
			this.m_connectionString = connectionString;
			m_physicalMap = physicalMap;

			// Both helpers parse m_connectionString, so they have to run after it is assigned.
			AutoSetFilename();
			AutoSetLayername();
		}
		#endregion

		#region ConnectionString
		public string ConnectionString
		{
			get { return this.m_connectionString; }
		}
		#endregion

		#region GetHashCode
		public override int GetHashCode()
		{
			// Without an OGR layer, hashing falls back to the reference-based object hash. With
			// one, an empty connection string hashes to 0.
			if (m_shpFile == null)
				return base.GetHashCode();

			int hashCode = 0;
			if (!string.IsNullOrEmpty(m_connectionString))
				hashCode = ArgumentDictionaryEqualityComparer.Instance.GetHashCode(ConnectionStringParser.Parse(m_connectionString));

			return hashCode;
		}
		#endregion

		#region Equals
		public override bool Equals(object obj)
		{
			var other = obj as OgrPhysicalLayer;
			if (other == null)
				return false;

			// Compares parsed argument dictionaries rather than raw strings, so whether two layers
			// are equal follows the comparer's rules.
			var self = ConnectionStringParser.Parse(m_connectionString);
			var _other = ConnectionStringParser.Parse(other.m_connectionString);

			var cmp = ArgumentDictionaryEqualityComparer.Instance.Equals(self, _other);
			return cmp;
		}
		#endregion

		#region FeatureType
		public FeatureType FeatureType
		{
			get
			{
				// A closed layer reports the enum's default value instead of asking OGR.
				if (m_shpFile.IsOpen == false)
					return default(FeatureType);

				return m_shpFile.FeatureType;
			}
		}
		#endregion

		#region Filename
		public string Filename { get; set; }

		private void AutoSetFilename()
		{
			var connDict = ConnectionStringParser.Parse(m_connectionString);
			var filename = ArgumentParser.GetFirstValue(connDict, "DSN", false);
			this.Filename = filename;
		}
		#endregion

		#region Layername
		public string Layername { get; set; }

		private void AutoSetLayername()
		{
			var connDict = ConnectionStringParser.Parse(m_connectionString);
			var layerName = ArgumentParser.GetFirstValue(connDict, "Layer", false);
			this.Layername = layerName;
		}
		#endregion

		#region Split: CreateLayerInitializationData / InternalCreateLogicalLayer / CreateLogicalLayersCore
		protected virtual ShpLogicalLayer.InitializationData CreateLayerInitializationData()
		{
			var initializationData = new ShpLogicalLayer.InitializationData(ConnectionString, m_physicalMap.ServiceProvider);
			return initializationData;
		}

		/// <summary>
		/// Matches the requested type exactly, checked top to bottom, and calls its constructor.
		/// Because the method is virtual, derived classes can substitute other layer classes. Any
		/// type not listed throws ArgumentException.
		/// </summary>
		protected virtual ShpLogicalLayer InternalCreateLogicalLayer(Type baseType, ShpLogicalLayer.InitializationData initializationData)
		{
			if (baseType == typeof(TopoPolygonLayer))
				return new TopoPolygonLayer(initializationData);

			if (baseType == typeof(PolygonLayer))
				return new PolygonLayer(initializationData);

			if (baseType == typeof(DeadPolylineLayer))
				return new DeadPolylineLayer(initializationData);

			if (baseType == typeof(TopoPolylineLayer))
				return new TopoPolylineLayer(initializationData);

			if (baseType == typeof(PolylineLayer))
				return new PolylineLayer(initializationData);

			if (baseType == typeof(PointLayer))
				return new PointLayer(initializationData);

			if (baseType == typeof(TextLayerForPolygons))
				return new TextLayerForPolygons(initializationData);

			if (baseType == typeof(TextLayerForPolygons))
				return new TextLayerForPolygons(initializationData);

			if (baseType == typeof(TextLayerForPolylines))
				return new TextLayerForPolylines(initializationData);

			if (baseType == typeof(TextLayerForPoints))
				return new TextLayerForPoints(initializationData);

			if (baseType == typeof(TextLayer))
				return new TextLayer(initializationData);

			throw new ArgumentException("Nicht unterstützter Basistyp", "baseType");
		}

		/// <summary>
		/// This is a lazy iterator, so nothing is created until the caller enumerates it. An
		/// unlisted feature type throws only then, which here is during ToList in
		/// GetLogicalLayersImp. For example, a Polyline25D layer yields a PolylineLayer followed by
		/// a TextLayerForPolylines. Unknown yields nothing.
		/// </summary>
		private IEnumerable<ShpLogicalLayer> CreateLogicalLayersCore(FeatureType featureType, ShpLogicalLayer.InitializationData logLayerInitData)
		{
			switch (featureType)
			{
				case FeatureType.Polygon:
				case FeatureType.Polygon25D:
					yield return InternalCreateLogicalLayer(typeof(PolygonLayer), logLayerInitData);
					yield return InternalCreateLogicalLayer(typeof(DeadPolylineLayer), logLayerInitData);
					yield return InternalCreateLogicalLayer(typeof(TextLayerForPolygons), logLayerInitData);
					break;
				case FeatureType.Polyline:
				case FeatureType.Polyline25D:
					yield return InternalCreateLogicalLayer(typeof(PolylineLayer), logLayerInitData);
					yield return InternalCreateLogicalLayer(typeof(TextLayerForPolylines), logLayerInitData);
					break;
				case FeatureType.MultiPoint:
				case FeatureType.MultiPoint25D:
					yield return InternalCreateLogicalLayer(typeof(PointLayer), logLayerInitData);
					yield return InternalCreateLogicalLayer(typeof(TextLayerForPoints), logLayerInitData);
					break;
				case FeatureType.GeometryCollection:
					yield return InternalCreateLogicalLayer(typeof(PolygonLayer), logLayerInitData);
					yield return InternalCreateLogicalLayer(typeof(PolylineLayer), logLayerInitData);
					yield return InternalCreateLogicalLayer(typeof(TextLayer), logLayerInitData);
					break;
				case FeatureType.Unknown:
					yield break;
				default:
					throw new ArgumentException("Unbekannter Feature-Type", "featureType");
			}
		}

		protected virtual string GetInitialLayerCaption()
		{
			return m_physicalMap?.GetDefaultLayerCaption(this);
		}

		protected virtual string GetInitialEntityPluralName(string layerCaption)
		{
			return layerCaption;
		}

		/// <summary>
		///  Versucht einen Einzahl-Namen für dieses Physical-Layer zu bestimmen, um der Tatsache Rechnung zu tragen,
		///  dass die Caption für irgendein Physical-Layer gewählt wird, welche Einzahl- oder Mehrzahl sein kann.
		/// </summary>
		protected string GetDefaultSingularNameFromPluralName(string pluralName)
		{
			// Falls back to the plural form when there is no map, service provider or
			// ILayerNamingSupport, or when the service returns null or an empty string.
			var layerNamingSupport = this.m_physicalMap?.ServiceProvider?.GetService<ILayerNamingSupport>();
			if (layerNamingSupport != null)
			{
				var singularName = layerNamingSupport.PluralToSingular(pluralName);
				if (!string.IsNullOrEmpty(singularName))
					return singularName;
			}

			return pluralName;
		}
		protected virtual string GetInitialEntitySingularName(string pluralEntityName)
		{
			return GetDefaultSingularNameFromPluralName(pluralEntityName);
		}

		protected List<ILogicalLayer> GetLogicalLayersImp(EnumerateLogicalLayerArgs args)
		{
			var logLayers = new List<ILogicalLayer>();
			// One new Guid per call, shared by every logical layer built in that call.
			var familyId = Guid.NewGuid();

			// A closed file yields an empty list after tracing an error, so callers get no layers
			// rather than an exception.
			if (m_shpFile.IsOpen == false)
			{
				MapProviderLogging.TraceError("Aufruf von ShpPhysicalLayer.GetLogicalLayersImp mit geschlossenem Shapefile.");
				return logLayers;
			}

			#region Unique connection-string
			string uniqueConnectionString = null;
			// Set only when Filename names an existing file; otherwise every layer gets null.
			if (Filename != null && File.Exists(Filename))
				uniqueConnectionString = LTXmlWriterHelper.GetUniqueFilename(this.Filename);
			#endregion

			var initializationData = CreateLayerInitializationData();
			var collLogicalLayers = CreateLogicalLayersCore(m_shpFile.FeatureType, initializationData).ToList();

			// Walks backwards so that RemoveAt on a rejected layer does not shift entries not yet
			// visited. The surviving layers keep their original order.
			for (int idx = collLogicalLayers.Count - 1; idx >= 0; idx--)
			{
				ShpLogicalLayer logLayer = collLogicalLayers[idx];

				// A layer that comes back without an OGR layer aborts the whole call with an
				// exception.
				if (logLayer.OgrLayer == null)
					throw new Exception("49237592 Shapefile nicht verbunden.");

				logLayer.FamilyID = familyId;
				logLayer.UniqueConnectionString = uniqueConnectionString;
				// Caption, then plural name from the caption, then singular name from the plural.
				// Each step feeds the next, so overriding one virtual getter changes every name
				// after it.
				logLayer.LayerCaption = GetInitialLayerCaption();

				var pluralName = GetInitialEntityPluralName(logLayer.LayerCaption);
				logLayer.SetEntityName(EntityNameArgs.Plural, pluralName);

				var singularName = GetInitialEntitySingularName(pluralName);
				logLayer.SetEntityName(EntityNameArgs.Singular, singularName);

				// The created-callback runs after naming and before the inclusion check, so the
				// map sees fully named layers, including ones it then rejects.
				m_physicalMap?.CallLogicalLayerCreated(logLayer);

				// Prüfen, ob Layer zum Model gehören soll.
				if (m_physicalMap != null && m_physicalMap.ShouldIncludeLayer(logLayer) == false)
				{
					// Rejected layers are removed and disposed here; only kept layers reach the
					// caller.
					collLogicalLayers.RemoveAt(idx);
					logLayer.Dispose();
				}
			}

			// With the flag set, the kept layers are wrapped in one BaseCompoundLayer named after
			// the file name without extension. Otherwise they are returned individually.
			if (m_bUseCompoundLayers)
				logLayers.Add(new BaseCompoundLayer(collLogicalLayers, Path.GetFileNameWithoutExtension(Filename)));
			else
				logLayers.AddRange(collLogicalLayers);

			return logLayers;
		}

		public virtual IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
		{
			return GetLogicalLayersImp(args);
		}
		#endregion

		#region ID
		protected virtual string InternalGetID()
		{
			// ID and Name both default to the Layer argument read from the connection string.
			return Layername;
		}

		public virtual string ID
		{
			get{ return InternalGetID(); }
		}
		#endregion

		#region Name
		protected virtual string InternalGetName()
		{
			return Layername;
		}

		public string Name
		{
			get { return InternalGetName(); }
		}
		#endregion

		#region PhysicalMap
		public IPhysicalMap PhysicalMap
		{
			get
			{
				if (m_physicalMap != null)
				{
					return m_physicalMap;
				}
				return null;
			}
		}
		#endregion

		#region GetBrowseResult
		public BrowseResult GetBrowseResult()
		{
			var format = this.PhysicalMap.GeoDataFormat;
			// Only formats with the MultipleLayer capability browse down to this layer. For
			// single-layer formats, a missing OGR layer or a missing Layer argument, the whole
			// map's result is returned instead. That result is null when the owning map is not an
			// OgrBasePhysicalMap.
			var browsable = format.GetCapabilities().HasFlag(GeoFormatCapabilities.MultipleLayer);

			var map = this.PhysicalMap as OgrBasePhysicalMap;
			if (browsable == false || m_shpFile == null || this.Layername == null)
				return map?.GetBrowseResult();

			var br = Browsing.OgrBaseBrowser.GetLayerBrowseResult(map, m_connectionString);
			// The per-layer lookup is expected to describe exactly one layer.
			TraceHelper.Assert(br.type == BrowseResultType.SingleLayer, false);

			return br;
		}
		#endregion

		#region IPhysicalKey
		string IPhysicalKey.GetPhysicalKey()
		{
			if (m_shpFile == null)
				return null;

			// XORs the hash codes of Filename and Layername and formats the result as uppercase
			// hex. With both empty the key is "0", and a result of -1 becomes "FFFFFFFF". Without
			// an OGR layer, no key is produced.
			int hashCode = 0;
			if (!string.IsNullOrEmpty(Filename))
				hashCode = Filename.GetInvariantHashCode();

			if (!string.IsNullOrEmpty(Layername))
				hashCode ^= Layername.GetInvariantHashCode();

			return hashCode.ToString("X");
		}
		#endregion
	}
	#endregion
}
