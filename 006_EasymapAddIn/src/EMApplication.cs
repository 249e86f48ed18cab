/*
 * Provides the add-in's entry point: a lazily created singleton that wraps the host application
 * object. Its constructor ensures a WindowsFormsSynchronizationContext and a host instance exist.
 * It then subscribes to the host's exception, document added/removed, scripting-object query and
 * static file-search events, and builds the document collection, command collection and settings.
 * Host notifications are re-raised as add-in events. Document events go through the invoker with a
 * wrapped Document as sender. Exception and file-search events copy host arguments into add-in
 * arguments and copy subscriber changes back. Remaining members pass license, version, lock and
 * icon queries straight to the host.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Easymap.AddIn.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Threading;
using BriveVik.Common.IO;
using BriveVik.Easymap.App.Autosave;
using BriveVik.Services.WinForms.UpdateClient;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Easymap;

namespace Easymap.AddIn
{
	[ComVisible(false)]
	public sealed class Application : BaseObject
	{
		CommandCollection m_Commands;
    static Application m_Current;
    /// <summary>
    /// This is kept separately from m_Current and created lazily by ApplicationEvents, so as a
    /// static field it survives replacement of the Application instance.
    /// </summary>
    static ApplicationEvents _ApplicationEvents;
    static bool m_Show;
		DocumentCollection m_Documents;
		public static Application Current
		{
			get
			{
				// First access runs the private constructor. Setting the internal setter to null
				// makes the next read build a fresh instance, which subscribes to the host events
				// again.
				if (m_Current == null)
					m_Current = new Application();
				return m_Current;
			}
			internal set
			{
				m_Current = value;
			}
		}

    internal EMApplication EMApplication
    {
      get
      {
        return EMApplication.Current;
      }
    }

    ApplicationSettings m_ApplicationSettings;

		private Application()
		{
      // Any other context, or none, is replaced by a WindowsFormsSynchronizationContext on the
      // calling thread before the host is touched.
      if (!(SynchronizationContext.Current is System.Windows.Forms.WindowsFormsSynchronizationContext))
      {
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
      }
      // An existing host instance is reused; Create runs only when none exists.
      if (EMApplication.Current == null)
      {
        EMApplication.Create();
      }

      var x = BriveVik.Easymap.App.EMApplication.Current;
			x.UnhandledException += new BriveVik.Common.Logging.UnhandledExceptionHandler(this.app_UnhandledException);
      x.Documents.Added += new EventHandler(Documents_Added);
			x.Documents.Removed += new EventHandler(Documents_Removed);

      x.QueryScriptingObject += new EventHandler<QueryScriptingObjectEventArgs>(app_QueryScriptingObject);
      FileSearch.FindFile += FileSearch_FindFile;

      m_Documents = new DocumentCollection(this);
      m_Commands = new CommandCollection();
      m_ApplicationSettings = new ApplicationSettings();

		}

    public static ApplicationEvents ApplicationEvents
    {
      get
      {
        if (_ApplicationEvents == null)
          _ApplicationEvents = new ApplicationEvents();
        return _ApplicationEvents;
      }
    }

		public bool Show
		{
			get
			{
				return m_Show;
			}
			set
			{
				m_Show = value;
				// When showing with no open documents, a default document is created and the loop
				// is skipped. Otherwise every document gets the new value, so hiding with zero
				// documents changes nothing but m_Show.
				if (value && BriveVik.Easymap.App.EMApplication.Current.Documents.Count == 0)
				{
					BriveVik.Easymap.App.EMApplication.Current.CreateDefaultDoc();
				}
				else
				{
					foreach (EMDocument d in BriveVik.Easymap.App.EMApplication.Current.Documents)
						d.Show = value;
				}
			}
		}

    public bool IsDemoVersion
    {
      get
      {
        // License info is fetched anew on every read, with a null argument.
        EMApplication.LicenseInfo lici = BriveVik.Easymap.App.EMApplication.Current.GetLicenseInfo(null);
        return lici.IsDemoVersion;
      }
    }

    public string LicenseCompanyName
    {
      get
      {
        EMApplication.LicenseInfo lici = BriveVik.Easymap.App.EMApplication.Current.GetLicenseInfo(null);
        return lici.LicenseCompany;
      }
    }


    public string VersionString
    {
      get
      {
        return EMApplication.VersionString;
      }
    }

    public System.Version Version
    {
      get
      {
        return EMApplication.AppVersion;
      }
    }

    public System.Version DocumentVersion
    {
      get
      {
        return EMDocument.EMDocumentVersion;
      }
    }
    public System.Version CompatibleDocumentVersion
    {
      get
      {
        return EMDocument.EMLastCompatibleDocumentVersion;
      }
    }

		public DocumentCollection Documents
		{
			get
			{
				return m_Documents;
			}
		}
		
		public Document CurrentDocument
		{
			get
			{
        // A null at either step, meaning no current form or a form with no document, gives null
        // rather than an exception.
        if (EMApplication.CurrentForm == null)
          return null;
        EMDocument doc = EMApplication.CurrentForm.Document;
        if (doc == null)
          return null;
				return doc.CreateWrapper<Document>(doc);
			}
		}
    public event System.EventHandler DocumentAdded;
    public event System.EventHandler DocumentRemoved;

    void Documents_Removed(object sender, EventArgs e)
    {
      // The host passes the document as sender. It is wrapped as a Document before reaching add-in
      // handlers, and the event arguments are always empty.
      Invoker.InvokeEvent(DocumentRemoved, sender.CreateWrapper<Document>(sender), EventArgs.Empty);
    }

    void Documents_Added(object sender, EventArgs e)
    {
      Invoker.InvokeEvent(DocumentAdded, sender.CreateWrapper<Document>(sender), EventArgs.Empty);
    }

		public int Lock()
		{
			// The host's value is returned unchanged; its meaning is defined by the host.
			return BriveVik.Easymap.App.EMApplication.Current.Lock();
		}

		public int UnLock()
		{
			return BriveVik.Easymap.App.EMApplication.Current.UnLock();
		}

		public CommandCollection Commands
		{
			get
			{
				return m_Commands;
			}
		}
    
    public ApplicationSettings Settings
    {
      get
      {
        return m_ApplicationSettings;
      }
    }

    #region AddLicense
    public void AddLicense(Type t, string licenseKey)
		{
      AddInLicenseProvider.AddLicense(t, licenseKey);
		}

    /// <param name="typeName">z.B. 'BriveVik.Maps.Analysis.Network.Network, BriveVik.Maps.Analysis, Version=1.1.0.5, Culture=neutral, PublicKeyToken=e07252301b030364'</param>
    public void AddLicense(string typeName, string licenseKey)
    {
      // With throwOnError true, an unresolvable name throws instead of returning null. A name
      // without assembly qualification is searched only in the calling assembly and the core
      // library.
      Type t = Type.GetType(typeName, true);
      AddLicense(t, licenseKey);
    }
    #endregion

    public event UnhandledExceptionHandler UnhandledException;

    /// <summary>
    /// Host arguments are copied in, handlers may change them, and all three values are copied
    /// back. A handler that sets Handled or replaces Exception therefore affects the host; with no
    /// subscribers the values return unchanged. The host sender is passed through unwrapped.
    /// </summary>
    void app_UnhandledException(object sender, BriveVik.Common.Logging.UnhandledExceptionArgs e)
    {
      UnhandledExceptionArgs arg = new UnhandledExceptionArgs();
      arg.Cancel = e.Cancel;
      arg.Handled = e.Handled;
      arg.Exception = e.Exception;
      if (UnhandledException != null)
        UnhandledException(sender, arg);
      e.Cancel = arg.Cancel;
      e.Handled = arg.Handled;
      e.Exception = arg.Exception;
    }

    /// <summary>
    /// Gets the icon of easymap
    /// </summary>
    public Icon Icon
    {
      get
      {
        return EMApplication.Icon;
      }
    }

    public class UnhandledExceptionArgs : System.ComponentModel.CancelEventArgs
    {
      internal UnhandledExceptionArgs()
      {
      }
      /// <summary>
      /// Handled and Exception do nothing on their own; app_UnhandledException copies them back to
      /// the host after the handlers run.
      /// </summary>
      public bool Handled { get; set; }
      public Exception Exception { get; set; }
    }

    /// <summary>
    /// Represents the method that will handle the AddIn.Application::UnhandledException event
    /// </summary>
    public delegate void UnhandledExceptionHandler(object sender, UnhandledExceptionArgs e);
    /// <summary>
    /// Represents the method that will handle the AddIn.Application::FindFile event
    /// </summary>
    public delegate void FindFileEventHandler(object sender, FindFileEventArgs e);

    public event FindFileEventHandler FindFile;

    public class FindFileEventArgs : System.ComponentModel.CancelEventArgs
    {
      /// <summary>
      /// MarshalByRefObject lets callers in another AppDomain use this object by reference. Every
      /// property reads or writes the host's info object directly, so handler changes take effect
      /// at once without any copying back.
      /// </summary>
      public class FindFileInfo : MarshalByRefObject
      {
        BriveVik.Common.IO.FindFileInfo m_Info;
        internal FindFileInfo(BriveVik.Common.IO.FindFileInfo i)
        {
          m_Info = i;
        }
        public bool AskBrowse
        {
          get
          {
            return m_Info.AskBrowse;
          }
          set
          {
            m_Info.AskBrowse = value;
          }
        }
        public string Title
        {
          get
          {
            return m_Info.Title;
          }
          set
          {
            m_Info.Title = value;
          }
        }
        public string FileTypeDescription
        {
          get
          {
            return m_Info.FileTypeDescription;
          }
          set
          {
            m_Info.FileTypeDescription = value;
          }
        }
        public string OldFilename
        {
          get
          {
            return m_Info.OldFilename;
          }
          set
          {
            m_Info.OldFilename = value;
          }
        }
        /// <summary>
        /// Zieldatei, wenn in dieser Datei gesucht werden soll.
        /// </summary>
        /// 
        public string NewFilename
        {
          get
          {
            return m_Info.NewFilename;
          }
          set
          {
            m_Info.NewFilename = value;
          }
        }
        public string LinkFilename
        {
          get
          {
            return m_Info.LinkFilename;
          }
          set
          {
            m_Info.LinkFilename = value;
          }
        }
        public string DefaultExtension
        {
          get
          {
            return m_Info.DefaultExtension;
          }
          set
          {
            m_Info.DefaultExtension = value;
          }
        }
        public string Filter
        {
          get
          {
            return m_Info.Filter;
          }
          set
          {
            m_Info.Filter = value;
          }
        }
        public bool SameFileOnly
        {
          get
          {
            return m_Info.SameFileOnly;
          }
        }
        public string InitialDirectory
        {
          get
          {
            return m_Info.InitialDirectory;
          }
          set
          {
            m_Info.InitialDirectory = value;
          }
        }
        public object Sender
        {
          get
          {
            return m_Info.Sender;
          }
        }
        public IWin32Window Owner
        {
          get
          {
            // The host's owner is converted with ToWin32 on each read.
            return System.Windows.Forms.WinFormsUI_System_Extensions.ToWin32(m_Info.Owner);
          }
        }
      }

      internal FindFileEventArgs() { }

      public FindFileInfo Info { get; internal set; }

      /// <summary>
      /// This hides the base Cancel but forwards to it, so reading through the CancelEventArgs type
      /// gives the same value.
      /// </summary>
      public new bool Cancel
      {
        get
        {
          return base.Cancel;
        }
        set
        {
          base.Cancel = value;
        }
      }
    }

    private void FileSearch_FindFile(object sender, BriveVik.Common.IO.FindFileEventArgs e)
    {
      // With no subscribers, the host arguments are left untouched.
      if (FindFile == null) return;
      FindFileEventArgs arg = new FindFileEventArgs();
      arg.Info = new FindFileEventArgs.FindFileInfo(e.FindFileInfo);
      arg.Cancel = e.Cancel;
      // A throwing handler is traced and swallowed, so the exception does not reach the host's
      // caller. Cancel is still copied back, keeping whatever the handler set before it threw.
      try
      {
        FindFile(this, arg);
      }
      catch (Exception ex)
      {
        ex.TraceError(true);
      }
      e.Cancel = arg.Cancel;
    }

    void app_QueryScriptingObject(object sender, QueryScriptingObjectEventArgs e)
    {
      // The host document is wrapped so the scripting side sees add-in objects; the raw context is
      // the default.
      Document dok = e.EMDocument.CreateWrapper<Document>(e.EMDocument);

      e.AddInDocument = dok;
      e.AddInApplication = Current;
      e.AddInContext = e.Context;

      // A context that is a named component is swapped for the object the wrapped document finds
      // under that name.
      if (e.AddInContext is BriveVik.Common.ComponentModel.ILTComponent)
      {
        e.AddInContext = dok.FindByName(((BriveVik.Common.ComponentModel.ILTComponent)e.AddInContext).Name);
      }
    }
	}
}
