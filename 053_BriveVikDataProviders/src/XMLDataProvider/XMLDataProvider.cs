/*
 * Provider that exposes one table of an XML file loaded with DataSet.ReadXml. CurrentDataSet reads
 * the whole file on first access and caches it; Refresh, a new Filename and ReadXml drop the
 * cache. Schema, Preview, Table and both readers go through CurrentTable, which picks TableName or
 * else the first table. A missing file is offered once to an IFileRedirection service, which may
 * change m_Filename; m_InError tracks that offer until Refresh or a new file. CultureInfo sets the
 * data set's locale, and the settings persist as the Filename, TableName and Culture attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.IO;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.Common;
using BriveVik.Drawing;

namespace BriveVik.Data.Providers.XMLDataProvider
{
	/// <summary>
	/// Reads the tables of an XML data set file (DataSet.ReadXml format). The file is read once and
	/// kept until Refresh or a change of the file; TableName chooses the table.
	/// </summary>
	public class XMLDataProvider : LTComponent, IDataProviderUI, IFileBasedDataProvider, IServiceProviderSite
	{
		/// <summary>
		/// Cap on preview rows: a 200-row table previews 60 rows, a 10-row table previews all 10.
		/// </summary>
		public const int MaxPreviewRows = 60;

		protected string m_Filename;
		protected string m_TableName;
		protected DataSet m_CurrentDataSet;
		protected List<WizardPage> m_PropertyPages;
		/// <summary>
		/// Set after the first failed open so redirection is offered only once, until Filename
		/// changes or Refresh runs.
		/// </summary>
		protected bool m_InError;
		/// <summary>
		/// Null-object default, replaced by the service from ServiceProvider the first time a file
		/// is missing.
		/// </summary>
		protected IFileRedirection _fileRedirection = new NullFileRedirection();
		private CultureInfo m_CultureInfo = CultureInfo.CurrentCulture;

		public XMLDataProvider()
		{
			Caption = Resources.XMLDataProviderCaption;
		}

		#region IDataProvider
		public virtual string Title
		{
			get { return Resources.XMLDataProviderCaption; }
		}

		public virtual string TableTitle
		{
			get { return Resources.XMLDataProviderTableTitle; }
		}

		public virtual string Description
		{
			get { return Resources.XMLDataProviderDescription; }
		}

		public virtual IImage GetIcon(IconProviderArgs args)
		{
			return new IconSupport(null).GetIcon(args);
		}

		public virtual bool CanUseProvider
		{
			get { return true; }
		}

		public virtual bool CanSerialize
		{
			get { return true; }
		}

		public CultureInfo CultureInfo
		{
			get { return m_CultureInfo; }
			set
			{
				if (Equals(m_CultureInfo, value))
					return;
				m_CultureInfo = value;
				// Also updates the cached data set, so a culture change needs no re-read.
				if (m_CurrentDataSet != null)
					m_CurrentDataSet.Locale = value ?? CultureInfo.CurrentCulture;
				RaiseSettingsChanged();
			}
		}

		/// <summary>
		/// A new file drops the data read so far and the chosen table.
		/// </summary>
		public virtual string Filename
		{
			get { return m_Filename; }
			set
			{
				if (m_Filename == value)
					return;
				m_Filename = value;
				// Clearing the cache makes the next access read the new file; clearing m_InError
				// lets redirection be offered again.
				m_CurrentDataSet = null;
				m_TableName = null;
				m_InError = false;
				RaiseSettingsChanged();
			}
		}

		public string TableName
		{
			get { return m_TableName; }
			set
			{
				if (m_TableName == value)
					return;
				m_TableName = value;
				// The cache stays, because every table of the file is already loaded.
				RaiseSettingsChanged();
			}
		}

		/// <summary>
		/// The names of the tables in the file.
		/// </summary>
		public string[] TableNames
		{
			get
			{
				var ds = CurrentDataSet;
				// An empty array only when no data set was read; a missing file throws from
				// OpenStream instead.
				if (ds == null)
					return new string[0];
				var result = new string[ds.Tables.Count];
				for (int i = 0; i < result.Length; i++)
					result[i] = ds.Tables[i].TableName;
				return result;
			}
		}

		protected DataSet CurrentDataSet
		{
			get
			{
				// A failed read leaves the field null, so the next access tries again.
				if (m_CurrentDataSet == null)
					m_CurrentDataSet = ReadDataSet();
				return m_CurrentDataSet;
			}
		}

		public virtual void TryRetrieveData()
		{
			// Reading the table throws when the file or the table cannot be read.
			CurrentTable();
		}

		public bool CanRetrieveData
		{
			get
			{
				try
				{
					// Any exception means false; since nothing is cached on failure, each call
					// retries the read.
					TryRetrieveData();
					return true;
				}
				catch
				{
				}
				return false;
			}
		}

		public virtual DataTable Schema
		{
			// Clone copies the columns and constraints but no rows.
			get { return CurrentTable().Clone(); }
		}

		public DataTable Preview
		{
			get
			{
				var source = CurrentTable();
				var result = source.Clone();
				// Stops at the smaller of the row count and MaxPreviewRows; ImportRow keeps each
				// row's values and state.
				for (int i = 0; i < source.Rows.Count && i < MaxPreviewRows; i++)
					result.ImportRow(source.Rows[i]);
				return result;
			}
		}

		public virtual DataTable Table
		{
			// Copy gives callers a separate table, so changes to it leave the cache alone.
			get { return CurrentTable().Copy(); }
		}

		public bool Prepare()
		{
			return true;
		}

		public IDataReader CreateReader()
		{
			// Each reader works over a fresh copy of the table.
			return Table.CreateDataReader();
		}

		public IDataReader CreatePreviewReader()
		{
			return Preview.CreateDataReader();
		}

		public virtual void Refresh()
		{
			// The next access reads the file again and may offer redirection again.
			m_CurrentDataSet = null;
			m_InError = false;
		}

		public event EventHandler SettingsChanged;

		protected void RaiseSettingsChanged()
		{
			SettingsChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		public IServiceProvider ServiceProvider { get; set; }

		/// <summary>
		/// The chosen table; without a chosen table the first one in the file.
		/// </summary>
		protected DataTable CurrentTable()
		{
			var ds = CurrentDataSet;
			// A file that yields no tables is reported as unreadable, just as a missing data set
			// is.
			if (ds == null || ds.Tables.Count == 0)
				throw new InvalidDataException(string.Format(Resources.ErrReadFile, Filename));
			// Without a chosen table the first one is used, e.g. tables "Order" and "Item" give
			// "Order".
			if (string.IsNullOrEmpty(TableName))
				return ds.Tables[0];
			var table = ds.Tables[TableName];
			if (table == null)
				throw new InvalidOperationException(string.Format("Table '{0}' not found in '{1}'", TableName, Filename));
			return table;
		}

		/// <summary>
		/// Opens the file for reading. A missing file is offered once to the file redirection
		/// service, which may point to the file's new place.
		/// </summary>
		protected virtual Stream OpenStream()
		{
			if (string.IsNullOrEmpty(m_Filename) || !File.Exists(m_Filename))
			{
				if (!m_InError)
				{
					m_InError = true;
					// The service is looked up only while the null object is still in place; once
					// a real one is found it is kept.
					if ((_fileRedirection is NullFileRedirection) && ServiceProvider != null)
						_fileRedirection = (ServiceProvider.GetService(typeof(IFileRedirection)) as IFileRedirection) ?? _fileRedirection;
					// A true result may have changed m_Filename through ref; clearing the error
					// lets a later miss be offered again.
					if (_fileRedirection.FoundFileOrRedirected(ref m_Filename, Resources.XMLDataProviderDefaultExtension, Resources.XMLDataProviderFileDialogFilter))
						m_InError = false;
				}
				// Checked again because redirection may not have found the file; while in error
				// state a miss throws here without asking again.
				if (string.IsNullOrEmpty(m_Filename) || !File.Exists(m_Filename))
					throw new FileNotFoundException(string.Format(Resources.File0NotFound, m_Filename), m_Filename);
			}
			// FileShare.ReadWrite lets the file be read while another program still has it open
			// for writing.
			return new FileStream(m_Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}

		/// <summary>
		/// Reads the whole file into a data set; null when there is nothing to read.
		/// </summary>
		protected virtual DataSet ReadDataSet()
		{
			// The stream is disposed once ReadXml is done, so the file is not held open between
			// reads.
			using (var stream = OpenStream())
			{
				if (stream == null)
					return null;
				var ds = new DataSet();
				// The locale is set before loading, so the tables created by ReadXml take it.
				ds.Locale = CultureInfo ?? CultureInfo.CurrentCulture;
				ds.ReadXml(stream);
				return ds;
			}
		}

		public virtual List<WizardPage> PropertyPages
		{
			get
			{
				if (m_PropertyPages == null)
				{
					m_PropertyPages = new List<WizardPage>();
					var page1 = new XMLDataProviderPage1();
					page1.Provider = this;
					m_PropertyPages.Add(page1);
				}
				return m_PropertyPages;
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			var r = new LTXmlReaderHelper(reader);
			// Fields are set directly, so loading raises no SettingsChanged and does not reset the
			// table name.
			m_Filename = r.GetAttribute("Filename", m_Filename);
			m_TableName = r.GetAttribute("TableName", m_TableName);
			var culture = r.GetAttribute("Culture", (string)null);
			if (!string.IsNullOrEmpty(culture))
				m_CultureInfo = new CultureInfo(culture);
			r.ReadElements(base.ReadXml);

			var relPath = r.GetService<RelativePath>();
			if (relPath != null && !string.IsNullOrEmpty(m_Filename))
				m_Filename = relPath.ResolveFilename(m_Filename);
			// Drops data read before loading, so the next access reads the loaded file and table.
			m_CurrentDataSet = null;
		}

		public override void WriteXml(XmlWriter writer)
		{
			var w = new LTXmlWriterHelper(writer);
			w.WriteAttributeString("Filename", m_Filename);
			w.WriteAttributeString("TableName", m_TableName);
			// A null culture is written as null, which ReadXml then treats as "keep the current
			// culture".
			w.WriteAttributeString("Culture", m_CultureInfo?.Name);
			w.WriteBaseClass(base.WriteXml);
		}
	}
}
