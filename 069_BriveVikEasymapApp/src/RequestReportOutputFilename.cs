using System;

using BriveVik.Common.Strings;
using BriveVik.Data.Providers.Export;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.Helper;

namespace BriveVik.Easymap.App
{
   /// <summary>
   /// Filename handler of a report data export: the n-th file asked for belongs to the n-th
   /// report page and is put into the page's first subfolder; for the page's further subfolders
   /// copies are queued in FileCopyCreator once the file exists.
   /// </summary>
   public sealed class RequestReportOutputFilename
   {
      private int m_queried;
      private int m_created;

      /// <summary>The number of tables the export writes.</summary>
      public int ExportedTableCount { get; set; }

      /// <summary>The subfolders of every page, in page order.</summary>
      public PageHierarchyDescriptionCollection[] SubDirs { get; set; }

      /// <summary>The queued copies into the further subfolders; run after the export.</summary>
      public FileCopyCreator FileCopyCreator { get; private set; } = new FileCopyCreator();

      public void HandleQueryFilename(object sender, QueryFilenameEventArgs e)
      {
         PageHierarchyDescriptionCollection col = GetPage(m_queried);
         m_queried++;
         if (col == null || string.IsNullOrEmpty(e.Filename))
         {
            return;
         }

         string firstSubDir = col.FirstSubDir;
         if (!string.IsNullOrEmpty(firstSubDir))
         {
            e.Filename = FilenameHelper.InsertSubdirectoryBeforeFilename(e.Filename, firstSubDir);
            FilenameHelper.ThrowIfPathTooLong(e.Filename);
         }
      }

      public void HandleFileCreated(object sender, FileCreatedEventArgs e)
      {
         PageHierarchyDescriptionCollection col = GetPage(m_created);
         m_created++;
         if (col == null || string.IsNullOrEmpty(e.FullPath))
         {
            return;
         }

         string firstSubDir = col.FirstSubDir;
         foreach (string s in col.AdditionalSubDirs)
         {
            // The copy destination swaps the page's first subfolder for the further one.
            string destination = string.IsNullOrEmpty(firstSubDir) ? e.FullPath : e.FullPath.Replace(firstSubDir, s);
            if (!string.Equals(destination, e.FullPath, StringComparison.OrdinalIgnoreCase))
            {
               FileCopyCreator.AddFile(e.FullPath, destination);
            }
         }
      }

      /// <summary>
      /// The page of the n-th file; null when the files do not correspond to the pages one by one.
      /// </summary>
      private PageHierarchyDescriptionCollection GetPage(int n)
      {
         if (SubDirs == null || n < 0 || n >= SubDirs.Length || (ExportedTableCount > 0 && n >= ExportedTableCount))
         {
            return null;
         }
         return SubDirs[n];
      }
   }
}
