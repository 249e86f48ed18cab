using BriveVik.Common.Winforms.Controls;
using BriveVik.WindowlessComponents.Settings;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Drawing.Winforms.Constants;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Winforms;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Drawing;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Misc;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Rendering;
using BriveVik.Maps.Analysis.Mapbased.Settings.DataColumnSet;
using BriveVik.Maps.Analysis.Rendering.Layers;
using BriveVik.Maps.Analysis.Mapbased.Settings.LayerStyles.StyleImplemenation.ChoroplethFill;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.BasePages {
}
