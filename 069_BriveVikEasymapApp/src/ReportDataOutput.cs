using System;
using System.Collections.Generic;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Providers.Export;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// The data side of a report for the data export: one filtered table per report page (the
   /// report's data source restricted to the page's area), and the subfolders of each page.
   /// Begin must be called before the tables are read, End afterwards.
   /// </summary>
   public sealed class ReportDataOutput
   {
      private readonly EMDocument m_doc;
      private readonly IReport m_report;
      private EMDataReportGenerator m_gen;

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
         if (dataReport == null || dataReport.DataSource == null)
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
      }

      /// <summary>
      /// One provider per page; each creates the page's table when it is read and frees it when
      /// it is handed back.
      /// </summary>
      public IEnumerable<IDataSourceProvider> GetReportAsDataSources()
      {
         CheckBegun();
         var result = new List<IDataSourceProvider>();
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
         for (int i = 0; i < m_gen.DataSourceCount; i++)
         {
            PageHierarchyDescriptionCollection col = hierarchies == null ? null : hierarchies.GetPageHierarchies((int)m_gen.GetAreaIndexOfPage(i));
            result.Add(col ?? new PageHierarchyDescriptionCollection());
         }
         return result;
      }

      private void CheckBegun()
      {
         if (m_gen == null)
         {
            throw new InvalidOperationException("Begin wurde nicht aufgerufen.");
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
