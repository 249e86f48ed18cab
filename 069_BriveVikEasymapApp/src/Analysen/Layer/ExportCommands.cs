using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using System.Drawing;
using BriveVik.Services;
using BriveVik.Easymap.App.Export;
using BriveVik.Classify;
using WinformsImage = System.Drawing.Image;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Analysen.Factory;
using BriveVik.Maps.Analysis.Mapbased;
using Microsoft.Win32;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Analysen.Layer {
}
