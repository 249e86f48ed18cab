/*
 * Opens a dropped or pasted file of the application's own document type as a new document, rather
 * than inserting it as an element. The file must arrive as a "FileNameW" file name.
 * EMPXClipboardFormat checks that the first file name's lowercased extension is ".empx" or ".dmp"
 * and returns an EMPXClipboardFormatFactory that carries the name. Every insert overload on that
 * factory ends in CreateDoc, which asks the application to open the file.
 */
using System;
using System.IO;

using System.Windows.Forms;
using System.Drawing;

using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

using Clipboard = BriveVik.WindowlessComponents.Special.Special.Clipboard;

using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.ClipboardFormats
{
	public class EMPXClipboardFormat : Clipboard.IClipboardFormat
	{
		/// <summary>
		/// Returns the first file name's extension in lower case, so "Map.EMPX" gives ".empx" and
		/// matches the checks below; returns null when the format holds no data.
		/// </summary>
		string GetExtFormDataObject(string Format, IDataObject obj)
		{
			string[] data = (string[])obj.GetData(Format);
			if (data != null)
			{
				string ext = Path.GetExtension(data[0]);
				ext = ext.ToLowerInvariant();
				return ext;
			}

			return null;
		}

		/// <summary>
		/// Returns the first file name as given; only one file per drop or paste is handled.
		/// </summary>
		string GetFilenameFromDataObject(string Format, IDataObject obj)
		{
			string[] data = (string[])obj.GetData(Format);
			if (data != null)
			{
				return data[0];
			}

			return null;
		}

		#region IClipboardFormat Members

		public string GetFormatDescription(string Format, IDataObject obj)
		{
			string ext = GetExtFormDataObject(Format, obj);

			// Both extensions share one file type description; any other extension gives null.
			if (ext == ".empx" || ext == ".dmp")
			{
				return Properties.VersionSpecificResources.FileTypeDescription;
			}
			return null;
		}

		public bool FormatSupported(string Format, IDataObject obj)
		{
			// Only the Unicode file-name format is accepted, so a matching file offered under
			// another format name is rejected.
			if (Format == "FileNameW")
			{
				string ext = GetExtFormDataObject(Format, obj);

				if (ext == ".empx" || ext == ".dmp")
				{
					return true;
				}
			}

			return false;
		}

		public ElementFactory GetFactory(IDataObject obj, string Format)
		{
			// Repeats the support check so that a caller which skipped FormatSupported still gets
			// null for foreign data.
			if (!FormatSupported(Format, obj))
				return null;

			string ext = GetExtFormDataObject(Format, obj);
			if (ext == ".empx" || ext == ".dmp")
			{
				return new EMPXClipboardFormatFactory(GetFilenameFromDataObject(Format, obj));
			}

			return null;
		}

		#endregion
	}

	public class EMPXClipboardFormatFactory : ElementFactory, Factories.IEMDocumentProperty
	{
		string m_Filename;
		EMDocument m_Document;

		public EMPXClipboardFormatFactory(string filename)
		{
			m_Filename = filename;
		}

		public EMDocument Document
		{
			get { return m_Document; }
			set { m_Document = value; }
		}

		/// <summary>
		/// Opens m_Filename through the application, using the name for both parts of the file
		/// moniker. On success the file's folder becomes the starting directory for later open
		/// dialogs. An InvalidLicXLicenseException is turned into false, and other exceptions
		/// propagate.
		/// </summary>
		bool CreateDoc()
		{
           
                try
                {
                    var doc = EMApplication.Current.CreateDoc(new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(m_Filename,m_Filename), true), false);

                    if (doc != null)
                        GlobalSettings.Current.InitialOpenFileDirectory =
                            Common.IO.UrlPath.GetDirectoryName(m_Filename);

                    return doc != null;
                }
                catch (Doc.Licenses.InvalidLicXLicenseException)
                {
                    return false;
                }   
            
		}

		#region ElementFactory Members

		public override object Create(WindowlessComponentFactory factory)
		{
			return null;
		}

		public override bool CanInsertInto(WindowlessContainer ce)
		{
			// Refuses the drop when the application already reports this file as open, so the same
			// document is not opened twice.
			if (EMApplication.Current.IsOpenDocument(m_Filename, false, false) != null)
				return false;

			return true;
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
		{
			// The component, container and position arguments are ignored by each of the six
			// insert overloads; they only open the file.
			return CreateDoc();
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
		{
			return CreateDoc();
		}

		public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF Rect)
		{
			return CreateDoc();
		}

		public override bool CreateAndInsert(WindowlessContainer ce)
		{
			return CreateDoc();
		}

		public override bool CreateAndInsert(WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
		{
			return CreateDoc();
		}

		public override bool CreateAndInsert(WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF par)
		{
			return CreateDoc();
		}

		/// <summary>
		/// Reports EMDocument as the produced type; the document itself comes from CreateDoc,
		/// because Create returns null.
		/// </summary>
		public override Type GetInnerType()
		{
			return typeof(EMDocument);
		}

		public override object InnerObject
		{
			get
			{
				return null;
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion
	}
}
