using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM100;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM102;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM103;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM104;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM105;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM110;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM111;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM112;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM120;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM123;

using Props = BriveVik.Easymap.App.Properties;
using FixItems = BriveVik.Easymap.App.UpgradeWizard.UpgradeFixItems;

namespace BriveVik.Easymap.App.UpgradeWizard
{
    /// <summary>
    /// Aktualisiert Kartenmappen älterer Versionen in zwei Schritten:
    /// Run ändert vor dem Laden das XML der Datei (XmlDocUpgradeItem, in Versionsreihenfolge,
    /// jeder Schritt hebt die Version auf DocVersionMaxUpgraded) und legt das Ergebnis als
    /// temporäre Kopie ab, aus der das Dokument dann gelesen wird;
    /// RunUpgradeFixes korrigiert nach dem Lesen die Objekte (UpgradeFixItem) nach der Version,
    /// mit der die Datei gespeichert wurde.
    /// </summary>
    public static class UpgradeWizard
    {
        /// <summary>
        /// The object fixes run after reading a document; plug-ins add their own.
        /// </summary>
        public static List<UpgradeFixItem> UpgradeFixItems { get; } = CreateUpgradeFixItems();

        /// <summary>
        /// XML-Schritte, nach der höchsten bearbeiteten Version geordnet.
        /// </summary>
        private static List<XmlDocUpgradeItem> CreateUpgradeItems()
        {
            List<XmlDocUpgradeItem> items = new List<XmlDocUpgradeItem>
            {
                new Upgrade92_nach_100(),
                new Upgrade6_10_0_3_nach_10_0_4(),
                new Upgrade7_101_nach_102(),
                new Upgrade8_KorrekturVonUpdate7(),
                new Upgrade9_102_nach_103(),
                new UpgradeA_10_3_6_nach_10_3_7(),
                new UpgradeB_10_3_7_nach_10_3_8(),
                new UpgradeB_103_nach_104(),
                new UpgradeC_10_4_1_nach_10_4_2(),
                new UpgradeD_10_4_2_nach_10_4_3(),
                new UpgradeE_104_nach_105(),
                new UpgradeF_10_5_1_nach_10_5_2(),
                new UpgradeG_105_nach_11_0_1(),
                new UpgradeH_110_nach_111(),
                new UpgradeI_11_1_2_nach_11_1_3(),
                new UpgradeK_112_1_nach_112_2(),
                new UpgradeM_120_0_nach_120_1(),
                new Upgrade_122_nach_123(),
                new Upgrade_123_0_dev()
            };
            // Stable order: equal maxima keep the order of the list above.
            return items.Select((item, index) => new { item, index })
                .OrderBy(x => x.item.DocVersionMax).ThenBy(x => x.index)
                .Select(x => x.item).ToList();
        }

        /// <summary>
        /// Objekt-Korrekturen nach dem Lesen, nach Version geordnet.
        /// </summary>
        private static List<UpgradeFixItem> CreateUpgradeFixItems()
        {
            return new List<UpgradeFixItem>
            {
                new FixItems.EM90.UpgradeFix1(),
                new FixItems.EM90.UpgradeFix2(),
                new FixItems.EM93.UpgradeFix3(),
                new FixItems.EM100.UpgradeFix4(),
                new FixItems.EM100.UpgradeFix5(),
                new FixItems.EM100.UpgradeFix6(),
                new FixItems.EM101.UpgradeFix7(),
                new FixItems.EM102.UpgradeFix8(),
                new FixItems.EM102.UpgradeFix9(),
                new FixItems.EM102.UpgradeFix10(),
                new FixItems.EM104.UpgradeFix12(),
                new FixItems.EM104.UpgradeFix13(),
                new FixItems.EM105.UpgradeFix14(),
                new FixItems.EM105.UpgradeFix15(),
                new FixItems.EM105.UpgradeFix16(),
                new FixItems.EM120.UpgradeFix18(),
                new FixItems.EM120.UpgradeFix19(),
                new FixItems.EM121.InitialUpgradeFixItem(),
                new FixItems.EM123.UpgradeFixStyling()
            };
        }

