using System;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Common.Strings;
using BriveVik.Maps.Aggregation.Layer;
using System.IO;
using BriveVik.Maps.Providers;
using BriveVik.Common;

namespace BriveVik.Easymap.App.Reporting.Subdirectories
{
    /// <summary>
    /// Als Beispiel, falls die Datei schreibende Komponente keine Events schmeißt.
    /// </summary>
    public class AutoFileProductionMonitor
    {
        FileSystemWatcher m_watcher;

        EMSimpleReportGenerator m_emRepGen;

        uint m_nCurrentArea;

        public AutoFileProductionMonitor(EMSimpleReportGenerator emRepGen)
        {
            m_emRepGen = emRepGen;
        }

        public void BeginWatch(string outputPath)
        {
            // A second call while watching is ignored, so the page counter is not reset mid-run.
            if (m_watcher != null) return;

            string path = outputPath;
            // A path with an extension is taken as a file name and its directory is watched
            // instead; a path without one is watched as it stands.
            if (Path.GetFileName(outputPath) != Path.GetFileNameWithoutExtension(outputPath))
                path = Path.GetDirectoryName(path);

            m_watcher = new FileSystemWatcher(path);
            m_watcher.Created += new FileSystemEventHandler(m_watcher_Created);
            
            m_watcher.EnableRaisingEvents = true;

            m_nCurrentArea = 0;
        }

        public void EndWatch()
        {
            if (m_watcher == null) return;

            // The events come on another thread, so those of the last files written may still be
            // on their way; the watch ends only after a second without a change.
            while (!m_watcher.WaitForChanged(WatcherChangeTypes.All, 1000).TimedOut)
            {
            }

            // Unsubscribing before Dispose keeps late events from adding files after sorting has
            // started; the lock waits for an event that is being handled, and one handled later
            // finds the watcher gone.
            m_watcher.Created -= new FileSystemEventHandler(m_watcher_Created);
            m_watcher.Dispose();
            lock (this)
                m_watcher = null;

            if (m_emRepGen != null && m_emRepGen.FileProductionMonitor != null)
            {
                // Sorting runs only here, after watching ends, so that all files exist before they
                // are moved.
                m_emRepGen.FileProductionMonitor.FileProductionComplete();
            }
        }


        void m_watcher_Created(object sender, FileSystemEventArgs e)
        {
            lock (this)
            {
                if (m_watcher == null
                    || m_emRepGen == null
                    || m_emRepGen.FileProductionMonitor == null
                    || m_emRepGen.Report == null)
                    return;

                // Files are matched to areas by the order of their Created events; a created file that
                // is not a report page shifts every later area index.
                uint nArea = m_emRepGen.GetAreaIndexOfPage((int)m_nCurrentArea++);
                m_emRepGen.FileProductionMonitor.AddCreatedFile(e.FullPath, nArea);
            }
        }
    }

    public class EMAutoFileProductionMonitor : IDisposable
    {
        AutoFileProductionMonitor m_afpm;

        public EMAutoFileProductionMonitor(IMapBasedReport rep, string outputFileOrDir, EMDocument doc)
        {
            EMSimpleReport emrep = rep as EMSimpleReport;

            // Does nothing unless the report asks for hierarchical folders; Dispose then has
            // nothing to end.
            if (emrep == null || emrep.FileOutputOption != EMSimpleReport.FileOutputOptions.HierarchicalFolders) return;

            EMSimpleReportGenerator emRepGen = new EMSimpleReportGenerator();
            emRepGen.Document = doc;
            emRepGen.Report = emrep;
            emRepGen.FileProductionMonitor = new SubdirectorySorter(emrep, doc);
            m_afpm = new AutoFileProductionMonitor(emRepGen);
            m_afpm.BeginWatch(outputFileOrDir);
        }

        public void Dispose()
        {
            if (m_afpm == null) return;

            m_afpm.EndWatch();
            m_afpm = null;
        }
    }
}
