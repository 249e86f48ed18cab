using System.Windows.Controls;

namespace BriveVik.Easymap.App.Dialogs.FistStart
{
  /// <summary>
  /// The part that the XAML compiler would generate from pageSelectLicenseWpf.xaml (the SDK build
  /// here does not compile XAML): a Viewbox named vb as the content.
  /// </summary>
  internal partial class pageSelectLicenseWpf
  {
    internal Viewbox vb;

    private bool _contentLoaded;

    public void InitializeComponent()
    {
      if (_contentLoaded)
        return;
      _contentLoaded = true;

      vb = new Viewbox();
      Content = vb;
    }
  }
}
