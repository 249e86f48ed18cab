/*
 * Opens Refx reference files as physical maps and describes them for browsing. Open parses the
 * connection string, takes the finest tier from "Base-Layer" or else from the geography's area
 * layer count, and opens an MSelfAggregatedGeographie through OpenRefxGeo, which gives a
 * MelraniaCreationController the XML file. GetInfo reads the same file directly into a RefxInfo.
 * GetBrowseResult and GetBrowseResultForLayer use that RefxInfo and keep "???" placeholders when
 * the license is missing or the tier has no entry. PhysicalLayers exposes only the area layers
 * whose border type equals the finest tier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Maps.Providers;
using System.Threading;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using System.Xml;
using BriveVik.Maps.Providers.MELRANIA.Physical.Refx;
using BriveVik.Common.Strings;
using BriveVik.BrinoVik;
using BriveVik.Common.Logging;
using System.IO;

using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Exceptions;

using BriveVik.Drawing;
using static BriveVik.Maps.Providers.Browsing.LocalizedMapEntry;
using static BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using BriveVik.Common.LicenseManager;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
	/// <summary>
	/// Bietet Unterstützung für die Arbeit mit zu Refx gehörenden Objekten im Rahmen des Physikalischen Providers.
	/// </summary>
	/// <seealso cref="IPhysicalMap"/>
	public class RefxPhysicalMap : MelraniaBasedPhysicalMap, IPhysicalMap, IDisposable, IComparable, IPredefinedColorsSupport
	{
		/// <summary>
		/// Filled once by the static constructor with the license keys registered for "refx", and
		/// shared by all instances.
		/// </summary>
		static List<string> m_LicenseKeys = new List<string>();
		/// <summary>
		/// Shared by all instances and exposed through CopiedFiles.
		/// </summary>
		static Dictionary<string, string> s_copiedFiles = new Dictionary<string, string>();

		/// <summary>
		/// Konstruiert eine neue Instanz von <see cref="RefxPhysicalMap"/>.
		/// </summary>
		public RefxPhysicalMap()
		{
		}

		/// <summary>
		/// Wraps an already embedded geography and takes the finest tier from the ID of its
		/// restricted finest layer.
		/// </summary>
		public RefxPhysicalMap(MEmbeddedGeographie geo)
			: base(geo)
		{
			Geographie = geo;
			m_finestTier = geo.GetFeinsteEbeneRestricted().GetEbenenID();
		}

		/// <summary>
		/// Every map of this class reports the single RefxFileFormat instance as its format.
		/// </summary>
		protected override MelraniaBasedGeoDataFormat GetGeoDataFormat()
		{
			return RefxFileFormat.Instance;
		}

		/// <summary>
		/// Runs once before the type is first used. Besides the licenses, it sets the static
		/// MEmbeddedGeographie.AskGeoPathFunc, so geo path requests from any embedded geography
		/// then go to the DMP lookup.
		/// </summary>
		static RefxPhysicalMap()
		{
			Initializer.Initialize();
			m_LicenseKeys = Licenses.Current.GetKeys("refx");

			// Statische DMP-Pfadeinstellungen etc. abbilden zur Sicherheit
			DmpPhysicalMap.InitDmpBaseGeoSearchPaths();
			MEmbeddedGeographie.AskGeoPathFunc = new GetGeoPathDelegate(DmpPhysicalMap.GeoPathForDmpBaseGeoRequested);
		}



		/// <summary>
		/// Stellt einen Connectionstring auf der Basis eines externen Dateinamen dar.
		/// </summary>
		/// <param name="filename">Bei diesem Provider ein absoluter Pfadname.</param>
		/// <returns>Der erzeugte Connectionstring.</returns>
		public override string GetConnectionString(string filename)
		{
			// The provider name and the absolute file name are the only settings; GetBrowseResult
			// adds "Base-Layer" afterwards.
			var cb = new ConnectionStringBuilder(this.GetProviderName(), filename);
			return cb.GetConnectionString();
		}

		/// <summary>
		/// Gibt die von diesem Datensatz einzunehmenden Metadaten ("Steckbrief") zurück.
		/// </summary>
		/// <returns>Die erzeugte Datenstruktur.</returns>
		public override BrowseResult GetBrowseResult()
		{
			// These defaults are what the caller gets back if reading the file's info fails for
			// lack of a license or the tier has no entry.
			var res = new BrowseResult();
			res.provider = "MELRANIA";

			// Writing the current finest tier into "Base-Layer" lets Open restore the same tier
			// from this connection string instead of recomputing it.
			res.connectionString = ConnectionStringBuilder.ReplaceSetting(this.GetConnectionString(OriginalFileName), "Base-Layer", m_finestTier.ToString());
			res.filename = OriginalFileName.ToUpperInvariant();
			res.type = BrowseResultType.Map;
			res.contentId = RefxFileFormat.GEOLEVEL_REFX;
			res.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(res.contentId, null);
			res.pathBase = BrowseResugaltaTix.GetPath(res, ContentPathTransformation.Apply);
			BrowseResugaltaTix.ApplyLocalization(res);
			res.description = "???";
			res.descriptionExt = "???";
			res.stand = "???";
			res.ebenenCount = 0;
			res.ebeneEntityCount = 0;

			RefxInfo ri;
			try
			{
				// Reads the XML again through its own controller, independent of any opened
				// geography.
				ri = GetInfo(GetInfoModeConnectionString(this.OriginalFileName));
			}
			catch (System.ComponentModel.LicenseException)
			{
				// Die Lizenz für den gewählten Provider bzw. Datenstand ist nicht vorhanden.
				return res;
			}

			// LayerInfos is built from the top level down, so index k holds level LayerCount - k.
			// Example: LayerCount 4 and finest tier 1 give idx 3, the entry for level 1; a finest
			// tier of 0 gives idx 4, which equals Count and returns the placeholders.
			var idx = (int)ri.LayerCount - m_finestTier;
			if (idx >= ri.LayerInfos.Count)
			{
				return res;
			}

			var rrld = ri.LayerInfos[idx];
			// Yields text such as "401 Kreise", the area count followed by the plural layer name.
			res.description = string.Format("{0} {1}", rrld.AreaCount, rrld.PlurName);
			res.descriptionExt = ri.Description;
			// The raw date from the file's description element is passed through the map entry
			// translation.
			res.stand = LocalizedMapEntry.Instance.TranslateMapEntry(ri.Stand, null, null);
			res.ebenenCount = ri.LayerCount;
			res.ebeneEntityCount = rrld.AreaCount;

			return res;
		}

		/// <summary>
		/// Adds the image type and the plural name of the finest tier to the base result, using the
		/// same index rule and fallbacks as GetBrowseResult.
		/// </summary>
		protected internal override BrowseResult GetBrowseResultForLayer(MelraniaPhysicalLayer lpl)
		{
			var res = base.GetBrowseResultForLayer(lpl);
			res.image = BrowseResultImageTypes.ShapeFile;
			res.description = "???";
			RefxInfo ri;
			try
			{
				ri = GetInfo(GetInfoModeConnectionString(Filename));
			}
			catch (System.ComponentModel.LicenseException)
			{
				// Die Lizenz für den gewählten Provider bzw. Datenstand ist nicht vorhanden.
				return res;
			}

			var idx = (int)ri.LayerCount - m_finestTier;
			if (idx >= ri.LayerInfos.Count)
			{
				return res;
			}

			var rrld = ri.LayerInfos[idx];
			res.description = rrld.PlurName;
			return res;
		}



		/// <summary>
		/// Gibt die Zuordnung der kopierten Dateien zurück.
		/// </summary>
		public static Dictionary<string, string> CopiedFiles => s_copiedFiles;

        /// <summary>
        /// Used as the open callback of InternalOpen. A missing "Base-Layer" setting becomes 0.
        /// Adding the file's directory to the search paths lets files it references be found next
        /// to it. Only COMException is wrapped; other exceptions from parsing or loading pass
        /// through unchanged.
        /// </summary>
        static MEmbeddedGeographie OpenRefxGeo(ArgumentDictionary htConn, OpenFlags of)
        {
            ushort ldads = 0;
            string val;
            if (htConn.TryGetFirstValue("Base-Layer", out val, false))
            {
                ldads = System.Xml.XmlConvert.ToUInt16(val);
            }

            MSelfAggregatedGeographie geo = new MSelfAggregatedGeographie();

            try
            {
                string filename = htConn.GetFirstValue("DSN", false);
                string key = htConn.GetFirstValue("Key", false);
                MelraniaCreationController cc = new MelraniaCreationController(filename, ldads);
                geo.SpecificSearchPaths.Add(Path.GetDirectoryName(filename));
                geo.Open(filename, cc.BaseMelrania, of, key, cc);
                return geo;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                throw new Exception("202410114: Allgemeiner Fehler", e);
            }
        }

        /// <summary>
        /// The controller is created with 0 as source base level because only names and counts are
        /// read. The loop runs from EbenenCount down to 1 and leaves the first entry, for the top
        /// level, empty. For example, 3 layer nodes give 4 entries, of which only the last three
        /// carry names and counts.
        /// </summary>
        internal RefxInfo GetInfo(string connection)
        {
            var parsedConnectionString = ConnectionStringParser.Parse(connection);
            var filename = parsedConnectionString.GetFirstValue("DSN", false);
            MelraniaCreationController gcc = new MelraniaCreationController(filename, 0);
            RefxInfo ri = new RefxInfo();
            ri.LayerInfos = new List<RefxLayerInfo>();
            ri.Description = gcc.MapDescription;
            ri.Stand = gcc.MapStand;
            ri.LayerCount = gcc.EbenenCount;
            ri.BaseMelrania = gcc.BaseMelrania;

            for (ushort i = gcc.EbenenCount; i > 0; i--)
            {
                RefxLayerInfo rrli = new RefxLayerInfo();
                if (i < gcc.EbenenCount)
                {
                    rrli.Name = gcc.GetSingularName(i);
                    rrli.PlurName = gcc.GetPluralName(i);
                    rrli.AreaCount = gcc.GetDistrictCount(i);
                }
                ri.LayerInfos.Add(rrli);
            }
            return ri;
        }

        /// <summary>
        /// An empty or null string throws ArgumentException. A "Base-Layer" value that is not a
        /// valid unsigned 16-bit number makes XmlConvert throw.
        /// </summary>
        public void Open(string connection, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(connection))
                throw new ArgumentException("Connectionstring ungültig!");

            var htConn = ConnectionStringParser.Parse(connection);

            // Reset so that a value from an earlier Open does not carry over when the new string
            // has no "Base-Layer" setting.
            m_finestTier = 0;
            string val;
            if (htConn.TryGetFirstValue("Base-Layer", out val, false))
            {
                m_finestTier = System.Xml.XmlConvert.ToUInt16(val);
            }


            MGeographie geo = InternalOpen(htConn, OpenRefxGeo);


            // A missing or zero "Base-Layer" falls back to the number of area layers in the opened
            // geography.
            if (geo != null && m_finestTier == 0)
            {
                m_finestTier = geo.GetAreaEbenenCount();
            }

            // The string is stored before the null check, so it is kept even when
            // GenericMapException is thrown.
            ConnectionString = connection;
            if (geo == null)
            {
                throw new GenericMapException();
            }
            SetGeographieCore(geo);
        }

        protected override void OpenWithCurrentConnectionString()
        {
            // Reopens from the stored connection string, which restores the same finest tier when
            // it contains "Base-Layer".
            Open(ConnectionString, CancellationToken.None);
        }

		/// <summary>
		/// Gibt die Ebenen zurück, die von der entsprechenden Datenquelle verfügbar sind.
		/// </summary>
		/// <returns>Jedes Ergebnis stellt eine Ebene dar.</returns>
		/// <exception cref="NotConnectedException">Es ist keine Verbindung mit der Datenquelle vorhanden.</exception>
		public IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get
            {
                // Throws NotConnectedException before any use of Geographie.
                ThrowIfNotConnected();
                List<IPhysicalLayer> lstPhys = new List<IPhysicalLayer>();

                MGeoEnumerator geo_enum = new MGeoEnumerator();
                MGeoEbene geo_layer = Geographie.GetFirstEbene(geo_enum, Geographie.GetStandardTemplate());

                while (geo_layer != null)
                {
                    // Only layers of type 1 whose border type equals the finest tier are wrapped.
                    // A new list of new wrappers is built on every read.
                    if (geo_layer.GetEbenentyp() == 1 &&
                        geo_layer.GetGrenztyp() == m_finestTier)
                    {
                        lstPhys.Add(new RefXPhysicalLayer(geo_layer, this));
                    }
                    geo_layer = Geographie.GetNextEbene(geo_enum);
                }
                return lstPhys;
            }
        }

        public int CompareTo(object obj)
        {
            return 1;
        }

        public Brush? GetPredefinedColor(ushort ebene, MAreaID key)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
