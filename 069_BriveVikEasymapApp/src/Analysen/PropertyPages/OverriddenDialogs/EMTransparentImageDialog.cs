/*
 * Adjusts the transparent-image dialog whenever its image source changes. For a metafile it takes
 * a transparency colour from the image, picks ReplaceOne or Colorize by how close that colour is
 * to fuchsia, and locks groupBox2. Other images unlock groupBox2. Every image change turns
 * embedding on. The help button opens a fixed help keyword.
 */
using BriveVik.Common.Controls.Dialogs;
using System;
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Ltgi = BriveVik.Drawing;
using Melrania  = BriveVik.Drawing.Winforms;

using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Graphics.TransparentImage.UI;
using BriveVik.Common.Help;

namespace BriveVik.Easymap.App.Analysen.PropertyPages.OverriddenDialogs
{
  public partial class EMTransparentImageDialog : TransparentImageDlg
  {
    public EMTransparentImageDialog()
    {
      InitializeComponent();
    }

    private void EMTransparentImageDialog_ImageSourceChanged(object sender, EventArgs e)
    {
      if (CurrentImage is System.Drawing.Imaging.Metafile)
      {
        bool useNativeColor = MetafileInspector.ContainsColor((CurrentImage as System.Drawing.Imaging.Metafile).FromGDI(), Ltgi.Color.Magenta);
        if (CurrentImage == TransparentImage.DefaultImage) useNativeColor = true;

        // The candidate colour comes from the image itself, replacing the Color set by the
        // designer.
        Color = TransparentImageDlg.GetTransparencyColorCandidate(CurrentImage);

        float sim = Color.FromGDI().GetColorSimilarity(Ltgi.Color.Fuchsia);

        // A candidate more than 0.5 similar to fuchsia is treated as a key colour to replace;
        // anything else is used for colourizing.
        if (sim > 0.5f) ColorizeMode = ColorizeMode.ReplaceOne;
        else ColorizeMode = ColorizeMode.Colorize;

        // groupBox2 stays disabled while a metafile is shown, so the automatically chosen settings
        // cannot be changed there.
        this.groupBox2.Enabled = false;
      }
      else
      {
        this.groupBox2.Enabled = true;
      }

      EmbedImage = true;
    }

    private void EMTransparentImageDialog_HelpButtonClicked(object sender, CancelEventArgs e)
    {
      // Cancelling stops the form's default help-button handling, so only the topic below is
      // shown.
      e.Cancel = true;
      LTHelpProvider hpv = new LTHelpProvider();
      hpv.SetHelpKeyword(this, "Dialog_Symbol_Auswaehlen");
      LTHelpProvider.ShowHelp(this, hpv.GetHelpKeyword(this));
    }
  }
}
