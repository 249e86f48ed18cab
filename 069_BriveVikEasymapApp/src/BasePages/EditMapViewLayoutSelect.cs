using System.Windows.Forms;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Winforms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.BasePages {
}
