using System.Windows.Forms;
using BriveVik.Easymap.App.Kopplung.GeoEditor;
using BriveVik.Easymap.App.Kopplung.GeoEditor.Surrogate;
using BriveVik.Common;
using BriveVik.Easymap.Controls.WindowlessComponents;
using static BriveVik.Easymap.Controls.Helper;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using System.Windows.Input;
using Cursors = System.Windows.Forms.Cursors;
using Keyboard = System.Windows.Input.Keyboard;
using WinformClipboard = System.Windows.Forms.Clipboard;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis;
using BriveVik.Easymap.App.Kopplung;

namespace BriveVik.Easymap.App.Digitize {
}
