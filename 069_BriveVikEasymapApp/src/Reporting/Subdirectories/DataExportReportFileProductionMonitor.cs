/*
 * Routes the files that a data export provider reports through its FileCreated event to a file
 * production monitor, so they can be sorted once the export ends. The wrapper class builds a
 * report generator with a SubdirectorySorter and starts the watch when it is constructed, and
 * Dispose ends it. Between BeginWatch and EndWatch each event records the file with the area index
 * of the page its arrival order gives. EndWatch then calls FileProductionComplete.
 */
using System;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Providers.Export;

namespace BriveVik.Easymap.App.Reporting.Subdirectories
{
    /// <summary>
    /// Monitors the files created by a data export provider.
    /// </summary>
    public class DataExportReportFileProductionMonitor
    {

        EMSimpleReportGenerator m_emRepGen;

        IDataExportProvider m_dataExportProvider;

        /// <summary>
        /// Counts the files received since BeginWatch and serves as the page number, so the n-th
        /// file created is taken to belong to page n-1.
        /// </summary>
        uint m_nCurrentArea;

        public DataExportReportFileProductionMonitor(EMSimpleReportGenerator emRepGen)
        {
            m_emRepGen = emRepGen;
        }

        public void BeginWatch(IDataExportProvider dataExportProvider)
        {
            dataExportProvider.FileCreated += new EventHandler<FileCreatedEventArgs>(dataExportProvider_FileCreated);
            m_dataExportProvider = dataExportProvider;

            m_nCurrentArea = 0;
        }

        public void EndWatch()
        {
            if (m_dataExportProvider == null) return;

            // Unsubscribing before completion means files reported after this point are no longer
            // recorded for sorting.
            m_dataExportProvider.FileCreated -= new EventHandler<FileCreatedEventArgs>(dataExportProvider_FileCreated);

            if (m_emRepGen != null && m_emRepGen.FileProductionMonitor != null)
            {
                m_emRepGen.FileProductionMonitor.FileProductionComplete();
            }

            m_dataExportProvider = null;
        }

        void dataExportProvider_FileCreated(object sender, FileCreatedEventArgs e)
        {
            if (m_emRepGen == null
                || m_emRepGen.FileProductionMonitor == null
                || m_emRepGen.Report == null)
                return;

            // The post-increment makes the first file ask for page 0 and the second for page 1;
            // the generator turns that page into the area index the sorter works with.
            uint nArea = m_emRepGen.GetAreaIndexOfPage((int)m_nCurrentArea++);
            m_emRepGen.FileProductionMonitor.AddCreatedFile(e.FullPath, nArea);
        }
    }

    public class EMDataExportReportFileProductionMonitor : IDisposable
    {
        DataExportReportFileProductionMonitor m_afpm;

        public EMDataExportReportFileProductionMonitor(IMapBasedReport rep, IDataExportProvider dataExportProvider, EMDocument doc)
        {
            EMSimpleReport emrep = rep as EMSimpleReport;

            if (emrep == null || emrep.FileOutputOption != EMSimpleReport.FileOutputOptions.HierarchicalFolders) return;

            // With the Default filename type nothing is watched, and Dispose does nothing.
            if (dataExportProvider.FilenameType == DataExportProviderFilenameType.Default)
                return;

            EMSimpleReportGenerator emRepGen = new EMSimpleReportGenerator();
            emRepGen.Document = doc;
            emRepGen.Report = emrep;
            emRepGen.FileProductionMonitor = new SubdirectorySorter(emrep, doc);
            m_afpm = new DataExportReportFileProductionMonitor(emRepGen);
            m_afpm.BeginWatch(dataExportProvider);
        }

        public void Dispose()
        {
            if (m_afpm == null) return;

            m_afpm.EndWatch();
            m_afpm = null;
        }
    }
}
