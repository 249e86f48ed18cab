/*
 * A wizard page where the user sets how a text file is parsed: separator, text delimiter,
 * encoding, culture, skipped rows, header detection and empty-row handling. A preview grid shows
 * the result. Each control handler writes its value into the provider, and most then call
 * ValidatePage(false). The ValidatingPage handler reads the preview table and copies the
 * provider's settings back into the controls. It enables Next and Finish only when a table was
 * produced. Selecting items in code fires the same handlers again, so m_PreventUpdate, sepChanging
 * and textDelChanging stop that recursion. Provider must be set before the page is used.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common.Controls;
using BriveVik.Common.Logging;
using System.Text;
using BriveVik.Data.Providers.BaseTextDataProvider;
using BriveVik.Common.Controls.Wizard;
using System.Data;
using System.Globalization;
using BriveVik.Common;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;


namespace BriveVik.Data.Providers.TextDataProvider
{
  using BaseTextDataProvider = BriveVik.Data.Providers.BaseTextDataProvider.BaseTextDataProvider;

  public partial class TextDataProviderPage2 : WizardPage
  {
    /// <summary>
    /// This map is shared by every page instance and maps a separator string to its localized
    /// display name. It is filled only once, by the first constructed page, so later pages reuse
    /// that page's localized texts.
    /// </summary>
    private static Dictionary<string, string> s_charToReadable = new Dictionary<string, string>();
    /// <summary>
    /// This flag ensures the preview grid is scaled at most once, even when ScaleControl runs
    /// repeatedly.
    /// </summary>
    private bool gridScaled = false;

    public TextDataProviderPage2()
    {
      this.InitializeComponent();
      CaptionXamlImageDefinition = BriveVik.Data.Providers.Properties.Resources.Text1;

      cmbCultures.DisplayMember = "DisplayName";
      cmbCultures.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
      // These are the four built-in encodings; the validation handler adds the provider's encoding
      // if it is not among them.
      this.cmbCharacterSet.Items.Add(Encoding.Default);
      this.cmbCharacterSet.Items.Add(Encoding.ASCII);
      this.cmbCharacterSet.Items.Add(Encoding.Unicode);
      this.cmbCharacterSet.Items.Add(Encoding.UTF8);

      // A string holding char.MinValue stands for "no text delimiter". The Format handler displays
      // it with the Keins resource text.
      this.cmbTextDelimiter.Items.Add(char.MinValue.ToString());
      if (s_charToReadable.Count == 0)
      {
        s_charToReadable[";"] = this.localizedTextSemikolon.Value;
        s_charToReadable[","] = this.localizedTextKomma.Value;
        s_charToReadable["\t"] = this.localizedTextTabulator.Value;
        s_charToReadable[" "] = this.localizedTextLeerzeichen.Value;
      }
    }

    #region OnScaleControl
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      // The grid is scaled only when the design-time scale differs from the current one and it has
      // not been scaled yet. The null check covers calls made before the grid exists.
      if (AutoScaleDimensions != CurrentAutoScaleDimensions && gridPreview != null && !gridScaled)
      {
        this.gridPreview.ScaleControl(factor, false);
        gridScaled = true;
      }
    }
    #endregion

    #region Properties
    public IDataProvider Provider
    {
      get { return m_Provider; }
      set { m_Provider = value; }
    }
    #endregion
    private IDataProvider m_Provider;
    private bool m_PreventUpdate;


    private void TextDataProviderPage2_ValidatingPage(object sender, CancelEventArgs e)
    {
      // The assignments below fire control handlers that call ValidatePage again, and this flag
      // makes those nested calls return at once.
      if (m_PreventUpdate) return;
      m_PreventUpdate = true;
      try
      {
        using (new WaitCursor())
        {
          BaseTextDataProvider provider = (BaseTextDataProvider)Provider;
          chkUseColumnHeaders.Checked = provider.AutoDetectColumnHeaders;

          DataTable table = null;
          try
          {
            // If building the preview throws, the error is shown and table stays null, which
            // disables Next and Finish further down.
            table = provider.Preview;
          }
          catch (Exception ex)
          {
            TraceHelper.DisplayError(this.ToIWindow(), ex, true);
            table = null;
          }
          if (provider is TextDataProvider)
          {
            TextDataProvider p = (TextDataProvider)provider;
            // An encoding missing from the list is added first so that it can be selected.
            if (!this.cmbCharacterSet.Items.Contains(p.Encoding))
              this.cmbCharacterSet.Items.Add(p.Encoding);
            this.cmbCharacterSet.SelectedItem = p.Encoding;
          }
          else
          {
            this.cmbCharacterSet.Enabled = false;
            this.lblZeichensatz.Enabled = false;
          }
          // The separator is stored as a one-character string. For example, ';' becomes ";", which
          // the Format handler shows as the localized semicolon text.
          if (!this.cmbSeperator.Items.Contains(provider.SeperatorChar.ToString()))
            this.cmbSeperator.Items.Add(provider.SeperatorChar.ToString());
          this.cmbSeperator.SelectedItem = provider.SeperatorChar.ToString();

          if (!this.cmbTextDelimiter.Items.Contains(provider.TextDelimiterChar.ToString()))
            this.cmbTextDelimiter.Items.Add(provider.TextDelimiterChar.ToString());
          this.cmbTextDelimiter.SelectedItem = provider.TextDelimiterChar.ToString();

          gridPreview.DataSource = table;
          this.CanNext = (table != null);
          this.CanFinish = (table != null);
        }
      }
      finally
      {
        m_PreventUpdate = false;
      }
    }

    private void TextDataProviderPage2_PageActivating(object sender, EventArgs e)
    {
      ValidatePage(false);
      // Inside an ImportWizard, the current culture is pushed into the wizard, the provider and
      // the combo when either the combo or the wizard has no culture yet. Otherwise only an empty
      // combo is filled, and its selection handler passes the value on to the provider.
      if (ParentWizard is ImportWizard)
      {
        if (this.cmbCultures.SelectedItem == null || ((ImportWizard)ParentWizard).TargetCultureInfo == null)
        {
          ((ImportWizard)ParentWizard).TargetCultureInfo = CultureInfo.CurrentCulture;
          ((BaseTextDataProvider)Provider).CultureInfo = CultureInfo.CurrentCulture;
          this.cmbCultures.SelectedItem = CultureInfo.CurrentCulture;
        }
      }
      else
      {
        if (this.cmbCultures.SelectedItem == null)
          this.cmbCultures.SelectedItem = CultureInfo.CurrentCulture;
      }
      // Both values are reloaded from the provider on every activation.
      this.cntSkipRows.Value = ((BaseTextDataProvider)Provider).SkipRowCount;
      this.chkIgnoreEmptyLines.Checked = ((BaseTextDataProvider)Provider).DumpEmptyRows;
    }

    private bool sepChanging;
    private void cmbSeperator_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (sepChanging)
        return;
      sepChanging = true;
      try
      {
        BaseTextDataProvider provider = (BaseTextDataProvider)Provider;

        // An empty text, such as while the user clears the box, leaves the separator unchanged;
        // the finally block still resets the flag.
        if (string.IsNullOrEmpty(cmbSeperator.Text))
          return;

        bool found = false;
        // The combo text shows the localized name, so it is mapped back to its key: for example,
        // the tabulator text yields '\t'. With no match, the first typed character is used, so "|"
        // gives '|'. There is no break, so if names repeat, the last matching key in enumeration
        // order wins.
        foreach (string key in s_charToReadable.Keys)
          if (object.Equals(cmbSeperator.Text, s_charToReadable[key]))
          {
            provider.SeperatorChar = key[0];
            found = true;
          }
        if (!found)
          provider.SeperatorChar = cmbSeperator.Text[0];
        ValidatePage(false);
      }
      finally
      {
        sepChanging = false;
      }
    }

    private void cmbCharacterSet_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!(Provider is TextDataProvider)) return;
      TextDataProvider provider = (TextDataProvider)Provider;
      if (this.cmbCharacterSet.SelectedItem == null) return;
      provider.Encoding = (Encoding)cmbCharacterSet.SelectedItem;
      ValidatePage(false);
    }

    private void chkUseColumnHeaders_CheckedChanged(object sender, EventArgs e)
    {
      BaseTextDataProvider provider = (BaseTextDataProvider)Provider;
      provider.AutoDetectColumnHeaders = chkUseColumnHeaders.Checked;
      ValidatePage(false);
    }

    private void cmbCultures_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Unlike most handlers, this one does not revalidate. Both targets receive null if the
      // selection is not a CultureInfo.
      if (ParentWizard is ImportWizard)
        ((ImportWizard)ParentWizard).TargetCultureInfo = cmbCultures.SelectedItem as CultureInfo;
      BaseTextDataProvider provider = (BaseTextDataProvider)Provider;
      provider.CultureInfo = cmbCultures.SelectedItem as CultureInfo;
    }

    private void cmbCultures_Format(object sender, ListControlConvertEventArgs e)
    {
      CultureInfo ci = e.ListItem as CultureInfo;
      // A currency sample is appended, so a German culture might show "Deutsch (Deutschland)
      // (1.234,56 €)". A null culture formats with the current culture.
      string suf = " (" + (1234.56d).ToString("C", ci) + ")";
      e.Value = e.Value?.ToString() + suf;
    }

    private void cntSkipRows_ValueChanged(object sender, EventArgs e)
    {
      BaseTextDataProvider provider = (BaseTextDataProvider)Provider;
      // The designer caps this spinner at 10000, so the decimal-to-int cast cannot overflow.
      provider.SkipRowCount = (int)this.cntSkipRows.Value;
      ValidatePage(false);
    }

    private bool textDelChanging;
    private void cmbTextDelimiter_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (textDelChanging)
        return;
      textDelChanging = true;
      try
      {
        BaseTextDataProvider provider = (BaseTextDataProvider)Provider;
        string item;
        // A selected item wins, and typed text is the fallback. An empty value maps to
        // char.MinValue, the same "none" marker as the sentinel item.
        if (cmbTextDelimiter.SelectedItem != null)
          item = (string)cmbTextDelimiter.SelectedItem;
        else
          item = cmbTextDelimiter.Text;
        if (string.IsNullOrEmpty(item))
          provider.TextDelimiterChar = char.MinValue;
        else
          provider.TextDelimiterChar = item[0];
        ValidatePage(false);
      }
      finally
      {
        textDelChanging = false;
      }
    }

    private void cmbTextDelimiter_Format(object sender, ListControlConvertEventArgs e)
    {
      if (((string)e.ListItem) == char.MinValue.ToString())
        e.Value = BriveVik.Data.Providers.Properties.Resources.Keins;

    }

    private void cmbSeperator_Format(object sender, ListControlConvertEventArgs e)
    {
      string value;
      // Characters without a readable name, such as "|", keep their literal display.
      if (s_charToReadable.TryGetValue((string)e.ListItem, out value))
        e.Value = value;
    }

    private void cmbSeperator_TextChanged(object sender, EventArgs e)
    {
      // Typing is handled like a selection; the sepChanging guard stops the recursion this can
      // cause.
      this.cmbSeperator_SelectedIndexChanged(sender, e);
    }

    private void cmbTextDelimiter_TextChanged(object sender, EventArgs e)
    {
      this.cmbTextDelimiter_SelectedIndexChanged(sender, e);
    }

    private void gridPreview_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      // The grid exception is suppressed and routed to tracing and error reporting instead.
      e.ThrowException = false;
      TraceHelper.TraceAndReportError(e.Exception, true, true);
    }

    private void gridPreview_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e)
    {
    }

    private void chkIgnoreEmptyLines_CheckedChanged(object sender, EventArgs e)
    {
      BaseTextDataProvider p = (BaseTextDataProvider)Provider;
      // The check state is copied straight into DumpEmptyRows, without a call to ValidatePage.
      p.DumpEmptyRows = this.chkIgnoreEmptyLines.Checked;
    }
  }
}
