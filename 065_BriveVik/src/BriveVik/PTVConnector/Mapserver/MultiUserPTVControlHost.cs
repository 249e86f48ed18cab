using System;
using System.Collections.Generic;

namespace BriveVik.PTVConnector.Mapserver
{
	/// <summary>
	/// holds a control host, that does not provide compatibility to the old interface.
	/// It provides a method SwitchOwner(object) that is equivalent to the dynamic call
	/// old DataDictionary.
	/// </summary>
    public class MultiUserPTVControlHost : PTVControlHost
	{
        public MultiUserPTVControlHost()
		{
		}

        /// <summary>
        /// Held weakly, so the host never keeps its owner alive. A collected owner reads as null.
        /// </summary>
        System.WeakReference m_currentOwner;
        /// <summary>
        /// the current owner property may be null if dead, or never set.
        /// assigning null also removes the owner.
        /// the control host will make sure the associated control
        /// has the correct DataDictionary.
        /// </summary>
        public object CurrentOwner
        {
            get 
            {
                if (m_currentOwner == null || !m_currentOwner.IsAlive) return null;
                return m_currentOwner.Target;
            }
            set 
            {
                m_currentOwner = (value == null) ? null : new WeakReference(value);
            }
        }

        static MultiUserPTVControlHost s_Instance;

        /// <summary>
        /// holds a PTV controloHost. This object is slow to create, so call it only 
        /// once when possible. If the original design decicion to make it 
        /// a static object proves invalid, this property should be changed 
        /// to return a new one
        /// </summary>
        public static new MultiUserPTVControlHost Instance
        {
            get
            {
                // Returns null when the control is not installed, rather than throwing like the
                // base Instance. It uses its own static field, so it is a different object from
                // the base singleton.
                if (s_Instance == null && PTVControlHost.IsMapserverInstalled)
                {
                    s_Instance = new MultiUserPTVControlHost();
                }
                return s_Instance;
            }
        }
	}

    /// <summary>
    /// holds a lot of host (weak referenced) associated with a
    /// given data directory. The consumer of the host is responsable
    /// to check for invalid hosts, since a collected host resets this
    /// static object to point at the singleton host.
    /// </summary>
    public static class PTVControlHostPool
    {
        static System.Collections.Generic.Dictionary<string, System.WeakReference> m_entries =
            new Dictionary<string,WeakReference>();

        public static MultiUserPTVControlHost GetHost(string s)
        {
            if (!PTVControlHost.IsMapserverInstalled)
            {
                return null;
            }
            // A null or empty key shares the singleton.
            if (string.IsNullOrEmpty(s)) return MultiUserPTVControlHost.Instance;
            WeakReference hostEntry;
            MultiUserPTVControlHost existing = m_entries.TryGetValue(s, out hostEntry) ? hostEntry.Target as MultiUserPTVControlHost : null;
            if (existing != null) return existing;

            // Entries are weak, so callers must keep a strong reference. Otherwise the host may be
            // collected and a new one is built on the next request.
            MultiUserPTVControlHost host = new MultiUserPTVControlHost();
            host.ReinitMapCtrlProperties();
            m_entries[s] = new WeakReference(host);   
            return host;
        }

        static Dictionary<string, PTVControlHostBackup> m_backups = 
            new Dictionary<string, PTVControlHostBackup>();
        static int s_creatingBackup = 0;

        public static PTVControlHostBackup GetBackup(string s)
        {
            // Any request made while a backup is being created returns null, so a nested request
            // during CreateBackup does not recurse.
            if(s_creatingBackup > 0) return null;
            PTVControlHostBackup backup;
            if(m_backups.TryGetValue(s, out backup))return  backup;
            try
            {
                // The counter is decremented in finally, so a failed creation is not cached and
                // does not block later requests.
                s_creatingBackup++;
                backup = new PTVControlHostBackup();
                backup.CreateBackup(s);   
                m_backups[s] = backup;
            }
            finally
            {
                s_creatingBackup--;
            }
            return backup;
        }
    }
    public class PTVControlHostBackup
    {
        public PTVControlHostBackup()
        {
        }
        string m_backup;
        /// <summary>
        /// Serializes a fresh layer for dataDirectory with an empty Location to XML. The layer
        /// itself is disposed.
        /// </summary>
        public void CreateBackup(string dataDirectory)
        {
            PTVMapserverRasterLayer mlayer = new PTVMapserverRasterLayer();
            mlayer.DataDictionary = dataDirectory;
            mlayer.Location = BriveVik.Drawing.Drawing2D.ParallelogramF.Empty;
            m_backup = BriveVik.Common.Xml.ObjectToStringConverter.ToXmlString(mlayer, null);   
            mlayer.Dispose();
        }
        /// <summary>
        /// Returns false when no backup exists or when restoring throws; exceptions are reported.
        /// </summary>
        public bool Restore()
        {
            if(m_backup == null) return false;
            try
            {
                PTVMapserverRasterLayer mLayer = BriveVik.Common.Xml.ObjectToStringConverter.FromXmlString(m_backup, null) as PTVMapserverRasterLayer;
                if (mLayer != null)
                    mLayer.UseHost();
                mLayer.Dispose();
                return mLayer != null;
            }
            catch (System.Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
                return false;
            }
        }
    }
}
