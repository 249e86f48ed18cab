/*
 * Info-menu command that opens a folder below the application's startup directory through the
 * shell, together with a designer serializer for it. Setting FolderName triggers an update, and
 * during each update the caption is derived from the folder name and the command is disabled while
 * no name is set. The serializer tells the shared resource-preserving base to keep the FolderName
 * property of this command type.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using BriveVik.Common.Controls.Design;

namespace BriveVik.Easymap.App.MainFormCommands.Info
{
    [CommandOrdinal(2001), Category("Info\\InfoDocs")]
    [DesignerSerializer(typeof(InfoOpenFolderCommandCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    class InfoOpenFolderCommand : MainFormCommand
    {
        string _FolderName;

        public InfoOpenFolderCommand(System.ComponentModel.IContainer c) : base(c, string.Empty)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Resources.OpenExplorer;
        }
        /// <summary>
        /// Pfad des zu öffnenden Ordners, relativ zum Programmverzeichnis.
        /// </summary>
        public string FolderName
        {
            get
            {
                return _FolderName;
            }
            set
            {
                _FolderName = value;
                // Requests an update with no execution context, the path by which OnUpdate brings
                // the caption and enabled state in line with the new folder name.
                this.Update(null);
            }
        }
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            if (string.IsNullOrEmpty(FolderName))
                this.Enabled = false;
            // The caption is the last path segment with any extension removed: "docs\Manuals.old"
            // gives "Manuals", and a null FolderName gives a null caption.
            this.Text = System.IO.Path.GetFileNameWithoutExtension(FolderName);
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;

            var w = commandExecuteArgs.GetParentWindow();

            // Path.Combine keeps FolderName as it is when it is rooted, so "C:\Data" ignores the
            // startup path, while "docs" becomes the startup path followed by "\docs".
            string anwendungspfad = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, FolderName);
            try
            {
                System.Diagnostics.Process.Start(anwendungspfad);
            }
            catch (System.Exception ex)
            {
                // Failures from Process.Start, such as a missing folder, are shown to the user
                // together with the attempted path instead of being thrown further.
                BriveVik.Common.Logging.TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex, anwendungspfad, true);
            }
        }
    }

    class InfoOpenFolderCommandCodeDomSerializer : ResourceStringPreservingCodeDomSerializer
    {
        protected override string GetPreservedResourceName()
        {
            return "FolderName";
        }
        protected override Type GetSerializedType()
        {
            return typeof(InfoOpenFolderCommand);
        }
        protected override void AfterSetObjectValue(object obj, string resourceType, string resourceProperty)
        {
            base.AfterSetObjectValue(obj, resourceType, resourceProperty);

            InfoOpenFolderCommand c = obj as InfoOpenFolderCommand;
        }
        private void OnXamlDefChangedDesignMode(object sender, System.EventArgs e)
        {
            InfoOpenFolderCommand c = sender as InfoOpenFolderCommand;
        }
    }
}
