/*
 * File-choosing page for the text provider. When the page activates and in InitProvider it shows
 * the provider's stored file name, and every Changed event writes the page's name back to the
 * provider's Filename, which also resets the provider's table name. The handlers are attached in
 * InitializeComponent. When Provider is not a TextDataProvider, every handler does nothing.
 */
using System;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.TextDataProvider
{
  /// <summary>
  /// Page for choosing the text file; the chosen name goes straight to the provider.
  /// </summary>
  public class TextDataProviderPage1 : PageChooseFilename
  {
    public TextDataProviderPage1()
    {
      InitializeComponent();

      FileFilter = Resources.TextDataProviderFileDialogFilter;
      DefaultExtension = Resources.TextDataProviderDefaultExtension;
      MruSubKey = MRUList.GetMRUSubkeyForExtension(DefaultExtension);
      CaptionXamlImageDefinition = Resources.Text1;
    }

    private TextDataProvider TextProvider
    {
      get { return Provider as TextDataProvider; }
    }

    private void TextDataProviderPage1_PageActivating(object sender, EventArgs e)
    {
      var p = TextProvider;
      // An empty stored name leaves the page's current text in place.
      if (p != null && !string.IsNullOrEmpty(p.Filename))
        FileName = p.Filename;
    }

    private void TextDataProviderPage1_Changed(object sender, EventArgs e)
    {
      var p = TextProvider;
      if (p != null)
        p.Filename = FileName;
    }

    protected override void InitProvider()
    {
      var p = TextProvider;
      if (p != null && !string.IsNullOrEmpty(p.Filename))
        FileName = p.Filename;
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      // 
      // TextDataProviderPage1
      // 
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Name = "TextDataProviderPage1";
      PageActivating += new EventHandler(TextDataProviderPage1_PageActivating);
      Changed += new EventHandler(TextDataProviderPage1_Changed);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
