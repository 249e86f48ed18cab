/*
 * Opens district map files as physical maps on top of the shared Melrania map base. Open parses a
 * connection string holding the file name, stream name, optional key and optional base-layer
 * number, hands SafeOpenEmbeddedGeo to the base class to open a locally cached copy, and then
 * fixes the finest tier that filters the layers and feeds the browse description. The static
 * constructor runs once per process: it loads license keys, seeds the shared global search paths
 * and installs a callback that lets the user pick a base geography file in a dialog, adding that
 * file's folder to the same paths.
 */
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common;
using BriveVik.Common.IO;
using BriveVik.Common.LicenseManager;
using BriveVik.Common.Strings;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Exceptions;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
    public class DmpPhysicalMap : MelraniaBasedPhysicalMap, IPhysicalMap, IDisposable, IComparable
    {
        private static List<string> m_LicenseKeys = new List<string>();

        /// <summary>
        /// Order matters here: search paths are seeded before the dialog callback is installed, so
        /// the callback only adds folders beyond the configured ones.
        /// </summary>
        static DmpPhysicalMap()
        {
            m_LicenseKeys = Licenses.Current.GetKeys("dmp");

            InitDmpBaseGeoSearchPaths();

            MEmbeddedGeographie.AskGeoPathFunc =
                new GetGeoPathDelegate(GeoPathForDmpBaseGeoRequested);
        }

        public DmpPhysicalMap()
            : base()
        { }

        public DmpPhysicalMap(MEmbeddedGeographie geo)
            :
                base(geo)
        {
            SetGeographieCore(geo);
            // The finest tier comes from the geography's restricted finest tier, unlike Open,
            // which takes it from the connection string or the area tier count.
            m_finestTier = geo.GetFeinsteEbeneRestricted().GetEbenenID();
        }

        #region implementation of IPhysicalMap

        protected override MelraniaBasedGeoDataFormat GetGeoDataFormat()
        {
            return DmpFileFormat.Instance;
        }

        public override string GetConnectionString(string filename)
        {
            var connString = new ConnectionStringBuilder(DmpFileFormat.Instance.Name, filename);
            // The stream name is written into the connection string so that SafeOpenEmbeddedGeo
            // reads the same stream back when this string is opened.
            connString.AdditionalSettings.Set("Stream", dmpStreamName);
            return connString.GetConnectionString();
        }

        public override BrowseResult GetBrowseResult()
        {
            var result = base.GetBrowseResult();
            // Builds "<count> <plural name>" from the finest tier, with one subtracted from the
            // area count; for example, 401 areas of a tier named "Distrikte" give "400 Distrikte".
            result.description = string.Format("{0} {1}", Geographie.GetEbene(m_finestTier, true).GetAnzahlGebiete() - 1, Geographie.GetEbene(m_finestTier, true).GetPlurName());
            result.stand = LocalizedMapEntry.Instance.TranslateMapEntry(string.Format("Stand: {0}", Geographie.GetStand()), null, null);
            result.contentId = 73;
            result.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(result.contentId, null);
            result.pathBase = BrowseResugaltaTix.GetPath(result, ContentPathTransformation.Apply);
            BrowseResugaltaTix.ApplyLocalization(result);

            return result;
        }

        #region helper methods

        /// <summary>
        /// Opener delegate for InternalOpen: the stream defaults to dmpStreamName unless the
        /// connection names one, and "Key" is passed on as the password.
        /// </summary>
        private static MEmbeddedGeographie SafeOpenEmbeddedGeo(ArgumentDictionary htConn, OpenFlags of)
        {
            MEmbeddedGeographie geo = new MEmbeddedGeographie();

            // falls die Datei auf einem schlecht funktionierenden Medium liegt,
            // soll die Datei (ggf lokal) zwischengecacht werden (um ihre BLOB-Felder
            // zugreifen zu können)
            string file = htConn.GetFirstValue("DSN");
            string fileCopy = file;
            try
            {
                // Any failure while making the cached copy is rethrown with a localized message
                // that names the original file, and the cause is kept as the inner exception.
                fileCopy = FileCopyManager.GetFileCopy(file);
            }
            catch (Exception exc)
            {
                string message = string.Format(Resources.Formatstring_BeimZugriffAuf_0_IstDerFolgendeFehlerAufgetreten_1, file, exc.Message);
                throw new Exception(message, exc);
            }

            string stream = dmpStreamName;
            string sDmpStream;
            if (htConn.TryGetFirstValue("Stream", out sDmpStream))
            {
                stream = sDmpStream;
            }

            // Verzeichnis der Original-Datei für die Suche nach 
            // Verknüpfungssystemen und Emergency Tables verwenden
            geo.SpecificSearchPaths.Add(Path.GetDirectoryName(file));

            // ggf mit Kennwort öffnen
            geo.Open(fileCopy, stream, of, htConn.GetFirstValue("Key"));

            return geo;
        }

        #endregion

        public void Open(string connection, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(connection))
                throw new ArgumentException("ungültiger Connectionstring");

            ArgumentDictionary htConnInfo = ConnectionStringParser.Parse(connection);

            // Resets the tier left by an earlier open; zero later means "not given" and is
            // replaced by the area tier count.
            m_finestTier = 0;
            string tierString = null;
            if (htConnInfo.TryGetFirstValue("Base-Layer", out tierString))
                m_finestTier = XmlConvert.ToUInt16(tierString);

            // DistrictMap anlegen
            MGeographie newGeo = InternalOpen(htConnInfo, SafeOpenEmbeddedGeo);

            if (newGeo != null && m_finestTier == 0)
                m_finestTier = newGeo.GetAreaEbenenCount();

            // The string is stored before the null check, so it is kept even when opening fails
            // and GenericMapException is thrown.
            ConnectionString = connection;

            if (newGeo == null)
                throw new GenericMapException();

            SetGeographieCore(newGeo);
        } // Open;

        protected override void OpenWithCurrentConnectionString()
        {
            // Reopens with the stored connection string; the call cannot be cancelled.
            Open(ConnectionString, CancellationToken.None);
        }

        #region IPhysicalMap properties

        public IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get
            {
                // Throws before any enumeration when no geography is connected; each call builds a
                // new list.
                ThrowIfNotConnected();

                List<IPhysicalLayer> layers = new List<IPhysicalLayer>();

                MGeoEnumerator geoEnum = new MGeoEnumerator();
                MGeoEbene geoEbene = Geographie.GetFirstEbene(geoEnum, Geographie.GetStandardTemplate());
                while (geoEbene != null)
                {
                    // Keeps only tiers whose type is 1 and whose boundary type equals
                    // m_finestTier, so changing the finest tier changes which layers are returned.
                    if (geoEbene.GetEbenentyp() == 1 &&
                        geoEbene.GetGrenztyp() == m_finestTier)
                    {
                        layers.Add(new MelraniaPhysicalLayer(geoEbene, this));
                    }
                    geoEbene = Geographie.GetNextEbene(geoEnum);
                }

                return layers;
            }
        }

        #endregion

