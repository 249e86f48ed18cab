/*
 * Hands out map control hosts keyed by a string, and keeps serialized layer setups per data
 * directory. MultiUserPTVControlHost adds a weakly held owner and its own lazily created shared
 * instance. PTVControlHostPool returns that shared instance for an empty key and otherwise a
 * weakly cached host per key, creating a new one once the old one has been collected. Backups
 * serialize a raster layer set to a data directory into XML, and Restore deserializes it and calls
 * UseHost.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.PTVConnector.Mapserver
{
    /// <summary>
    /// Provides a multi-user PTVControlHost based on the data directory.
    /// </summary>
    public class MultiUserPTVControlHost : PTVControlHost
    {
        /// <summary>
        /// Weak, so recording an owner does not keep it alive; CurrentOwner returns null once it
        /// has been collected.
        /// </summary>
        WeakReference m_currentOwner;

        public object CurrentOwner
        {
            get 
            {
                if (m_currentOwner == null
                    || !m_currentOwner.IsAlive)
                {
                    return null;
                }
                return m_currentOwner.Target;
            }
            set
            {
                m_currentOwner = value == null ? null : new WeakReference(value);
            }
        }
        /// <summary>
        /// A separate field from the base class's, so PTVControlHost.Instance and
        /// MultiUserPTVControlHost.Instance are different hosts.
        /// </summary>
        static MultiUserPTVControlHost s_Instance;

        public static new MultiUserPTVControlHost Instance
        {
            get
            {
                // Stays null when the map server is not installed; the installation probe result
                // is cached, so later calls return null without probing again.
                if (s_Instance == null && PTVControlHost.IsMapserverInstalled)
                {
                    s_Instance = new MultiUserPTVControlHost();
                }
                return s_Instance;
            }
        }
    }
    /// <summary>
    /// Provides different ore even same configured hosts
    /// </summary>
    public static class PTVControlHostPool
    {
        /// <summary>
        /// Entries are weak so that unused hosts can be collected; a dead entry is only replaced on
        /// the next request for its key.
        /// </summary>
        static Dictionary<string, WeakReference> m_entries = new Dictionary<string, WeakReference>();
        static Dictionary<string, PTVControlHostBackup> m_backups = new Dictionary<string, PTVControlHostBackup>();
        public static MultiUserPTVControlHost GetHost(string s)
        {
            if (!PTVControlHost.IsMapserverInstalled)
            {
                return null;
            }
            if (string.IsNullOrEmpty(s))
            {
                // empty is always the _global_ instance
                return MultiUserPTVControlHost.Instance;
            }
            WeakReference wr;
            if (m_entries.TryGetValue(s, out wr))
            {
                // Target is read once into a local, so a live host stays reachable while it is returned.
                var existing = wr.Target as MultiUserPTVControlHost;
                if (existing != null)
                {
                    return existing;
                }
            }
            // The constructor already applied the control properties; ReinitMapCtrlProperties
            // applies them once more before the new host is stored under its key.
            MultiUserPTVControlHost result = new MultiUserPTVControlHost();
            result.ReinitMapCtrlProperties();
            m_entries[s] = new WeakReference(result);
            return result;
        }

        /// <summary>
        /// Greater than zero while a backup is being built; a nested GetBackup call, for any key,
        /// then gets null.
        /// </summary>
        static int s_creatingBackup = 0;

        public static PTVControlHostBackup GetBackup(string s)
        {
            if (s_creatingBackup > 0)
            {
                // break the cycle. if not null then the backup is initializing
                return null;
            }

            PTVControlHostBackup b;
            if (m_backups.TryGetValue(s, out b))
            {
                return b;
            }
            // If CreateBackup throws, nothing is stored for the key, the finally restores the
            // counter and the exception reaches the caller.
            s_creatingBackup++;
            try
            {
                b = new PTVControlHostBackup();
                b.CreateBackup(s);
                m_backups[s] = b;
            }
            finally
            {
                s_creatingBackup--;
            }
            return b;
        }
    }

    public class PTVControlHostBackup
    {
        string m_backup;


        public PTVControlHostBackup()
        {
        }

        /// <summary>
        /// The layer is given the directory, an empty ParallelogramF location and DongleID 0,
        /// serialized to XML and then disposed; only the XML string is kept.
        /// </summary>
        public void CreateBackup(string dataDirectory)
        {
            var raster = new PTVMapserverRasterLayer();
            raster.DataDictionary = dataDirectory;
            raster.Location = new BriveVik.Drawing.Drawing2D.ParallelogramF();
            raster.DongleID = 0;
            m_backup = Common.Xml.ObjectToStringConverter.ToXmlString(raster);
            raster.Dispose();
        }

        /// <summary>
        /// Returns false when no backup was created or when deserializing or UseHost throws, in
        /// which case the error is logged.
        /// </summary>
        public bool Restore()
        {
            if (m_backup == null)
            {
                return false;
            }
            try
            {
                var raster = Common.Xml.ObjectToStringConverter.FromXmlString(m_backup) as PTVMapserverRasterLayer;
                if (raster != null)
                {
                    raster.UseHost();
                }
                raster.Dispose();
                return raster != null;
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceAndReportError(ex);
                return false;
            }
        }
    }
}
