/*
 * Keeps backup copies of modified open documents in an "Autosave" folder under the user's local
 * application data. Start attaches a one-minute WinForms timer whose ticks call AutosaveDue.
 * AutosaveDue does nothing while the interval setting is 0 or less, a delay set by DelayAutosave
 * is pending, or the application is saving; otherwise it saves each document whose last autosave
 * is at least one interval old. m_Copies gives each document one copy file that later autosaves
 * overwrite, and RemoveAutosaveCopy deletes that file and forgets it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Autosave
{
    /// <summary>
    /// Sichert geänderte Dokumente in regelmäßigen Abständen als Kopie im Autosave-Ordner des
    /// Anwenders. Die Kopie wird entfernt, sobald das Dokument gespeichert oder geschlossen wird.
    /// </summary>
    public sealed class AutosaveManager : IDisposable
    {
        /// <summary>
        /// Abstand der automatischen Sicherungen in Minuten (0: aus).
        /// </summary>
        public static readonly IntRegistrySwitch AutosaveIntervalSwitch =
            new IntRegistrySwitch("Settings", "AutosaveInterval", 10, Registry.Default);

        /// <summary>
        /// The tick only checks; the spacing of saves comes from the interval setting, so a
        /// document is written at the first tick after it becomes due.
        /// </summary>
        private const int TimerIntervalMs = 60 * 1000;

        private readonly EMApplication m_App;
        /// <summary>
        /// Filled on a document's first autosave and emptied only by RemoveAutosaveCopy.
        /// </summary>
        private readonly Dictionary<EMDocument, string> m_Copies = new Dictionary<EMDocument, string>();
        private Timer m_Timer;
        /// <summary>
        /// MinValue means that no delay is pending.
        /// </summary>
        private DateTime m_DelayUntil = DateTime.MinValue;

        internal AutosaveManager(EMApplication app)
        {
            m_App = app;
        }

        /// <summary>
        /// Ordner der Autosave-Kopien.
        /// </summary>
        internal static string AutosaveFolder => Path.Combine(System.Windows.Forms.Application.LocalUserAppDataPath, "Autosave");

        /// <summary>
        /// Startet den Timer (auf dem UI-Thread).
        /// </summary>
        internal void Start()
        {
            // A second call keeps the running timer, so the tick handler is never attached twice.
            if (m_Timer != null)
            {
                return;
            }
            m_Timer = new Timer { Interval = TimerIntervalMs };
            m_Timer.Tick += (s, e) => AutosaveDue();
            m_Timer.Start();
        }

        /// <summary>
        /// Verschiebt die nächste Sicherung um ein Intervall (z.B. während ein Dokument schließt).
        /// </summary>
        public void DelayAutosave()
        {
            // Math.Max gives a delay of at least one minute, even when the setting is 0 or
            // negative.
            m_DelayUntil = DateTime.Now.AddMinutes(Math.Max(1, AutosaveIntervalSwitch.Value));
        }

        /// <summary>
        /// Entfernt die Autosave-Kopie eines Dokuments.
        /// </summary>
        public void RemoveAutosaveCopy(EMDocument doc, string filename)
        {
            if (doc == null || !m_Copies.TryGetValue(doc, out string copy))
            {
                return;
            }
            // The entry is removed before the delete, so a failed delete still drops it, and the
            // next autosave uses a new file name.
            m_Copies.Remove(doc);
            try
            {
                if (File.Exists(copy))
                {
                    File.Delete(copy);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        private void AutosaveDue()
        {
            int interval = AutosaveIntervalSwitch.Value;
            if (interval <= 0 || DateTime.Now < m_DelayUntil || m_App.SaveInProgress)
            {
                return;
            }
            // ToArray takes a snapshot, so the document list may change while documents are being
            // saved.
            foreach (EMDocument doc in m_App.Documents.ToArray())
            {
                // Example: LastAutosave 10:00 with interval 10 makes the document due at every
                // tick from 10:10 on.
                if (doc.AutosaveOptions.LastAutosave.AddMinutes(interval) <= DateTime.Now)
                {
                    Autosave(doc);
                }
            }
        }

        /// <summary>
        /// Sichert alle geänderten Dokumente sofort.
        /// </summary>
        internal void AutosaveAll()
        {
            foreach (EMDocument doc in m_App.Documents.ToArray())
            {
                Autosave(doc);
            }
        }

        private void Autosave(EMDocument doc)
        {
            // AutosaveAll also passes through this filter, so only documents changed since their
            // last autosave are written.
            if (doc.IsDisposed || doc.IsClosed || !doc.Modified || !doc.AutosaveOptions.AutosaveModified)
            {
                return;
            }
            try
            {
                Directory.CreateDirectory(AutosaveFolder);
                if (!m_Copies.TryGetValue(doc, out string copy))
                {
                    // The file name is a random 32-hex-digit GUID plus the default extension and
                    // does not depend on the document.
                    copy = Path.Combine(AutosaveFolder, Guid.NewGuid().ToString("N") + Properties.Resources.DefaultExtension);
                    m_Copies[doc] = copy;
                }
                DocumentStreamWriter writer = EMDocument.CreateWriter(copy, EMDocumentFileFormat.ZipArchive);
                try
                {
                    doc.Save(writer);
                }
                finally
                {
                    writer.Close();
                }
                // These are updated only after a successful save; after an exception the document
                // stays due and is tried again on a later tick.
                doc.AutosaveOptions.LastAutosave = DateTime.Now;
                doc.AutosaveOptions.AutosaveModified = false;
                Trace.TraceInformation("Autosave: " + doc.Title + " -> " + copy);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        public void Dispose()
        {
            m_Timer?.Dispose();
            // Clearing the field lets a later Start create a new timer.
            m_Timer = null;
        }
    }
}
