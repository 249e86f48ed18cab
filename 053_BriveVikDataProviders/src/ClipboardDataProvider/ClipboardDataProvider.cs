/*
 * Feeds clipboard text into the text-provider base as its stream, so it is parsed with the same
 * separator, header and row-skipping logic as other text sources. The text is taken from the
 * clipboard once and cached, so every later schema, preview and table read sees the same snapshot
 * even if the clipboard changes. It offers a single wizard page and reports that it cannot be
 * serialized. Its XML methods add nothing beyond the base class settings.
 */
using System.Collections.Generic;
using BriveVik.Data.Providers.BaseTextDataProvider;
using System.ComponentModel;
using System.IO;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data.Providers.Properties;
using System.Windows.Forms;
using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using BriveVik.Common.Graphics;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.Drawing;

namespace BriveVik.Data.Providers.ClipboardDataProvider
{
  [Editor(typeof(ClipboardDataProviderEditor), typeof(WinformsPropertyPageEditor))]
  public class ClipboardDataProvider : BaseTextDataProvider.BaseTextDataProvider
  {
    /// <summary>
    /// Cached clipboard snapshot; null means it has not been read yet.
    /// </summary>
    private string m_ClipboardText;
    private List<WizardPage> wizardPages;

    public ClipboardDataProvider()
    {
      Caption = Resources.ClipboardDataProviderCaption;
      m_TableName = Resources.ClipboardDataProviderTablename;
    }

    public override string Title
    {
      get
      {
        return Resources.ClipboardDataProviderCaption;

      }
    }

    public override string TableTitle
    {
      get
      {
        return "";
      }
    }

    public override string Description
    {
      get
      {
        return Resources.ClipboardDataProviderDescription;
      }
    }

    public override IImage GetIcon(IconProviderArgs args)
    {
      return BriveVik.Common.Graphics.XamlImage.GetBitmap(BriveVik.Common.Resources.Paste, args.Size, args.BackColor, false);
    }

    public override bool CanUseProvider
    {
      // Checks the live clipboard, not the cached snapshot, so the answer can differ from the text
      // actually parsed.
      get { return Clipboard.ContainsText(); }
    }

    public override bool CanSerialize
    {
      get { return false; }
    }

    protected virtual string ClipboardText
    {
      get
      {
        // Once the cache is non-null it is reused; nothing in this class clears it.
        if (m_ClipboardText == null)
        {
          m_ClipboardText = Clipboard.GetText();
        }
        return m_ClipboardText;
      }
    }
    protected override System.IO.TextReader GetStream()
    {
      // A new StringReader on each call gives the base class the fresh reader, positioned at the
      // start, that each detection and read pass needs.
      TextReader result = new StringReader(ClipboardText);
      return result;
    }

    public override List<WizardPage> PropertyPages
    {
      get
      {
        // The page list is built on first use and the same instance is returned afterwards.
        if (wizardPages == null)
        {
          wizardPages = new List<WizardPage>();
          TextDataProviderPage2 page = new TextDataProviderPage2();
          page.CaptionXamlImageDefinition = BriveVik.Common.Resources.Paste;
          page.Provider = this;
          wizardPages.Add(page);
        }
        return wizardPages;
      }
    }

    /// <summary>
    /// Only wraps the base class settings; this class stores no attributes of its own.
    /// </summary>
    public override void ReadXml(System.Xml.XmlReader reader)
    {
      LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
      r.ReadElements(base.ReadXml);
    }

    public override void WriteXml(System.Xml.XmlWriter writer)
    {
      LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
      w.WriteBaseClass(base.WriteXml);
    }
  }

}
