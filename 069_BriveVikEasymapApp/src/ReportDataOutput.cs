using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// The data side of a report for the data export: one filtered table per report page (the
   /// report's data source restricted to the page's area; for a filter or column report each
   /// table the report exports, as the page shows it), and the subfolders of each page.
   /// Begin must be called before the tables are read, End afterwards.
   /// </summary>
   public sealed class ReportDataOutput
   {
      private readonly EMDocument m_doc;
      private readonly IReport m_report;
      private EMDataReportGenerator m_gen;
      private EMReportGenerator m_pageGen;
      private List<ILTComponent> m_tables;

      public ReportDataOutput(EMDocument doc, IReport report)
      {
         if (report == null)
         {
            throw new ArgumentNullException(nameof(report));
         }
         m_doc = doc;
         m_report = report;
      }

      public void Begin()
      {
         IMapBasedReportWithData dataReport = m_report as IMapBasedReportWithData;
         if (dataReport == null)
         {
            // A report whose controller filters tables (filter or column report): the tables it
            // exports, read while each page is prepared.
            IExportsTables exports = m_report.IterationController as IExportsTables;
            if (exports == null)
            {
               throw new InvalidOperationException("Der Report hat keine Datenquelle.");
            }
            m_tables = exports.GetExportedTables().Where(t => t != null && !t.IsNullOrDeleted()).ToList();
            if (m_tables.Count == 0)
            {
               throw new InvalidOperationException("Der Report hat keine Datenquelle.");
            }
            m_pageGen = new EMReportGenerator();
            m_pageGen.Document = m_doc;
            m_pageGen.Report = m_report;
            m_pageGen.Start();
            return;
         }
         if (dataReport.DataSource == null)
         {
            throw new InvalidOperationException("Der Report hat keine Datenquelle.");
         }
         m_gen = new EMDataReportGenerator();
         m_gen.Report = dataReport;
      }

      public void End()
      {
         if (m_gen != null)
         {
            m_gen.Dispose();
            m_gen = null;
         }
         if (m_pageGen != null)
         {
            m_pageGen.End();
            m_pageGen.Dispose();
            m_pageGen = null;
         }
         m_tables = null;
      }

      /// <summary>
      /// One provider per page; each creates the page's table when it is read and frees it when
      /// it is handed back.
      /// </summary>
      public IEnumerable<IDataSourceProvider> GetReportAsDataSources()
      {
         CheckBegun();
         var result = new List<IDataSourceProvider>();
         if (m_pageGen != null)
         {
            for (int i = 0; i < m_pageGen.PageCount; i++)
            {
               foreach (ILTComponent table in m_tables)
               {
                  result.Add(new ReportPageTableProvider(m_pageGen, i, table, m_tables.Count > 1));
               }
            }
            return result;
         }
         for (int i = 0; i < m_gen.DataSourceCount; i++)
         {
            result.Add(new PageDataSourceProvider(m_gen, i));
         }
         return result;
      }

      /// <summary>
      /// The number of tables the export writes (one per page).
      /// </summary>
      public int GetExportedDataSourceCount()
      {
         CheckBegun();
         if (m_pageGen != null)
         {
            return m_pageGen.PageCount * m_tables.Count;
         }
         return m_gen.DataSourceCount;
      }

      /// <summary>
      /// The subfolders of every page, in page order; controllers without page hierarchies give
      /// empty collections.
      /// </summary>
      public List<PageHierarchyDescriptionCollection> GetReportSubdirectories()
      {
         CheckBegun();
         var result = new List<PageHierarchyDescriptionCollection>();
         IHierarchicalPageOutput hierarchies = m_report.IterationController as IHierarchicalPageOutput;
         if (m_pageGen != null)
         {
            // One entry per written table, in the order of GetReportAsDataSources.
            for (int i = 0; i < m_pageGen.PageCount; i++)
            {
               PageHierarchyDescriptionCollection col = hierarchies == null ? null : hierarchies.GetPageHierarchies(m_pageGen.PageIndexToControllerOutputPageIndex(i));
               foreach (ILTComponent table in m_tables)
               {
                  result.Add(col ?? new PageHierarchyDescriptionCollection());
               }
            }
            return result;
         }
         for (int i = 0; i < m_gen.DataSourceCount; i++)
         {
            PageHierarchyDescriptionCollection col = hierarchies == null ? null : hierarchies.GetPageHierarchies((int)m_gen.GetAreaIndexOfPage(i));
            result.Add(col ?? new PageHierarchyDescriptionCollection());
         }
         return result;
      }

      private void CheckBegun()
      {
         if (m_gen == null && m_pageGen == null)
         {
            throw new InvalidOperationException("Begin wurde nicht aufgerufen.");
         }
      }

      /// <summary>
      /// A table of one page of a filter or column report: the page is prepared while the table is
      /// read (the controller filters the table in place) and restored when it is handed back.
      /// </summary>
      private sealed class ReportPageTableProvider : IDataSourceProvider
      {
         private readonly EMReportGenerator m_gen;
         private readonly int m_page;
         private readonly ILTComponent m_table;
         private readonly bool m_nameTable;
         private WindowlessComponent m_prepared;

         public ReportPageTableProvider(EMReportGenerator gen, int page, ILTComponent table, bool nameTable)
         {
            m_gen = gen;
            m_page = page;
            m_table = table;
            m_nameTable = nameTable;
         }

         public ILTComponent GetDataSource()
         {
            m_prepared = m_gen.GetPage(m_page);
            string caption = m_gen.Report.IterationController.GetPageCaption(m_gen.PageIndexToControllerOutputPageIndex(m_page));
            if (string.IsNullOrEmpty(caption))
            {
               caption = m_table.Caption;
            }
            else if (m_nameTable)
            {
               caption = m_table.Caption + " - " + caption;
            }
            return new DataSource(m_table.ToDataSource(), true) { Caption = caption };
         }

         public void ReleaseDataSource(ILTComponent c)
         {
            (c as IDisposable)?.Dispose();
            m_gen.ReleasePage(m_prepared);
            m_prepared = null;
         }
      }

      private sealed class PageDataSourceProvider : IDataSourceProvider
      {
         private readonly EMDataReportGenerator m_gen;
         private readonly int m_page;

         public PageDataSourceProvider(EMDataReportGenerator gen, int page)
         {
            m_gen = gen;
            m_page = page;
         }

         public ILTComponent GetDataSource()
         {
            return m_gen.GetDataSource(m_page) as ILTComponent;
         }

         public void ReleaseDataSource(ILTComponent c)
         {
            m_gen.ReleaseDataSource(c);
         }
      }
   }
}
