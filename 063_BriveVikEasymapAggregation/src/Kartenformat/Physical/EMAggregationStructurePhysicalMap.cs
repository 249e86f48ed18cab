/*
 * Exposes a map document file as a physical map. Open parses the connection string and takes the
 * file path from DSN. It then either borrows a shared EMDocument from EMDocumentPool or, when
 * InfoModus is true, loads only the raw XML. With a full document, layers come from the document's
 * aggregation structure manager. Projection, bounds and the compatibility fallback come from the
 * first aggregation structure's inner physical map. In info mode, browse results are built from
 * XML attributes without creating a document, and Dispose hands any pooled document back to the
 * pool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Geometry;
using BriveVik.Common.IO;
using BriveVik.Common.Strings;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using static BriveVik.Drawing.Extensions;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Easymap.Aggregation.Kartenformat.Factory;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Exceptions;
using BriveVik.Projection;
using System.Windows.Forms;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical.PointStructures;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Physical
{
	/// <summary>
	/// Physical Map mit einer Aggregationsstrukturkomponente
	/// </summary>
	public class EMAggregationStructurePhysicalMap : IPhysicalMap, IDisposable, IHasBrowseResult
	{
		#region fields

		/// <summary>
		/// Geöffnetes Dokument
		/// </summary>
		protected EMDocument m_doc;

		/// <summary>
		/// Geöffnetes Dokument nur als XML, InfoModus
		/// </summary>
		protected XmlDocument m_xmlDoc;

		/// <summary>
		/// Parameter im Connection-String für InfoModus
		/// </summary>
		public const string InfoModusParam = "InfoModus";

		/// <summary>
		/// True when the connection string set InfoModus; then only m_xmlDoc is filled and m_doc
		/// stays null.
		/// </summary>
		private bool m_bInfoModus;

		/// <summary>
		/// Connection-String mit Dateiname ohne weitere Context
		/// </summary>
		private string m_ConnectionString;

		#endregion fields

		#region construction 

		/// <summary>
		/// Konstruiert EMAggregationStructurePhysicalMap
		/// </summary>
		public EMAggregationStructurePhysicalMap()
		{
		}

		/// <summary>
		/// Every instance returns the same shared format object.
		/// </summary>
		public IGeoDataFormat GeoDataFormat
		{
			get { return EMAggregationStructureGeoFormat.Instance; }
		}

		#endregion construction

		#region opening physical map

		/// <summary>
		/// true, wenn die Karte geöffnet wurde
		/// </summary>
		public bool IsOpen
		{
			// Only the full document counts, so a map opened in info mode reports false here.
			get { return m_doc != null; }
		}

		/// <summary>
		/// Eigenschaft ConnectionString
		/// </summary>
		public string ConnectionString
		{
			// Holds the form that Open rebuilds from the parsed arguments, not the caller's raw
			// string; it is null before Open.
			get { return m_ConnectionString; }
		}

		/// <summary>
		/// Öffnet physische Karte
		/// </summary>
		/// <param name="connection">Verbindunszeichenkette z.B. DSN</param>
		/// <param name="cancellationToken">Mechanismus um Öffnen abzubrechen</param>
		public void Open(string connection, CancellationToken cancellationToken)
		{
			if (String.IsNullOrEmpty(connection))
				throw new ArgumentException("18320703212: ungültiger Connectionstring");

			// DSN is required and gives the file path; InfoModus is optional and is read with
			// XmlConvert, so only "true", "false", "1" or "0" are accepted and other text throws a
			// FormatException.
			ArgumentDictionary dicArgs = ConnectionStringParser.Parse(connection);

			// Dateiname
			string strFilename;

			if (!dicArgs.TryGetFirstValue("DSN", out strFilename))
				throw new ArgumentException("18320703213: Keine DSN im Connection-String angegeben", "connection");

			// Must be set before LoadInfoModeXml, which reads the path back through Filename.
			m_filename = strFilename;

			// Infomodus
			m_bInfoModus = false;

			string sRead;

			if (dicArgs.TryGetFirstValue(InfoModusParam, out sRead))
				m_bInfoModus = XmlConvert.ToBoolean(sRead);

			if (m_bInfoModus)
			{
				// Attribute für Infomodus anders laden
				LoadInfoModeXml();
			}
			else
			{
				// The pool shares one reference-counted document per file name, so Dispose must
				// balance this call with CloseDoc.
				m_doc = EMDocumentPool.Instance.OpenDoc(m_filename);
			}


			// Both GetBrowseResult and the info mode layer results start from this normalised
			// string.
			m_ConnectionString = ConnectionStringParser.ToString(dicArgs);

			// Raised when neither the pooled document nor the XML was obtained, for example when
			// OpenDoc returns null.
			if (m_doc == null && m_xmlDoc == null)
				throw new GenericMapException();
		}

		/// <summary>
		/// Reads the file through EMDocumentStreamReader into an XmlDocument without creating an
		/// EMDocument. Whitespace nodes are dropped, and the null XmlResolver stops external
		/// resources from being resolved. Parse errors propagate; otherwise the result is true.
		/// </summary>
		private bool LoadInfoModeXml()
		{
			XmlDocument doc = new XmlDocument();

			// Inhalt aus Dokument öffnen, falls Stream nicht funktionieren sollte..
			using (EMDocumentStreamReader sr = EMDocumentStreamReader.CreateReader(new FileMoniker(Filename, Filename)))
			using (StreamReader reader = sr.CreateDocumentStreamReader())
			using (XmlTextReader xr = new XmlTextReader(reader))
			{
				xr.WhitespaceHandling = WhitespaceHandling.None;
				xr.XmlResolver = null;
				doc.Load(xr);
			}

			m_xmlDoc = doc;

			return m_xmlDoc != null;
		}
		#endregion opening physical map

		#region fields
		/// <summary>
		/// Id des Content
		/// </summary>
		public const uint ContentIDEMAggregationStructure = 777;

		/// <summary>
		/// Set by Open from the DSN argument.
		/// </summary>
		private string m_filename;
		/// <summary>
		/// Dateiname
		/// </summary>
		public string Filename
		{
			get { return m_filename; }
		}

		/// <summary>
		/// Bezeichner für Properties
		/// </summary>
		public uint ContentID
		{
			get { return EMAggregationStructurePhysicalMap.ContentIDEMAggregationStructure; }
		}
		#endregion fields		

		#region description/browse properties
		public string Description
		{
			get
			{
				// For a copied file, this shows the name that FileCopyManager reports as the
				// original, and falls back to the current path when that is null.
				string ret = FileCopyManager.GetOriginalFilename(Filename) ?? Filename;
				return ret;
			}
		}
		#endregion

		#region internal iteration

		/// <summary>
		/// throws exception if not already opened
		/// </summary>
		private void ThrowIfNotOpened()
		{
			// Only m_doc is checked, so every member that calls this throws in info mode.
			if (m_doc == null)
				throw new Exception(string.Format("Die Kartengrundlage {0} wurde nicht geöffnet.", Filename));
		}


		/// <summary>
		/// Iteriert alle Aggregationstrukturen einer Kartengrundlage; muss vor IDisposable geschehen!!!
		/// </summary>
		private IEnumerable<EMAggregationStructureComponent> Strukturen
		{
			get
			{
				ThrowIfNotOpened();
				// The cast is deferred, so an entry that is not an EMAggregationStructureComponent
				// throws InvalidCastException only while the caller enumerates.
				return m_doc.AggregationStructureManager.Strukturen.Cast<EMAggregationStructureComponent>();
			}
		}

		/// <summary>
		/// Iteriert alle Punktstrukturen einer Kartengrundlage, muss vor IDisposable geschehen!!!
		/// </summary>
		private IEnumerable<EMPointStructure> Punktstrukturen
		{
			get
			{
				ThrowIfNotOpened();
				// Unlike Strukturen, this filters by type first, so other kinds of item are
				// skipped instead of failing the cast.
				return m_doc.AggregationStructureManager.Items.Cast<object>().Where(cmp => cmp is EMPointStructure).Cast<EMPointStructure>();
			}
		}

		/// <summary>
		/// Iteriert alle Geometriestrukturen einer Kartengrundlage; muss vor IDisposable geschehen!!!
		/// </summary>
		private IEnumerable<ILogicalLayer> BaseLayers
		{
			get
			{
				ThrowIfNotOpened();

				// Each BaseLayerHolderComponent among the items contributes its logical layer, in
				// item order.
				return
					m_doc.AggregationStructureManager.Items.Cast<object>().Where(cmp => cmp is BaseLayerHolderComponent).Cast
						<BaseLayerHolderComponent>().Select(blh => blh.LogicalLayer);
			}
		}

		private string GetPhysicalLayerId(EMAggregationStructureComponent ast)
		{
			// Joins name, internal invariant layer id and caption with semicolons; for example,
			// name "A", id 12 and caption "Kreise" give "A;12;Kreise".
			return string.Format("{0};{1};{2}", ast.Name, ast.InternalInvariantPhysicalLayerID, ast.Caption);
		}

		private string GetPhysicalLayerId(EMPointStructure ast)
		{
			return string.Format("{0};{1};{2}", ast.Name, ast.InternalInvariantPhysicalLayerID, ast.Caption);
		}

		/// <summary>
		/// A lazy iterator that yields in three passes. It first returns the base layers' physical
		/// layers, then the point structures' layers, skipping any layer that is null or has no
		/// physical map in both passes. It then yields one wrapper for each physical layer of each
		/// aggregation structure's inner map.
		/// </summary>
		private IEnumerable<IPhysicalLayer> InternalGetPhysicalLayers()
		{
			#region geometric layers

			foreach (ILogicalLayer blh in BaseLayers)
			{
				IPhysicalLayer pl = blh.PhysicalLayer;

				if (pl != null && pl.PhysicalMap != null)
					yield return pl;
			}
			#endregion geometric layers

			#region point structures

			foreach (EMPointStructure pst in Punktstrukturen)
			{
				IPhysicalLayer pl = pst.PhysicalLayer;

				if (pl != null && pl.PhysicalMap != null)
					yield return pl;
			}

			#endregion point structures

			#region aggregation structures
			foreach (EMAggregationStructureComponent ast in Strukturen)
			{
				ast.ReadOnly = true; // ansonsten Fehler: Zugriff auf disposed object EMDocument 

				IPhysicalMap pmap = ast.PhysicalMap;

				// The foreach casts every inner layer to AggregationStructurePhysicalLayer, so any
				// other layer type throws InvalidCastException.
				foreach (AggregationStructurePhysicalLayer pl in pmap.PhysicalLayers)
				{
					// The wrapper receives this map and the id from GetPhysicalLayerId.
					yield return new EMAggregationStructurePhysicalLayer(this, pl, GetPhysicalLayerId(ast));
				}
			}
			#endregion aggregation structures
		}

		#endregion internal iteration

		#region IPhysicalMap implementation

		/// <summary>
		/// Alle enthaltenen, logischen Layer nach Menutree-Reihenfolge
		/// </summary>
		public IEnumerable<IPhysicalLayer> PhysicalLayers
		{
			get
			{
				// Copying into a list makes all three passes run now, while the document is open,
				// instead of whenever the caller enumerates.
				List<IPhysicalLayer> plls = new List<IPhysicalLayer>();

				foreach (IPhysicalLayer pl in InternalGetPhysicalLayers())
					plls.Add(pl);

				return plls;
			}
		}

		private IPhysicalMap FirstInnerPhysicalMap
		{
			get
			{
				// Only the first aggregation structure counts; with none, the properties below
				// give null, false or RectangleF.Empty.
				EMAggregationStructureComponent ast = Strukturen.FirstOrDefault();

				if (ast != null)
					return ast.PhysicalMap;

				return null;
			}
		}

		/// <summary>
		/// Proejktionseinstellungen
		/// </summary>
		public SpatialReference ProjectionSettings
		{
			get
			{
				IPhysicalMap pm = FirstInnerPhysicalMap;

				if (pm != null)
					return pm.ProjectionSettings;

				return null;
			}
		}

		/// <summary>
		/// Raumbezugsviereck vorhanden
		/// </summary>
		public bool BoundsAvailable
		{
			get
			{
				IPhysicalMap pm = FirstInnerPhysicalMap;

				return pm != null && pm.BoundsAvailable;
			}
		}

		/// <summary>
		/// Raumbezugsviereck
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				IPhysicalMap pm = FirstInnerPhysicalMap;

				if (pm != null)
					return pm.Bounds;

				return RectangleF.Empty;
			}
		}

		#endregion IPhysicalMap implementation

		#region compatibility

		private static IPhysicalMap GetRootPhysicalMap(AggregationStructure ast)
		{
			// A null at any step from the structure through its root layer to the physical layer
			// gives null.
			return ast?.RootLayer?.PhysicalLayer?.PhysicalMap;
		}

		/// <summary>
		/// Two structures match when their captions and key types agree and, if the first has a
		/// root physical map, that map is compatible with the second's root map. A null argument
		/// never matches. The hash uses only caption and key type, so any pair that is equal here
		/// also hashes alike.
		/// </summary>
		class AggregationStructureLazyEqualityComparer : IEqualityComparer<EMAggregationStructureComponent>
		{
			public bool Equals(EMAggregationStructureComponent ast0, EMAggregationStructureComponent ast1)
			{
				// nulls treated as non comparable
				if (ast0 == null || ast1 == null)
					return false;

				if (ast0.Caption != ast1.Caption)
					return false;

				if (ast0.KeyType != ast1.KeyType)
					return false;

				// muss mit physmaps beider KST geöffnet sein

				// in a lazy mode we have to ignore the content
				IPhysicalMap pm0 = GetRootPhysicalMap(ast0);

				// Without a root map on the first structure, the content is ignored and only
				// caption and key type decide, so the comparison is not symmetric.
				if (pm0 != null && !pm0.IsCompatibleTo(GetRootPhysicalMap(ast1)))
					return false;

				return true;
			}

			public int GetHashCode(EMAggregationStructureComponent obj)
			{
				if (obj == null)
					return 0;

				int hash = obj.Caption.GetHashCode() ^ obj.KeyType.GetHashCode();

				return hash;
			}
		}

		private bool InternalIsCompatibleTo(EMAggregationStructurePhysicalMap other)
		{
			// Compatibility level 1 (lazy): 
			// Compare either the caption and the keytype of anyone aggregation structure

			if (other == null)
				return false;

			// Intersect keeps the distinct structures of this map that have a matching structure
			// in the other map.
			EMAggregationStructureComponent[] common =
				Strukturen.Intersect(other.Strukturen, new AggregationStructureLazyEqualityComparer()).ToArray();

			// True when every structure here found a counterpart; for example, 3 structures with 3
			// matches give true, and extra structures in the other map do not matter. Two
			// structures here that are equal under the comparer count only once in the
			// intersection, so the lengths then differ and the result is false.
			return common.Length == Strukturen.Count();
		}

		/// <summary>
		/// whether the other physical map has a compatible internal structure
		/// </summary>
		public bool IsCompatibleTo(IPhysicalMap other)
		{
			// Structure-level matching is tried first; if it fails, or the other map is of another
			// type, the first inner map decides.
			if (other is EMAggregationStructurePhysicalMap)
			{
				if (InternalIsCompatibleTo(other as EMAggregationStructurePhysicalMap))
					return true;
			}

			IPhysicalMap pm = FirstInnerPhysicalMap;

			if (pm != null)
				return pm.IsCompatibleTo(other);

			return false;
		}
		#endregion compatibility

		#region IDisposable implementation (private)
		/// <summary>
		/// IDisposable.Dispose implementation
		/// </summary>
		public void Dispose()
		{
			// The pool closes the document only once no other map on the same file still holds it.
			if (m_doc != null)
			{
				EMDocumentPool.Instance.CloseDoc(m_doc);
				m_doc = null;
			}

			if (m_xmlDoc != null)
				m_xmlDoc = null;
		}
		#endregion

		#region InfoModus implementation

		/// <summary>
		/// Entfernt evt. vorhandene Infomodus-Flags
		/// </summary>
		private string GetOhneInfomodus(string s)
		{
			// Plain text replacement of "InfoModus=true" with "InfoModus=false", so browse results
			// built from it open the full document; any other spelling stays unchanged.
			return s.Replace(string.Format("{0}=true", InfoModusParam), string.Format("{0}=false", InfoModusParam));
		}


		/// <summary>
		/// liefert PropertyStore aus einem XmlNamvigator
		/// </summary>
		private PropertyStore GetDocumentPropertyStoreFromXml(System.Xml.XPath.XPathNavigator nav)
		{
			// Only the first DocumentProperties node under the EMDocument root is used, and null
			// is returned when there is none.
			System.Xml.XPath.XPathNodeIterator ni =
				nav.Select("/EMDocument/DocumentProperties");

			if (!ni.MoveNext())
				return null;

			string xml = ni.Current.OuterXml;

			// Vorne und hinten einen Wrap-Tag drumrum, damit er weiss was er damit soll
			xml = string.Format("<wrap>{0}</wrap>", xml);

			PropertyStore ps = new PropertyStore();

			using (StringReader sr = new StringReader(xml))
			{
				using (EvtaRix tr = new EvtaRix(sr))
				{
					tr.WhitespaceHandling = WhitespaceHandling.None;

					LTXmlReaderHelper lth = new LTXmlReaderHelper(tr);

					// The helper passes the DocumentProperties element to ps.ReadXml, which fills
					// the new store that is returned.
					lth.AddCustomHandler("DocumentProperties", ps.ReadXml);

					lth.ReadElements(null);

					// bloß hier die Cursor-Position richtig zu setze:
					IXmlSerializable wrap = lth.Read(ni.Current.Name, null);

				}
			}

			return ps;
		}

		/// <summary>
		/// liefert Document-Propertystore aus Memberbasierend XML oder geöffnetem EMDocument
		/// </summary>
		private PropertyStore DocumentPropertyStore
		{
			get
			{
				// The open document wins; in info mode, the XML is parsed again on every read of
				// this property.
				if (m_doc != null)
					return m_doc.DocumentProperties;
				else if (m_xmlDoc != null)
					return GetDocumentPropertyStoreFromXml(m_xmlDoc.CreateNavigator());
				else
					return null;
			}
		}

		public static BrowseResultImageTypes GetBrowseIcon(AggregationStructure.AggregationStructureTypes t)
		{
			// Only Sachdatenstruktur has its own icon; every other structure type gets the
			// Raumbezugsstruktur icon.
			if (t == AggregationStructure.AggregationStructureTypes.Sachdatenstruktur)
				return BrowseResultImageTypes.Sachdatenstruktur;
			else
				return BrowseResultImageTypes.Raumbezugsstruktur;
		}

		private BrowseResult GetBrowseResultForBaseLayer(System.Xml.XPath.XPathNavigator nodeNav)
		{
			// Only the first direct child named PhysicalMap_BrowseResult, with no namespace, is
			// read; without one the result is null.
			System.Xml.XPath.XPathNodeIterator ni =
				nodeNav.SelectChildren("PhysicalMap_BrowseResult", "");


			if (!ni.MoveNext())
				return null;

			string xml = ni.Current.OuterXml;


			xml = string.Format("<wrap>{0}</wrap>", xml);

			IXmlSerializable jsn = null;

			using (StringReader sr = new StringReader(xml))
			{
				using (EvtaRix tr = new EvtaRix(sr))
				{
					tr.WhitespaceHandling = WhitespaceHandling.None;

					LTXmlReaderHelper lth = new LTXmlReaderHelper(tr);

					PropertyStore ps = new PropertyStore();

					lth.ReadElements(null);

					// bloß hier die Cursor-Position richtig zu setzen:
					jsn = lth.Read("PhysicalMap_BrowseResult", null); // nur die wrap-Node behandeln
				}
			}

			// Null when the deserialised object is not a BrowseResult.
			BrowseResult res = jsn as BrowseResult;

			// Pfad zerlegen falls Datei nicht existiert
			if (res != null && !File.Exists(res.filename))
			{
				if (res.connectionString != null)
				{
					ArgumentDictionary args = ConnectionStringParser.Parse(res.connectionString);

					string fn;

					// Without a DSN argument, the connection string is only re-serialised.
					if (args.TryGetFirstValue("DSN", out fn))
					{
						// filename
						args.Set("DSN", Path.GetFileName(res.filename));
						// CheckFilename
						args.Set("CheckFilename", "true");
					}

					res.connectionString = ConnectionStringParser.ToString(args);
				}

				res.filename = Path.GetFileName(res.filename); // nur Dateiname ohne ggf. zu langen Pfad
			}

			return res;
		}

		/// <summary>
		/// Walks every item element under /EMDocument/AggregationStructureManager/Items in document
		/// order. For base layer holders it yields the stored browse result; for aggregation or
		/// point structures it yields one Layer result built from attributes. Outside info mode it
		/// yields nothing.
		/// </summary>
		internal IEnumerable<BrowseResult> EnumLayerBrowseResultsInfoModus()
		{
			if (m_xmlDoc == null)
				yield break;

			System.Xml.XPath.XPathNavigator nav = m_xmlDoc.CreateNavigator();

			System.Xml.XPath.XPathNodeIterator elements = nav.Select("/EMDocument/AggregationStructureManager/Items/*");

			// The map-level result supplies the category and stand that are copied into each layer
			// result.
			BrowseResult mapBrowseResult = GetBrowseResult();

			while (elements.MoveNext())
			{
				string type = elements.Current.GetAttribute("Type", "");
				Type t = Type.GetType(type);

				if (TypeHelpers.MatchType(t, typeof(BaseLayerHolderComponent)))
				{
					var br = GetBrowseResultForBaseLayer(elements.Current);

					if (br != null)
						yield return br;
				}

				bool bAsSachdatenStructure = TypeHelpers.MatchType(t, typeof(EMAggregationStructureComponent));
				bool bAsPointStructure = TypeHelpers.MatchType(t, typeof(EMPointStructure));

				if (bAsSachdatenStructure || bAsPointStructure)
				{
					string caption, name, count, pluralCaption;

					caption = elements.Current.GetAttribute("Caption", "");
					name = elements.Current.GetAttribute("Name", "");
					count = elements.Current.GetAttribute("CurrentEntityCount", "");
					pluralCaption = elements.Current.GetAttribute("EntityNamePlural", "");

					string s = elements.Current.GetAttribute("StructureType", "");

					// A missing StructureType attribute means Sachdatenstruktur; a name that is
					// not in the enum makes Enum.Parse throw.
					AggregationStructure.AggregationStructureTypes st =
						s == "" ? AggregationStructure.AggregationStructureTypes.Sachdatenstruktur :
						(AggregationStructure.AggregationStructureTypes)Enum.Parse(
							typeof(AggregationStructure.AggregationStructureTypes), s);

					BrowseResult result = new BrowseResult();
					result.canCreateNewMap = true;
					result.checkDuplicates = false;
					// Points the connection at one layer by setting Layer to the structure's Name,
					// with InfoModus switched off.
					result.connectionString = ConnectionStringBuilder.ReplaceSetting(GetOhneInfomodus(m_ConnectionString),
						"Layer", name);
					result.contentId = ContentIDEMAggregationStructure;
					result.contentIdDescription = mapBrowseResult.contentIdDescription;
					result.stand = mapBrowseResult.stand;
					result.description = caption;
					// For example, count "12" and plural "Kreise" give "12 Kreise"; missing
					// attributes leave only the space.
					result.descriptionExt = String.Format("{0} {1}", count, pluralCaption);
					result.image = GetBrowseIcon(st);
					result.ebene = 0;
					result.ebenenCount = 1;
					result.filename = m_filename;
					result.provider = this.GetProviderName();

					// A type matching both checks gets the aggregation factory, because that test
					// comes first.
					if (bAsSachdatenStructure)
						// Sachdatenstruktur
						result.customFactory = typeof(AggregationLayerFromPhysicalMapFactory);

					else if (bAsPointStructure)
						// Punktstruktur
						result.customFactory = typeof(PointStructureLogicalLayerFromPhysicalMapFactory);

					result.type = BrowseResultType.Layer;

					// The path and localisation are applied only after all fields are filled.
					result.pathBase = BrowseResugaltaTix.GetPath(result);

					BrowseResugaltaTix.ApplyLocalization(result);

					yield return result;
				}
			}

		}

		private BrowseResult GetBrowseResultDefault()
		{

			return null;

		}

		/// <summary>
		/// Without a store, def is returned; otherwise the property bag is asked for name with def
		/// as its default.
		/// </summary>
		private string GetEntryOrDefault(PropertyStore ps, string name, string def)
		{
			if (ps != null)
				return ps.PropertyBag[name, def];

			return def;
		}

		/// <summary>
		/// Session- oder Kennzeichung der Map
		/// </summary>
		public BrowseResult GetBrowseResult()
		{
			// Work-Around um Connect ohne Kontext zu ermöglichen / da es nun EMDocument.DocumentProperties gibt,
			// die wiederholt arbeitsspeicheraufwendig zu lesen sind, hing ich diese Naheliegende Methode hier in die Signatur BrowseResult
			PropertyStore ps = this.DocumentPropertyStore;

			BrowseResult result = new BrowseResult();
			result.canCreateNewMap = true;
			result.checkDuplicates = false;
			result.connectionString = GetOhneInfomodus(m_ConnectionString);
			result.contentId = ContentIDEMAggregationStructure;
			// Without a store, category, name and stand fall back to DefaultContentDescription,
			// DefRefx2MapCaption and null.
			result.contentIdDescription = GetEntryOrDefault(ps, "MapCategory", DefaultContentDescription);
			result.description = GetEntryOrDefault(ps, "MapName", Kartenformat_Resources.DefRefx2MapCaption);
			result.descriptionExt = this.Filename;
			result.stand = GetEntryOrDefault(ps, "MapSubCategory", null);
			result.ebene = 0;
			result.ebenenCount = 1;
			result.filename = Filename;
			result.provider = "REFX2";
			result.customFactory = typeof(AggregationLayerFromPhysicalMapFactory);
			result.type = BrowseResultType.PhysicalMap;

			result.pathBase = BrowseResugaltaTix.GetPath(result);

			BrowseResugaltaTix.ApplyLocalization(result);

			return result;
		}


		#endregion InfoModus implementation

		#region
		/// <summary>
		/// A static cache shared by all instances, mapping a missing path to the path the user
		/// picked, so the search dialog appears only once per missing path.
		/// </summary>
		private static Dictionary<string, string> s_resolvedFilenames = new Dictionary<string, string>();

		/// <summary>
		/// Sucht die Datei und gibt einen vorhandenen Pfad zurück
		/// </summary>
		public string ResolveFilename(string filename, System.Windows.Forms.IWin32Window wnd)
		{
			// An existing path is returned unchanged and never enters the cache.
			if (!FileHelper.Exists(filename))
			{
				string oldFilename = filename;

				if (s_resolvedFilenames.ContainsKey(oldFilename))
					return s_resolvedFilenames[oldFilename];

				// Cancelling the dialog throws FileNotFoundException, and nothing is cached.
				if (!ShowFileOpenDialog(wnd, ref filename))
				{
					string msg = string.Format(Kartenformat_Resources.KartengrundlageKonnteNichtGefundenWerden, Path.GetFileName(filename));
					throw new FileNotFoundException(msg, filename);
				}

				s_resolvedFilenames[oldFilename] = filename;
			}

			return filename;
		}

		/// <summary>
		/// Searches for the same file name only (SameFileOnly) with the refx2 extension; on
		/// success, filename becomes the chosen path.
		/// </summary>
		protected bool ShowFileOpenDialog(System.Windows.Forms.IWin32Window wnd, ref string filename)
		{
			FindFileInfo ffi = new FindFileInfo();

			ffi.OldFilename = filename;
			ffi.DefaultExtension = "refx2";
			ffi.FileTypeDescription = Kartenformat_Resources.Kartengrundlage;
			ffi.Filter = FileFilter;
			ffi.Owner = wnd.ToIWindow();
			ffi.Sender = wnd;
			ffi.SameFileOnly = true;

			ffi.Title = string.Format(Kartenformat_Resources.MsgSuchdialog, Path.GetFileName(filename));

			bool bOk = FileSearch.ShowFindFile(ffi);
			if (bOk)
				filename = ffi.NewFilename;

			return bOk;
		}

		/// <summary>
		/// These are static and writable, so a change applies to all later dialogs and browse
		/// results.
		/// </summary>
		public static string FileFilter = Kartenformat_Resources.Refx2Filefilter;
		public static string DefaultContentDescription = Kartenformat_Resources.DefRefx2Category;

		#endregion
		#region object-overwrite
		public override bool Equals(object obj)
		{

			if (!(obj is EMAggregationStructurePhysicalMap))
			{
				return false;
			}

			EMAggregationStructurePhysicalMap o = (EMAggregationStructurePhysicalMap)obj;


			// Two maps are equal when they share the same pooled document or the same XmlDocument
			// instance; otherwise base.Equals applies.
			if (this.m_doc != null && this.m_doc == o.m_doc)
				return true;

			if (this.m_xmlDoc != null && this.m_xmlDoc == o.m_xmlDoc)
				return true;


			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// The hash follows the same instance that Equals compares, so maps sharing a pooled
			// document hash alike.
			if (m_doc != null)
				return this.m_doc.GetHashCode() ^ 0x77777777;

			if (m_xmlDoc != null)
				return m_xmlDoc.GetHashCode() ^ 0x66666666;

			return base.GetHashCode();
		}
		#endregion
	}
}
