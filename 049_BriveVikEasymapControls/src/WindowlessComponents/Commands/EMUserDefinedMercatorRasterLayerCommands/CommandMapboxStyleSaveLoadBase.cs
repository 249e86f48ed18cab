/*
 * Shared base for commands that save or load a style definition for a user-defined Mercator raster
 * layer that is a vector tile layer. OnExecuteAsync first resolves the preset FileName to a local
 * file through FileManager. If that yields nothing and a parent window exists, it asks the user
 * through AskFilename, and the resulting path goes to the subclass's DoOnFilename. Subclasses
 * supply only Mode and DoOnFilename; the synchronous OnExecute is empty, so all the work runs on
 * the async path.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;

using BriveVik.Common.IO;
using BriveVik.Common.UIServices;
using BriveVik.Common.UIElements;
using BriveVik.Common.Utilities;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Maps.VectorTiles;
using BriveVik.Maps.Layout;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMUserDefinedMercatorRasterLayerCommands
{
    /// <summary>
    /// Base command to deal with EMUserDefinedMercatorRasterLayerCommands specific commands
    /// caption.
    /// </summary>
    public abstract class CommandMapboxStyleSaveLoadBase : Common.CommandSupport.XamlCommand
    {
        /// <summary>
        /// Mode depicting the action (Open/Save) that the filechooser should accomodate for.
        /// </summary>
        protected abstract FileChooserTypes Mode { get; }

        /// <summary>
        /// Called once the command has been executed and a filename can be retrieved.
        /// </summary>
        /// <param name="fileName"></param>
        protected abstract void DoOnFilename(string fileName);

        protected CommandMapboxStyleSaveLoadBase(EMUserDefinedMercatorRasterLayer rasterLayer, string text)
            : base(text)
        {
            // Every derived command gets the command name of CommandMapboxStyleSave, whatever text
            // it passes.
            Name = CommandMapboxStyleSave.CommandName;
            RasterLayer = rasterLayer;
        }

        public EMUserDefinedMercatorRasterLayer RasterLayer { get; set; }

        /// <summary>
        /// Optional preset path that is tried before any file chooser is shown.
        /// </summary>
        public string FileName { get; set; }

        protected override void OnUpdate(Common.CommandSupport.CommandUpdateArgs updateArgs)
        {
            // Hidden and disabled when no layer is set or the layer is not a vector tile layer.
            Visible = RasterLayer?.IsVectorTileLayer() ?? false;
            Enabled = Visible;

            base.OnUpdate(updateArgs);
        }

        /// <summary>
        /// Asks for a filename per the standard providers.
        /// </summary>
        /// <returns>null if not succesful</returns>
        internal static string AskFilename(Common.CommandSupport.IExecutionContext executionContext, FileChooserTypes type)
        {
            // Needs both a calling window and an IFileChooser service; without either it returns
            // null and shows nothing.
            var fileChooser = executionContext.GetService<IFileChooser>();
            if (executionContext.GetCallingWindow() == null || fileChooser == null)
                return null;

            string directory = null;
            // The first entry of the MRU list for "mapbox_gl" supplies the chooser's starting
            // directory; with no list or an empty one the directory stays null.
            var mruList = MRUList.GetMRUListForExtension("mapbox_gl");
            if (mruList != null && mruList.Items.Any())
            {
                directory = System.IO.Path.GetDirectoryName(mruList.Items.First().Filename);
            }
            var args = new FileChooserArgs(executionContext.GetCallingWindow(),
                type,
                string.Concat(Commands_Resources.Stildefinition, " (*.json)|*.json"),
                null,
                directory);

            if (fileChooser.ShowFileChooser(args) != DlgResult.OK)
                return null;

            // Only a confirmed choice is recorded in the MRU list; a cancelled chooser returned
            // null above.
            if (mruList != null)
                mruList.AddFile(args.Filename, false);

            return args.Filename;
        }

        protected override async Task OnExecuteAsync(Common.CommandSupport.CommandExecuteArgs executeArgs)
        {
            if (RasterLayer == null || !RasterLayer.IsVectorTileLayer())
                return;

            // The preset may be null or empty, in which case the user is asked below.
            var sTileSetDefinitionFile = FileName;

            var sLocalFile = await FileManager.Instance.EnsureLocalFileAsync(sTileSetDefinitionFile, executeArgs?.ExecutionContext?.GetService<IWindow>(),
                executeArgs?.ExecutionContext?.GetService<Common.Interfaces.IProgress>());
            // Falls back to the file chooser only when the preset could not be made local and a
            // parent window exists; otherwise an empty result ends the command silently.
            if (string.IsNullOrEmpty(sLocalFile) && executeArgs.GetParentIWindow() != null)
                sLocalFile = AskFilename(executeArgs.ExecutionContext, Mode);
            if (string.IsNullOrEmpty(sLocalFile))
                return;

            DoOnFilename(sLocalFile);
        }

        /// <summary>
        /// Does nothing; execution is handled by OnExecuteAsync.
        /// </summary>
        protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs executeArgs)
        {
        }
    }
}