        /// <summary>
        /// Prüft die Version der Datei des Monikers und führt die zutreffenden XML-Schritte aus.
        /// Hat ein Schritt das XML geändert, zeigt der Moniker danach auf eine temporäre Kopie
        /// (mit dem Dokument gelöscht); Name und damit der Dateiname des Dokuments bleiben.
        /// Meldungen der Schritte gehen an den IXmlStatusLogger des serviceProvider.
        /// </summary>
        /// <exception cref="DocumentNotValidException">Datei einer neueren, nicht kompatiblen Version.</exception>
        public static UpgradeResult Run(IWin32Window wnd, IServiceProvider serviceProvider, CreateEMDocumentArgs args)
        {
            if (args == null || args.FileMoniker == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            Version docVersion;
            Version lastCompatibleVersion;
            bool isArchive;
            XmlDocument xmlDoc = null;
            List<XmlDocUpgradeItem> items;
            using (EMDocumentStreamReader rdr = args.CreateDocumentStreamReader())
            {
                isArchive = rdr.IsArchive;
                ReadDocVersion(rdr, out docVersion, out lastCompatibleVersion);

                // A file of a newer version that does not declare this version compatible can not
                // be read; a compatible one is opened read-only by EMDocument.
                if (!EMDocument.DisableEMDocumentVersionCheck && docVersion > EMDocument.EMDocumentVersion && lastCompatibleVersion > EMDocument.EMDocumentVersion)
                {
                    throw new DocumentNotValidException(string.Format(Props.Resources.ErrDocVersionNotCompatible, docVersion));
                }

                items = CreateUpgradeItems();
                if (!items.Any(item => item.CheckUpgrade(docVersion)))
                {
                    return UpgradeResult.OK;
                }

                xmlDoc = new XmlDocument();
                xmlDoc.PreserveWhitespace = true;
                using (StreamReader sr = rdr.CreateDocumentStreamReader())
                {
                    xmlDoc.Load(sr);
                }
            }
            args.FileMoniker.ReleaseResources();

            bool changed = false;
            XmlNodeChangedEventHandler onChange = delegate
            {
                changed = true;
            };
            xmlDoc.NodeChanged += onChange;
            xmlDoc.NodeInserted += onChange;
            xmlDoc.NodeRemoved += onChange;

            IXmlStatusLogger logger = serviceProvider?.GetService(typeof(IXmlStatusLogger)) as IXmlStatusLogger;
            UpgradeResult result = UpgradeResult.OK;
            Version version = docVersion;
            foreach (XmlDocUpgradeItem item in items)
            {
                if (!item.CheckUpgrade(version))
                {
                    continue;
                }
                UpgradeResult itemResult = item.RunUpgrade(wnd, xmlDoc);
                if (logger != null)
                {
                    foreach (XmlStatusInfo info in item.StatusInfos)
                    {
                        logger.Log(new XmlStatusLoggerArgs(info));
                    }
                }
                if (itemResult == UpgradeResult.Cancel)
                {
                    return UpgradeResult.Cancel;
                }
                if (itemResult == UpgradeResult.UpgradeOK)
                {
                    result = UpgradeResult.UpgradeOK;
                }
                version = item.DocVersionMaxUpgraded;
            }

            if (changed)
            {
                WriteUpgradedDocument(args, xmlDoc, isArchive);
            }
            return result;
        }

        /// <summary>
        /// Reads DocVersion and LastCompatibleDocVersion of the root element, with the defaults
        /// EMDocument uses (9.0.0, and the document version).
        /// </summary>
        private static void ReadDocVersion(EMDocumentStreamReader rdr, out Version docVersion, out Version lastCompatibleVersion)
        {
            using (StreamReader sr = rdr.CreateDocumentStreamReader())
            {
                using (XmlReader xr = XmlReader.Create(sr, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Ignore }))
                {
                    if (xr.MoveToContent() != XmlNodeType.Element)
                    {
                        throw new DocumentNotValidException(string.Format(Props.Resources.ErrOpenProject, rdr.Name));
                    }
                    string attr = xr.GetAttribute("DocVersion");
                    docVersion = new Version(string.IsNullOrEmpty(attr) ? "9.0.0" : attr);
                    attr = xr.GetAttribute("LastCompatibleDocVersion");
                    lastCompatibleVersion = string.IsNullOrEmpty(attr) ? docVersion : new Version(attr);
                }
            }
        }

        /// <summary>
        /// Writes the upgraded XML next to the original: a plain XML file for XML and GZip
        /// documents, for packages a copy of the package with document.xml replaced (its
        /// relationships to the embedded files stay). The moniker then reads the copy.
        /// </summary>
        private static void WriteUpgradedDocument(CreateEMDocumentArgs args, XmlDocument xmlDoc, bool isArchive)
        {
            string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + (isArchive ? ".empx" : ".xml"));
            args.CleanupTempFiles.Add(tempFile);
            if (isArchive)
            {
                File.Copy(args.FileMoniker.Filename, tempFile);
                File.SetAttributes(tempFile, FileAttributes.Normal);
                using (Package package = Package.Open(tempFile, FileMode.Open, FileAccess.ReadWrite))
                {
                    Uri uri = PackUriHelper.CreatePartUri(new Uri(ZipArchiveDocumentStreamWriter.GetInternalFilenameRaw("document.xml", FolderType.Unknown()), UriKind.Relative));
                    PackagePart part = package.GetPart(uri);
                    using (Stream st = part.GetStream(FileMode.Create, FileAccess.Write))
                    {
                        SaveXml(xmlDoc, st);
                    }
                }
            }
            else
            {
                using (FileStream st = new FileStream(tempFile, FileMode.CreateNew, FileAccess.Write))
                {
                    SaveXml(xmlDoc, st);
                }
            }
            args.FileMoniker.Filename = tempFile;
        }

        private static void SaveXml(XmlDocument xmlDoc, Stream st)
        {
            using (XmlWriter xw = XmlWriter.Create(st, new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false }))
            {
                xmlDoc.Save(xw);
            }
        }

        /// <summary>
        /// Runs the object fixes that apply to the version the file was saved with
        /// (EMDocument.DocVersion), after the document has been read.
        /// </summary>
        public static void RunUpgradeFixes(IWin32Window wnd, EMDocument doc, XmlReader reader)
        {
            Version docVersion = doc.DocVersion;
            foreach (UpgradeFixItem fix in UpgradeFixItems)
            {
                if (fix.CheckUpgrade(docVersion))
                {
                    fix.RunUpgradeFix(wnd, doc, reader);
                }
            }
        }
    }
}
