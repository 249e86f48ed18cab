/*
 * Excel-based data provider that offers ready-made workbooks described by .pkg XML files in a
 * configured folder. GetInstalledPackages scans that folder, parses the DataPackage entries of
 * each file and keeps those for the current UI language or for no language. The single wizard page
 * lists them and copies the chosen package's file, table and primary key column into this
 * provider. When the base class builds a table schema, that column becomes the primary key if the
 * table has none yet, and PrimaryKeyColumn is saved and restored as an XML attribute around the
 * base class's settings.
 */
using C1.C1Excel;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.ExcelDataProvider;
using BriveVik.Data.Providers.Properties;
using BriveVik.Drawing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Data.Providers.DataPackageProvider
{
    public class DataPackageProvider : ExcelDataProvider.ExcelDataProvider
    {
        public override string Title { get { return Properties.Resources.DataPackageProviderCaption; } }

        public override string Description { get { return Properties.Resources.DataPackageProviderDescription; } }
        public override string TableTitle { get { return Properties.Resources.DataPackageProviderTableTitle; } }

        public override IImage GetIcon(IconProviderArgs args) => XamlImage.GetBitmap(Properties.Resources.Dpkg, args.Size, args.BackColor, false);

        public override bool CanUseProvider
        {
            get
            {
                try
                {
                    // The provider is usable only if at least one package matches; any error
                    // during the scan is reported and disables the provider.
                    return this.GetInstalledPackages().FirstOrDefault() != null;
                }
                catch (Exception ex)
                {
                    ex.TraceAndReportError(true, true);
                    return false;
                }
            }
        }

        public IEnumerable<DataPackage> GetInstalledPackages()
        {
            // Lazy iterator: folders and files are read only while the caller enumerates, so
            // errors such as an unreadable folder surface in the caller's loop.
            var folders = this.GetPackageFolders();
            foreach (var folder in folders)
            {
                var files = Directory.GetFiles(folder, "*.pkg");
                foreach (var file in files)
                {
                    // A package with Language "de" is listed only under a German UI, while a blank
                    // Language lists it under every culture.
                    foreach (var pkg in this.ReadPkg(file).Where(pkg => pkg.Language == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName || string.IsNullOrWhiteSpace(pkg.Language)))
                    {
                        yield return pkg;
                    }
                }
            }
        }

        /// <summary>
        /// Specifies the folder for package files.
        /// </summary>
        public string PackageFolder { get; set; }

        protected virtual IEnumerable<string> GetPackageFolders()
        {
            // An unset or missing folder yields nothing, so no packages are found instead of an
            // exception.
            if (string.IsNullOrEmpty(PackageFolder)) yield break;
            if (!Directory.Exists(PackageFolder)) yield break;
            yield return PackageFolder;
        }

        /// <summary>
        /// The serializer is built once per provider instance, on first use.
        /// </summary>
        private System.Lazy<XmlSerializer> _Serializer = new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(DataPackage)));

        private List<DataPackage> ReadPkg(string filename)
        {
            List<DataPackage> ret = new List<DataPackage>();

            try
            {

                string baseDir = Path.GetDirectoryName(filename);

                var doc = new XmlDocument();
                // External resolution is turned off, so loading does not fetch external entities
                // or DTDs.
                doc.XmlResolver = null;
                doc.Load(filename);

                var nav = doc.CreateNavigator();

                // Packages are the DataPackage children of the root document element; one file may
                // hold several.
                System.Xml.XPath.XPathNodeIterator it = nav.Select("/document/DataPackage");

                while (it.MoveNext())
                {

                    using (var rdr = it.Current.ReadSubtree())
                    {
                        // Read moves the subtree reader onto the DataPackage element itself, where
                        // Deserialize must start.
                        if (rdr.Read())
                        {
                            var current = (DataPackage)_Serializer.Value.Deserialize(rdr);

                            if (current == null) continue;

                            // Relative paths are resolved against the .pkg file's folder:
                            // data.xlsx listed in Pkg\a.pkg becomes Pkg\data.xlsx, while an
                            // absolute path stays unchanged.
                            current.Filename = Path.Combine(baseDir, current.Filename);

                            if (!string.IsNullOrWhiteSpace(current.TermsOfUse))
                            {
                                current.TermsOfUse = Path.Combine(baseDir, current.TermsOfUse);
                            }

                            ret.Add(current);

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // An error is reported and the packages parsed so far from this file are still
                // returned; other files are read independently.
                ex.TraceAndReportError(true, true);
            }

            return ret;
        }

        public string PrimaryKeyColumn { get; set; }

        protected override DataTable BuildSchema(XLCellRange range)
        {
            DataTable ret = base.BuildSchema(range);
            // Applies only when a column of that name exists and the base schema set no key of its
            // own.
            if (ret != null && !string.IsNullOrEmpty(PrimaryKeyColumn) && ret.Columns[PrimaryKeyColumn] != null)
            {
                if ((ret.PrimaryKey?.Length ?? 0) == 0)
                {
                    ret.PrimaryKey = new DataColumn[] { ret.Columns[PrimaryKeyColumn] };
                }
            }
            return ret;
        }

        public override List<WizardPage> PropertyPages
        {
            get
            {
                // Pages are created once and cached in the inherited wizardPages list.
                if (this.wizardPages == null)
                {
                    this.wizardPages = new List<WizardPage>();
                    var page1 = new DataPackageProviderPage();
                    page1.Provider = this;
                    this.wizardPages.Add(page1);
                }
                return this.wizardPages;
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            var helper = reader.LTReader();
            // PrimaryKeyColumn comes from this element's attribute, and the nested content is read
            // by the base class, mirroring WriteXml.
            this.PrimaryKeyColumn = helper.GetAttribute(nameof(PrimaryKeyColumn), this.PrimaryKeyColumn);
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var w = writer.LTWriter();
            // The attribute is written before the base content, since attributes must precede
            // child elements.
            w.WriteAttributeString(nameof(PrimaryKeyColumn), PrimaryKeyColumn);
            w.WriteBaseClass(base.WriteXml);
        }
    }
}
