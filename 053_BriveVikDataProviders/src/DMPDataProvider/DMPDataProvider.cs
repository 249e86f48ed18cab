/*
 * Derives from the XML provider and overrides its OpenStream and ReadDataSet to read files in
 * compound-storage format whose streams are compressed. OpenStream finds the file, downloading a
 * local copy and offering a redirection when it is missing, then opens the sub-storage "DMProjekt"
 * and the stream named by StreamName and returns a decompressing stream. ReadDataSet
 * post-processes the base class's DataSet for each table: column names that repeat ignoring case
 * are renamed, and eight-digit hex colour strings get their alpha inverted. StreamName is shared
 * state: changing it drops the cached DataSet, and StandortTableNames swaps it in and out. It is
 * also stored as an XML attribute next to the base settings.
 */
using System.Threading.Tasks;
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices.ComTypes;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Properties;
using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Providers.XMLDataProvider;
using BriveVik.WinApi;
using static BriveVik.WinApi.Ole32;

namespace BriveVik.Data.Providers.DMPDataProvider
{
	/// <summary>
	/// DMPDataProvider greift auf DMP-Files zu. *.DMP haben ein compound-File-Format,
	/// dessen Streams komprimiert sind.
	/// </summary>
	[Editor(typeof(DmpDataProviderEditor), typeof(WinformsPropertyPageEditor))]
	public class DMPDataProvider:XMLDataProvider.XMLDataProvider, IFileBasedDataProvider
	{
		#region Konstruktor
		public DMPDataProvider()
		{
			Caption= Resources.DMPDataProviderCaption;
		}

		public override string Title
		{
			get
			{
				return Resources.DMPDataProviderCaption;
			}
		}

		public override string TableTitle
		{
			get
			{
				return Resources.DMPDataProviderTableTitle;
			}
		}

		public override BriveVik.Drawing.IImage GetIcon( IconProviderArgs args )
		{
			return global::BriveVik.Common.Graphics.Winforms_IconProviderExtensionMethods.ToBitmap(Resources.DISTMAN, args);
			
		}
		#endregion Konstruktor

		#region Properties
		/// <summary>
		/// Name of the stream read inside the "DMProjekt" storage; files start on "Daten" and
		/// StandortTableNames switches to "Standorte" only for the duration of one read.
		/// </summary>
		private string m_StreamName = "Daten";
		public string StreamName
		{
			get
			{
				return m_StreamName;
			}

			set	
			{
				// A real change clears the cached DataSet and the selected table so the next read
				// comes from the new stream.
				if (m_StreamName == value)
					return; 
				m_StreamName = value; 
				m_CurrentDataSet = null;
				TableName = null;
			}
		}

	    private bool m_AutoChangeProperties = true;
		public override string Filename
		{
			get { return base.Filename; }
			set
			{
				if (base.Filename == value)
					return;
                base.Filename = value;
                // The field is written directly, so this path does not clear m_CurrentDataSet or
                // TableName the way the StreamName setter does.
                if (m_AutoChangeProperties)
                {
                    m_StreamName = "Daten";
                }
			}
		}
		#endregion Properties

		#region Propertypages
		public override List<WizardPage> PropertyPages
		{
			get
			{
				// Built once on first access; both pages point back at this provider instance.
				if (m_PropertyPages == null)
				{
					m_PropertyPages = new List<WizardPage>();
					DMPDataProviderPage1 page1 = new DMPDataProviderPage1();
					page1.Provider = this;
					DMPDataProviderPage2 page2 = new DMPDataProviderPage2();
					page2.Provider = this;
					m_PropertyPages.Add(page1);
					m_PropertyPages.Add(page2);
				}
				return m_PropertyPages;
			}
		}
		#endregion Propertypages

	    /// <summary>
	    /// The provider is offered only when the base allows it and debug features are switched on.
	    /// </summary>
	    public override bool CanUseProvider => base.CanUseProvider && GlobalConfig.DebugFeatures;

