using BriveVik.Common.Winforms.Controls;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Stamps;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.MenuSupport;
using BriveVik.Easymap.App.Export;
using BriveVik.Easymap.App.Document;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Fonts;
using BriveVik.Easymap.App.Doc.Commands;
using BriveVik.Easymap.App.Doc.Surrogates;
using BriveVik.Common.Winforms.Icons;
using BriveVik.Easymap.Properties;
using BriveVik.Common.Drawing.Extended.Icons;
using BriveVik.Common.Winforms.Documentation;
using BriveVik.Easymap.App.Factories.Dialogs;
using WinformsImage = System.Drawing.Image;
using BriveVik.WindowlessComponents.Report;
#nullable enable
namespace BriveVik.Easymap.App.Docking {
}
