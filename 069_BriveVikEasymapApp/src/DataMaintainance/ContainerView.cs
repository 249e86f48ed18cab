using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis.Mapbased;
namespace BriveVik.Easymap.App.DataMaintainance {
}
