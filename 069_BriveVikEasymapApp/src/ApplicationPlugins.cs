/*
 * Declares the extension points that plugins use to reach the application: delegates for
 * registered commands, command-line handling and file formats, the groups a registered command can
 * belong to, the plugin lifecycle, and an internal handler that takes part in saving documents.
 */
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Dialogs;
using System;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;
using IDataSource = BriveVik.Data.Common.IDataSource;
using Image = System.Drawing.Image;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Analysis;
using UserControl = System.Windows.Controls.UserControl;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Common.CommandSupport;
using System.Resources;
using System.Windows.Markup;
using MenuItem = System.Windows.Controls.MenuItem;

#nullable enable

namespace BriveVik.Easymap.App {
    public delegate void EMRegisteredCommandDelegate(object sender, EMRegisteredCommandArgs e);
    public delegate void EMCommandLineHandler(object sender, EMCommandLineHandlerArgs e);
    public delegate void FileFormatHandler(object sender, FileFormatArgs e);

    /// <summary>
    /// Values start at 1, so default(EMRegisteredCommandType), which is 0, matches no member.
    /// </summary>
    public enum EMRegisteredCommandType {
        Extras = 1,
        Export = 2,
        Ansicht = 3,
        Steuerungsfenster = 4,
        MapContextMenu = 5,
        File = 6,
        Edit = 7,
        Insert = 8,
        Data = 9,
        Analysis = 10,
        Window = 11,
        Help = 12,
        /// <summary>Command for the map (Karte), listed with the plugin commands.</summary>
        Karte = 13,
        /// <summary>Plain push command of a plugin or add-in.</summary>
        Button = 14,
        /// <summary>Command shown with a check state (its Update sets Checked).</summary>
        CheckBox = 15,
        /// <summary>Action command of an add-in.</summary>
        Action = 16,
        /// <summary>Command of a plugin's own group.</summary>
        EMPlugin = 17
    }

    /// <summary>
    /// A plugin is handed its EMPluginManager in Initialize and again in UnInitialize; as an
    /// IDisposable it must also implement Dispose.
    /// </summary>
    public interface IEMPlugin : IDisposable {

        void Initialize(EMPluginManager manager);
        void UnInitialize(EMPluginManager manager);

    }

    /// <summary>
    /// HandleFormat gets the document and the format arguments, and InitializeDocumentStreamWriter
    /// gets the writer to prepare. SaveComplete is passed the name of a temporary empx file.
    /// </summary>
    internal interface IFileFormatHandler {

        void HandleFormat(EMDocument sender, FileFormatArgs e);
        void InitializeDocumentStreamWriter(EMDocument sender, DocumentStreamWriter writer);
        void SaveComplete(EMDocument sender, string tmpEmpxFilename);

    }

}