#endregion

        #region implementation of IComparable

        public int CompareTo(object obj)
        {
            return 1;
        }

        #endregion

        internal const string dmpStreamName = "Geographie (Distrikte)";

        /// <summary>
        /// Each entry of SearchPath.Current is appended only if it is missing, so calling this
        /// again adds no duplicate paths.
        /// </summary>
        public static void InitDmpBaseGeoSearchPaths()
        {
            foreach (string path in SearchPath.Current)
            {
                if (!MEmbeddedGeographie.GlobalSearchPaths.Contains(path))
                {
                    MEmbeddedGeographie.GlobalSearchPaths.Add(path);
                }
            }

            MGeographie.GeopathChanged += MGeographie_GeopathChanged;
        }

        /// <summary>
        /// Puts the current geo path at the front of the global list so it is searched first;
        /// nothing changes if the path is already listed anywhere.
        /// </summary>
        static void MGeographie_GeopathChanged()
        {
            if (!MEmbeddedGeographie.GlobalSearchPaths.Contains(MGeographie.GetGeoPath(0)))
                MEmbeddedGeographie.GlobalSearchPaths.Insert(0, MGeographie.GetGeoPath(0));
        }

        /// <summary>
        /// Asks the user, through a find-file dialog limited to the requested name, for a base
        /// geography file; returns the chosen path, or null when the dialog is declined.
        /// </summary>
        public static string GeoPathForDmpBaseGeoRequested(string sGeo)
        {
            FindFileInfo ffi = new FindFileInfo();
            ffi.OldFilename = sGeo;
            ffi.DefaultExtension = ".melrania";
            ffi.FileTypeDescription = Resources.Kartengrundlage;
            ffi.Filter = string.Format("{0}|{1}*", Resources.MelraniaFilefilter, sGeo);
            ffi.Owner = GlobalConfig.Application.MainWnd;
            ffi.Sender = GlobalConfig.Application.MainWnd;
            ffi.SameFileOnly = true;
            ffi.Title = System.IO.Path.GetFileName(sGeo);

            // Wartedialog ausschalten
            using (var pleaseWaitSuspender = new PleaseWaitSuspend())
            {
                if (FileSearch.ShowFindFile(ffi))
                {
                    string filename = ffi.NewFilename;
                    string directory = System.IO.Path.GetDirectoryName(ffi.NewFilename);

                    if (!MEmbeddedGeographie.GlobalSearchPaths.Contains(directory))
                        MEmbeddedGeographie.GlobalSearchPaths.Add(directory);

                    return filename;
                }
            }

            return null;
        }
    }                                            // class DmpPhysicalMap
}                                                // namespace