	    protected override DataSet ReadDataSet()
		{
			DataSet res = base.ReadDataSet();
			if (res == null)
				return null;
			// Column names that repeat ignoring case are made unique per table; for "Name",
			// "name", "NAME" the first keeps its name, the second becomes "name_1" and the third
			// "name_2", because the counter starts at 1 on first sight and grows with each repeat.
			foreach (DataTable dt in res.Tables)
			{
				var colNames = new Dictionary<string, int>();

                foreach (DataColumn dc in dt.Columns)
				{
					string colNameLower = dc.ColumnName.ToLowerInvariant();
					int colNameCount;
					colNames.TryGetValue(colNameLower, out colNameCount);

					if (colNameCount > 0)
					{
						dc.ColumnName = colNameLower + "_" + colNameCount.ToString();
						colNames[colNameLower] = colNameCount + 1;
					}
					else
					{
						colNames[colNameLower] = 1;
					}
				}

				FixDmColorValues(dt);
			}
			return res;
		}

		/// <summary>
		/// Matches "#" followed by exactly eight hex digits, anchored at both ends.
		/// </summary>
		private static Regex s_regExOpakColor = new Regex(@"^#[0-9a-fA-F]{8,8}$");

		/// <summary>
		/// For every non-null string cell that matches the pattern, the colour is parsed, its alpha
		/// replaced by 255 minus alpha (0 becomes 255, 255 becomes 0), and the cell is rewritten in
		/// the converter's string form.
		/// </summary>
		private void FixDmColorValues(DataTable dt)
		{
		    foreach (DataRow dr in dt.Rows)
		    {
		        foreach (DataColumn dc in dt.Columns)
		        {
		            if (dc.DataType == typeof (string))
		            {
		                object o = dr[dc];

		                if (o != null && ! (o is DBNull))
		                {
		                    string s = (string) o;

		                    if (s_regExOpakColor.IsMatch(s))
		                    {
		                        BriveVik.Drawing.Color c = ColorRGBTypeConverter.ColorFromString(s);
		                        c = BriveVik.Drawing.Color.FromArgb(255 - c.A, c);
		                        s = ColorRGBTypeConverter.ColorToString(c);
		                        dr[dc] = s;
		                    }
		                }
		            }
		        }
		    }
		}

		protected override Stream OpenStream()
		{
			int hres;
			IWin32Window window = ServiceProvider.GetService<IWin32Window>();
		    IProgress progress = ServiceProvider.GetService<IProgress>();
		    // The progress operation is named after the file and is disposed in the finally block
		    // on every path, including the FileNotFoundException.
		    IProgressOperation operation = progress?.BeginOperation(Filename, null);

			try
			{
			    FileProviderInfo fi = FileManager.Instance.DownloadLocalCopyAsync(new FileProviderArgs(Filename, window.ToIWindow()) { Progress = operation}).WaitModal().Result;

                bool firstChanceRedirect = false;
				// Redirection is tried once: after a failed redirect m_InError stays true, so
				// later calls skip this block and go straight to the FileNotFoundException.
				if (!m_InError)
			    {                    
				    if (!fi.Exists.GetValueOrDefault())
				    {
					    m_InError = true;
                        // A NullFileRedirection is replaced by a service from the ServiceProvider
                        // when one is available, keeping the null object as the fallback.
                        if ((_fileRedirection is NullFileRedirection) && ServiceProvider != null)
                            _fileRedirection = ServiceProvider.GetService<IFileRedirection>(_fileRedirection);
                        // The redirection may replace m_Filename in place; on success the file is
                        // downloaded again under the new name.
                        if (_fileRedirection.FoundFileOrRedirected(ref m_Filename, Resources.DMPDataProviderDefaultExtension, Resources.DMPDataProviderFilter))
					    {
						    m_InError = false;
                            firstChanceRedirect = true;
					    }
				    }
			    }
                if(firstChanceRedirect)
                    fi = FileManager.Instance.DownloadLocalCopyAsync(new FileProviderArgs( Filename, window.ToIWindow()) { Progress = operation}).WaitModal().Result;

			    if (!fi.Exists.GetValueOrDefault())
					throw new FileNotFoundException(string.Format(Resources.File0NotFound, Filename), Filename);


			    // When the provider did not yield a local copy, FileCopyManager supplies one and
			    // the info is marked as local so the compound-file API gets a local path.
			    if (!fi.IsLocalCopy)
			    {
			        string localFilename = FileCopyManager.GetFileCopy(Filename);


			        fi.IsLocalCopy = true;
			        fi.LocalFilename = localFilename;

			    }
                return OpenStream(fi.LocalFilename, m_StreamName, out hres);
			}
		    finally
			{
                operation?.Dispose();
            }
		}

