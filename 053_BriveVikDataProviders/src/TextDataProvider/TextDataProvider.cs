/*
 * Provider for a delimited text file whose parsing lives in the base text provider; this class
 * supplies the file name, the character set and the reader the base reads from. Setting Filename
 * resets the base table name to the file's base name, calls the OnFilenameChanged hook and raises
 * SettingsChanged. GetStream opens the file with the chosen encoding. The two wizard pages are
 * built on first request and bound to this instance. ReadXml and WriteXml persist the file name,
 * the code page (0 for none) and the base settings, and a stored file name is resolved through a
 * RelativePath service after reading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.IO;
using BriveVik.Common.Xml;
using BriveVik.Data.Providers.Properties;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using BriveVik.Drawing;

namespace BriveVik.Data.Providers.TextDataProvider
{
  /// <summary>
  /// Reads a delimited text file (CSV, TXT, TAB) with the settings of the base text provider; the
  /// file is read in the chosen character set.
  /// </summary>
  [Editor(typeof(TextDataProviderEditor), typeof(WinformsPropertyPageEditor))]
  public class TextDataProvider : BaseTextDataProvider.BaseTextDataProvider, IFileBasedDataProvider, IExternalResourceDependent, BriveVik.Common.ComponentModel.IServiceProviderSite
  {
    /// <summary>
    /// Cache for PropertyPages; null until the first request.
    /// </summary>
    protected List<WizardPage> wizardPages;

    private string m_Filename;
    /// <summary>
    /// Written to XML as its code page and used by GetStream.
    /// </summary>
    private Encoding m_Encoding = Encoding.Default;

    public TextDataProvider()
    {
      Caption = Resources.TextDataProviderCaption;
    }

    public override string Title
    {
      get { return Resources.TextDataProviderCaption; }
    }

    public override string TableTitle
    {
      get { return Resources.TextDataProviderTableTitle; }
    }

    public override string Description
    {
      get { return Resources.TextDataProviderDescription; }
    }

    public override IImage GetIcon(IconProviderArgs args)
    {
      return XamlImage.GetBitmap(Resources.Text1, args.Size, args.BackColor, false);
    }

    public override bool CanUseProvider
    {
      get { return true; }
    }

    public override bool CanSerialize
    {
      get { return true; }
    }

    /// <summary>
    /// A new file name clears the table name, which then follows the file name.
    /// </summary>
    public string Filename
    {
      get { return m_Filename; }
      set
      {
        if (value == m_Filename)
          return;
        m_Filename = value;
        // Example: "C:\data\orders.csv" makes the table name "orders"; a null or empty name clears
        // it.
        m_TableName = string.IsNullOrEmpty(value) ? null : Path.GetFileNameWithoutExtension(value);
        // The hook runs before SettingsChanged, so a subclass can update its state before
        // listeners react.
        OnFilenameChanged();
        RaiseSettingsChanged();
      }
    }

    protected virtual void OnFilenameChanged()
    {
    }

    /// <summary>
    /// Character set the file is read with.
    /// </summary>
    public Encoding Encoding
    {
      get { return m_Encoding; }
      set
      {
        // Static Equals also copes with null; a null encoding is read as Encoding.Default and
        // stored as code page 0.
        if (Equals(value, m_Encoding))
          return;
        m_Encoding = value;
        RaiseSettingsChanged();
      }
    }

    protected override TextReader GetStream()
    {
      // A missing file is reported with its name before any stream is opened.
      if (!FileHelper.Exists(Filename))
        throw new FileNotFoundException(String.Format(Resources.File0NotFound, Filename), Filename);
      // FileShare.ReadWrite lets the file be read while another program still holds it open.
      var stream = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
      // The true argument lets a byte-order mark override the chosen encoding, e.g. a UTF-8 file
      // with a BOM is read as UTF-8 even with code page 1252 chosen.
      return new StreamReader(stream, Encoding ?? Encoding.Default, true);
    }

    public IServiceProvider ServiceProvider { get; set; }

    public override List<WizardPage> PropertyPages
    {
      get
      {
        // Pages are built once and reused, so each keeps its reference to this provider.
        if (wizardPages == null)
        {
          wizardPages = new List<WizardPage>();
          var page1 = new TextDataProviderPage1();
          page1.Provider = this;
          wizardPages.Add(page1);

          var page2 = new TextDataProviderPage2();
          page2.Provider = this;
          wizardPages.Add(page2);
        }
        return wizardPages;
      }
    }

    public override void ReadXml(XmlReader reader)
    {
      var r = new LTXmlReaderHelper(reader);
      // Fields are set directly, so loading neither resets the table name nor raises
      // SettingsChanged.
      m_Filename = r.GetAttribute("Filename", m_Filename);
      // A missing attribute falls back to the current code page; 0 or less keeps the current
      // encoding, and an unknown positive code page makes Encoding.GetEncoding throw.
      int codePage = r.GetAttribute("CodePage", m_Encoding != null ? m_Encoding.CodePage : 0);
      if (codePage > 0)
        m_Encoding = Encoding.GetEncoding(codePage);
      r.ReadElements(base.ReadXml);

      var relPath = r.GetService<RelativePath>();
      // Resolution runs after all attributes are read, and only when the reader offers a
      // RelativePath service.
      if (relPath != null && !string.IsNullOrEmpty(m_Filename))
        m_Filename = relPath.ResolveFilename(m_Filename);
    }

    public override void WriteXml(XmlWriter writer)
    {
      var w = new LTXmlWriterHelper(writer);
      // The name is written as held, without making it relative.
      w.WriteAttributeString("Filename", m_Filename);
      w.WriteAttributeString("CodePage", m_Encoding != null ? m_Encoding.CodePage : 0);
      w.WriteBaseClass(base.WriteXml);
    }

    IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
    {
      // No file name yields no resource; the file's existence is not checked here.
      if (!string.IsNullOrEmpty(Filename))
        yield return new ExternalFileResource(Filename);
    }
  }
}
