using System.Windows.Forms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.Managers;
using BriveVik.Easymap.Controls.Kopplung.VirtualKopplungView;
using BriveVik.Easymap.Controls.Kopplung.VirtualKopplungView.Model;
using BriveVik.Easymap.App.Kopplung.GeocoderSelect;
using BriveVik.Easymap.App.Kopplung.LookupSelector;
using BriveVik.WindowlessComponents.Special.Specialmap;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Easymap.Controls.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis.PointBased;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Mapbased.Settings.DataColumnSet;
namespace BriveVik.Easymap.App.DataMaintainance {
}