	    public static Stream OpenStream(string filename, string streamName)
		{
			int hres;
			return OpenStream(filename, streamName, out hres);
		}

		/// <summary>
		/// Returns null with hres set when the storage cannot be opened, and null when the stream
		/// comes back null. A missing "DMProjekt" sub-storage raises InvalidOperationException. The
		/// caller owns and disposes the returned stream.
		/// </summary>
		public static Stream OpenStream(string filename, string streamName, out int hres)
		{
			UCOMIStorage st = null;
			Guid guid = typeof (UCOMIStorage).GUID;
			hres = Ole32.StgOpenStorageEx(filename , STGM.DIRECT | STGM.SHARE_DENY_WRITE,STGFMT.STORAGE,0,IntPtr.Zero,IntPtr.Zero,ref guid,out st);
			if (hres == 0)
			{
				UCOMIStorage st2 = null;
				IStream str = null;
				try
				{
				try
				{
					st.OpenStorage("DMProjekt",null,STGM.READ | STGM.SHARE_EXCLUSIVE, IntPtr.Zero , 0, out st2);
				}
				catch(Exception)
				{
					throw new InvalidOperationException("Invalid DMP file");
				}
				st2.OpenStream(streamName, IntPtr.Zero, STGM.READ | STGM.SHARE_EXCLUSIVE, 0, out str);
				if (str != null)
				{
					ComStream cs = new ComStream(str);
					// The first two bytes are skipped because DeflateStream reads raw deflate
					// data; anything stored ahead of it has to be consumed first.
					cs.ReadByte();
					cs.ReadByte();
					DeflateStream ds = new DeflateStream( cs, CompressionMode.Decompress);
					return ds;
				}
				}
				finally
				{
					// Releasing a storage invalidates the streams opened from it, so both are
					// released here only when no stream was opened; the returned stream still
					// reads through them, and they are left to the garbage collector.
					if (str == null)
					{
						if (st2 != null)
							System.Runtime.InteropServices.Marshal.ReleaseComObject(st2);
						System.Runtime.InteropServices.Marshal.ReleaseComObject(st);
					}
				}
			}
			return null;
		}

		#region Tables und Views
		/// <summary>
		/// Table names of the "Standorte" stream. It writes the fields directly, so the selected
		/// TableName is left as it is.
		/// </summary>
		public string[] StandortTableNames
		{
			get
			{
				string oldViewName = m_StreamName;
				m_StreamName = "Standorte";
				// m_CurrentDataSet is cleared so that TableNames reads the "Standorte" stream, and
				// is cleared again after the old name is put back.
				m_CurrentDataSet = null;
				try
				{
					return TableNames;
				}
				finally
				{
					m_StreamName = oldViewName;
					m_CurrentDataSet = null;
				}
			}
		}

        #endregion Tables und Views

		#region ReadXml / WriteXml
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// The attribute is read before the child elements are handed to the base class,
			// matching the order WriteXml writes them.
			m_StreamName = helper.GetAttribute("StreamName");
			helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("StreamName", m_StreamName);
			helper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}
		#endregion ReadXml / WriteXml
	}
}
