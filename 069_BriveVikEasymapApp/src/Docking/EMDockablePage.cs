using System.Windows.Forms;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.MenuSupport;
using BriveVik.Easymap.App.Export;
using BriveVik.Easymap.App.Document;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Dialogs;
using WinformsImage = System.Drawing.Image;
#nullable enable
namespace BriveVik.Easymap.App.Docking {
}
