using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Common.LicenseManager;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Exceptions;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
	/// <summary>Bereitstellung von DIK-Daten als physikalische Karte</summary>
	public class DikPhysicalMap : MelraniaBasedPhysicalMap, IPhysicalMap, IComparable
	{
		/// <summary>Ebenentyp für flächige Ebenen</summary>
		private const int EBENENTYP_FLAECHE = 1;

		#region Ctor & Init

		/// <summary>Initialisiert die Klasse und erstellt die Such-Liste für DIK-Daten</summary>
		static DikPhysicalMap()
		{
			m_LicenseKeys = new List<string>();
			m_LicenseKeys = Licenses.Current.GetKeys("dik");

			// The static constructor runs once, so GeopathChanged is subscribed once here; each
			// further call to InitDikBaseGeoSearchPaths adds another subscription.
			InitDikBaseGeoSearchPaths();
		}

		/// <summary>Legt eine neue <see cref="DikPhysicalMap"/> an</summary>
		public DikPhysicalMap()
		{
		}

		/// <summary>Inkarniert eine neue <see cref="DikPhysicalMap"/> anhand von vorhandenen <paramref name="geo"/></summary>
		/// <param name="geo">Bereits vorhandene Geographie</param>
		public DikPhysicalMap(MDikBasedGeographie geo)
			: base(geo)
		{
			SetGeographieCore(geo);
			// Here the finest tier comes from the geography's restricted finest level, not from a
			// Base-Layer entry.
			this.m_finestTier = geo.GetFeinsteEbeneRestricted().GetEbenenID();
		}
		#endregion

		#region Internals

		/// <summary>Gerätetyp dieser Karte</summary>
		/// <returns>von DikFileFormat.Instance vorgesehenes GeoFormat</returns>
		protected override MelraniaBasedGeoDataFormat GetGeoDataFormat()
		{
			return DikFileFormat.Instance;
		}
		#endregion

		/// <summary>
		/// Überschrieben
		/// </summary>
		/// <param name="filename">Dateiname</param>
		/// <returns>ConnectionString für diesen Kartentyp</returns>
		public override string GetConnectionString(string filename)
		{
			var b = new ConnectionStringBuilder(DikFileFormat.Instance.Name, filename);
			return b.GetConnectionString();
		}

		#region IPhysicalMap Members

		public override BrowseResult GetBrowseResult()
		{
			ThrowIfNotConnected();

			var b = base.GetBrowseResult();

			// The Stand text is translated on its own before the general localization below.
			b.stand = LocalizedMapEntry.Instance.TranslateMapEntry(string.Format("Stand: {0}", Geographie.GetStand()), null, null);
			b.contentId = DikFileFormat.GEOLEVEL_DIK;
			b.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(b.contentId, null);
			// The path is built from the filled-in result, so contentId and its description must
			// be set first.
			b.pathBase = BrowseResugaltaTix.GetPath(b, ContentPathTransformation.Apply);

			BrowseResugaltaTix.ApplyLocalization(b);

			return b;
		}

		#endregion

		#region Öffnen

		/// <summary>Legt eine physische Ebene auf Basis von DIK-Daten an</summary>
		/// <param name="htConn">Parameter für ein DIK-Projekt</param>
		/// <param name="of">Besondere Öffnenparameter</param>
		/// <returns>Ein neues MGeographie.</returns>
		MDikBasedGeographie OpenDikBasedGeo(ArgumentDictionary htConn, OpenFlags of)
		{
			var dsn = ArgumentParser.GetFirstValue(htConn, "DSN", false);
			var path = Path.GetDirectoryName(dsn);

			// SearchPaths is static and shared, so each open replaces it with the DSN's folder
			// followed by the global search paths. This drops DikPath and any geo path added
			// earlier.
			MDikBasedGeographie.SearchPaths.Clear();
			MDikBasedGeographie.SearchPaths.Add(path);
			foreach (string searchPath in SearchPath.Current)
			{
				MDikBasedGeographie.SearchPaths.Add(searchPath);
			}
			var geo = new MDikBasedGeographie();
			// Both layer lists are set before Open is called.
			geo.FlaechigeLayerList = "0,9103,9104";
			geo.LayersWithInconsistantKeysAllowedList = "*";
			geo.Open(dsn, of, 0, null, ArgumentParser.GetFirstValue(htConn, "Key", false));

			return geo;
		}

		/// <summary>
		/// Öffnet eine Geographie auf Basis eines connection strings
		/// </summary>
		/// <param name="connection">connection string</param>
		/// <param name="cancellationToken">Abbruchflag</param>
		public void Open(string connection, System.Threading.CancellationToken cancellationToken)
		{
			// Null and empty connection strings are rejected before parsing.
			if (String.IsNullOrEmpty(connection))
			{
				throw new ArgumentException("ungültiger Connectionstring");
			}

			ArgumentDictionary htConn = ConnectionStringParser.Parse(connection);

			m_finestTier = 0;
			string bl;
			if (ArgumentParser.TryGetFirstValue(htConn, "Base-Layer", out bl, false))
			{
				// Base-Layer must be an unsigned 16-bit number: "3" gives 3, while "-1", "70000"
				// or "abc" throw.
				m_finestTier = System.Xml.XmlConvert.ToUInt16(bl);
			}

			MGeographie geo = InternalOpen(htConn, OpenDikBasedGeo);

			// Without Base-Layer, or with 0, the finest tier falls back to the area level count,
			// e.g. 4 area levels give 4.
			if ((geo != null) && m_finestTier == 0)
			{
				m_finestTier = geo.GetAreaEbenenCount();
			}

			ConnectionString = connection;

			if (null == geo)
			{
				throw new GenericMapException();
			}

			SetGeographieCore(geo);
		}

		/// <summary>implementiert das unveränderte Öffnen vom bekannten connection string</summary>
		protected override void OpenWithCurrentConnectionString()
		{
			Open(ConnectionString, System.Threading.CancellationToken.None);
		}

		#endregion

		#region IPhysicalMap Members

        /// <summary>Ermittelt alle Layer in aufsteigender Reihenfolge.</summary>
        /// <returns>Array of Layer Objekte</returns>
		public IEnumerable<IPhysicalLayer> PhysicalLayers
		{
			get
			{
				ThrowIfNotConnected();
				var f = new List<IPhysicalLayer>();
				MGeoEnumerator efe = new MGeoEnumerator();
				MGeoEbene ebene = Geographie.GetFirstEbene(efe, Geographie.GetStandardTemplate());
				while (ebene != null)
				{
					bool neuAnfuegen = true;

					// Levels with Grenztyp 0 are always left out. Area levels are kept only when
					// their Grenztyp equals the finest tier.
					neuAnfuegen &= (ebene.GetGrenztyp() != 0);
					neuAnfuegen &= (ebene.GetEbenentyp() != EBENENTYP_FLAECHE) || (ebene.GetGrenztyp() == m_finestTier);

					// Inserting at index 0 puts area layers first but in reverse enumeration
					// order; the other layers follow in their original order.
					if (neuAnfuegen && (ebene.GetEbenentyp() != EBENENTYP_FLAECHE))
					{
						f.Add(new MelraniaPhysicalLayer(ebene, this));
					}
					else if (neuAnfuegen)
					{
						// Flächen müssen vorn in die Enumeration gelegt werden
						f.Insert(0, new MelraniaPhysicalLayer(ebene, this));
					}
					ebene = Geographie.GetNextEbene(efe);
				}
				return f;
			}
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// sortiert diese Karte immer als die größere ein
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			// This returns 1 for any argument, including null and this same instance.
			return 1;			// DIK sind immer Basis(daten)
		}

		#endregion

		#region Such-Liste

		/// <summary>
		/// Initialisiert die Such-Liste für die DIK-Daten.
		/// Enthält Inhalt aus der SearchPath und den Eintrag in der Registry wo DIK-Daten gefunden werden können. 
		/// </summary>
		public static void InitDikBaseGeoSearchPaths()
		{
			// Entries already listed are skipped, and DikPath is appended after the global search
			// paths.
			foreach (string element in SearchPath.Current)
			{
				if (!MDikBasedGeographie.SearchPaths.Contains(element))
				{
					MDikBasedGeographie.SearchPaths.Add(element);
				}
			}
			if (!MDikBasedGeographie.SearchPaths.Contains(MDikBasedGeographie.DikPath))
			{
				MDikBasedGeographie.SearchPaths.Add(MDikBasedGeographie.DikPath);
			}

			MGeographie.GeopathChanged += new MGeographie.__Delegate_GeopathChanged(MGeographie_GeopathChanged);
		}

		/// <summary>
		/// sorgt dafür, dass MAP-Daten immer in die SearchPath für DIK-Daten
		/// gelegt werden
		/// </summary>
		private static void MGeographie_GeopathChanged()
		{
			// The first geo path goes to the front only when it is missing; if it is already
			// listed further back, it stays where it is.
			if (!MDikBasedGeographie.SearchPaths.Contains(MGeographie.GetGeoPath(0)))
			{
				MDikBasedGeographie.SearchPaths.Insert(0, MGeographie.GetGeoPath(0));
			}
		}
		#endregion

		#region Lizenz

		private static List<string> m_LicenseKeys;
		#endregion
	}
}
