/*
 * A WPF user control whose animation completion reveals the button panel of whichever
 * ISetPanelVisible page is assigned to WizardPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BriveVik.Easymap.App.Dialogs.FistStart
{
  /// <summary>
  /// Interaction logic for pageSelectLicenseWpf.xaml
  /// </summary>
  internal partial class pageSelectLicenseWpf : UserControl
  {
    public pageSelectLicenseWpf()
    {
      InitializeComponent();
    }


    internal ISetPanelVisible WizardPage { get; set; }


    /// <summary>
    /// If WizardPage is unset when the animation finishes, nothing happens.
    /// </summary>
    void DoubleAnimation_Completed(object sender, EventArgs e)
    {
      if (WizardPage != null)
      {
        WizardPage.PanelVisible = true;
      }
    }

  }
}
