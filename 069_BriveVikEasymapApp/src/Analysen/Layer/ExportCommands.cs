using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using System.Drawing;
using BriveVik.Common.Drawing;
using BriveVik.Services;
using BriveVik.Common.Winforms.Helper;
using BriveVik.WindowlessComponents.AnalyseShapes;
using BriveVik.Easymap.App.Export;
using BriveVik.Maps.Analysis.PointBased;
using BriveVik.Common.Drawing.Extended;
using BriveVik.Classify;
using BriveVik.Drawing.Extended.Rendering;
using BriveVik.Common.Winforms.Icons;
using BriveVik.Common.Drawing.Extended.Icons;
using WinformsImage = System.Drawing.Image;
using BriveVik.Easymap.Properties;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Settings.Legend.Normal;
using BriveVik.WindowlessComponents.Settings.Legend.TimeControllLine;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Maps.Analysis.Mapbased;
using Microsoft.Win32;
using BriveVik.Easymap.App.Misc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Settings.Enumerations;
using BriveVik.Maps.Enumerations;

namespace BriveVik.Easymap.App.Analysen.Layer {
}
