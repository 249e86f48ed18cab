/*
 * Builds the HTML export for one page of a generated report. The constructor takes settings from a
 * template export and borrows the page from the report generator as both Root and Target. It then
 * works out a per-page output folder named from the page's title or tag. The design is cloned, so
 * changes to this export's design object do not reach the template's, and the clone is relinked to
 * this export. Dispose hands the page back to the generator and frees the rendered image.
 */
using System;
using System.IO;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Strings;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;
using BriveVik.Export.ImageFormats;


namespace BriveVik.Easymap.HTMLExport
{
    /// <summary>
    /// A specialized export class to use when the option HTMLExport<->clsReport is necessary.
    /// </summary>
    class EMReportPageHtmlExport : HTMLExport, IDisposable 
    {
        /// <summary>
        /// Generator that supplied the page, kept so Dispose can release it and path generation can
        /// look up page tags.
        /// </summary>
        private EMReportGenerator m_srg;
        private string m_pageTitle;
        /// <summary>
        /// Full path of this page's folder, returned by the OutputPath override.
        /// </summary>
        private string m_pageOutputFilename;


        public EMReportPageHtmlExport(HTMLExport vorlage, EMReportGenerator srg, OutputPageNameConventions pnv, int nPage)
            : base()
        {
            ObjectState.CopyPublicProperties(this, vorlage);

            m_srg = srg;
            // The page is borrowed from the generator and must be given back through ReleasePage
            // in Dispose.
            Root = m_srg.GetPage(nPage) as WindowlessContainer;
            Target = Root;

            // The page number is mapped to the iteration controller's output index before asking
            // for the caption.
            var cidx = m_srg.PageIndexToControllerOutputPageIndex(nPage);
            m_pageTitle = m_srg.Report.IterationController.GetPageCaption(cidx);
            // The convention and m_pageTitle must both be set before GenerateOutputPath runs,
            // because it reads them.
            this.OutputPageNameConvention = pnv;
            m_pageOutputFilename = this.GenerateOutputPath(nPage);

            QueryTables += new BriveVik.Data.Matching.PageChooseMatchingTable.QueryTablesEventHandler(this.EMReportPageHtmlExport_QueryTables);

            // OutputPath here is the page's own folder, so each page gets its own directory.
            if (!Directory.Exists(OutputPath))
                Directory.CreateDirectory(OutputPath);
           HTMLExportDesign design = SerializationBasedClone.CloneBySerialization(vorlage.Design, null);
            this.Design = design;

            // After the clone, the design points at the template's folder and this export, and is
            // titled after the page.
            this.Design.DesignPath = vorlage.Design.DesignPath;
            this.Design.HTMLExport = this;
            this.Design.Title = Root.Caption;

            // Layers are matched to the template by index, so both lists must have the same count
            // and order.
            for (int i = 0; i < this.Design.LayerDefinitions.Count; i++)
            {
                this.Design.LayerDefinitions[i].Design = this.Design;
                TraceHelper.Assert(vorlage.Design.LayerDefinitions[i].Layer != null, false);
                this.Design.LayerDefinitions[i].Layer = vorlage.Design.LayerDefinitions[i].Layer;
                this.Design.LayerDefinitions[i].ConnectedTable = vorlage.Design.LayerDefinitions[i].ConnectedTable;
            }
        }

        public override void Dispose()
        {
            QueryTables -= new BriveVik.Data.Matching.PageChooseMatchingTable.QueryTablesEventHandler(this.EMReportPageHtmlExport_QueryTables);

            // Root is null after the first call, so a second Dispose does not release the page
            // twice.
            if (Root != null)
            {
                m_srg.ReleasePage(Root);
                Root = null;
                Target = null;
            }

            if (m_CurrentExportImage != null) 
            {
                ((IDisposable)m_CurrentExportImage).Dispose();
                m_CurrentExportImage = null;
            }
        }

        private void EMReportPageHtmlExport_QueryTables(object sender, BriveVik.Data.Matching.PageChooseMatchingTable.QueryTablesEventArgs e)
        {
            this.RaiseQueryTables(this, e);
        }

        private static string MakeFilename(string baseOutputPath, string b)
        {
            // For example, "North Area" with no invalid characters becomes "North_Area" under the
            // base path.
            string ret = FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(b, "_");
            ret = ret.Replace(' ', '_');

            return Path.Combine(baseOutputPath, ret);
        }

        #region Ausgabename-Konventionen
        public OutputPageNameConventions OutputPageNameConvention { get; set; }

        private string GenerateOutputPath(int nPage)
        {
            // Any value other than PageTag falls back to the page title.
            if (OutputPageNameConvention == OutputPageNameConventions.PageTag)
                return GenerateOutputPathByPageTag(nPage);
            
            return GenerateOutputPathByPageTitle(nPage);
        }

        private string GenerateOutputPathByPageTag(int nPage)
        {
            var cidx = m_srg.PageIndexToControllerOutputPageIndex(nPage);
            var pageTag = m_srg.Report.IterationController.GetPageTag(cidx);

            // base.OutputPath (root folder plus export title) is used because this class's
            // override would return the per-page path, which is not set yet.
            string ret = MakeFilename(base.OutputPath, pageTag);

            return ret;
        }

        private string GenerateOutputPathByPageTitle(int nPage)
        {
            string ret = MakeFilename(base.OutputPath, m_pageTitle);

            return ret;           
        }

        #endregion

        #region OutputPath
        public override string OutputPath
        {
            get
            {
                // This path is computed once in the constructor, so later changes to
                // OutputPathRoot or Title do not alter it.
                return m_pageOutputFilename;
            }
        }
        #endregion

        #region Enums
        public enum OutputPageNameConventions
        {
            PageTitle,
            PageTag
        }
        #endregion
    }
}
