using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.ControlUI.SpecialCommands.ExportPermissions;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;
using BriveVik.Easymap.Controls.MapViewHelper.Kartenexport;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Export.Kartenexport
{
    /// <summary>
    /// Exports one geographic layer into a map file through the map creator of the format that
    /// the file name's extension selects. The visible area and the projection of the layer's
    /// geographic area are handed to the creator. Without permissions given, those of the
    /// document (<see cref="EMExportPermissions"/>) decide.
    /// </summary>
    internal class EMCommandExportGeographicLayer : CommandExportGeographicLayer
    {
        public EMCommandExportGeographicLayer(GeographicLayer layer)
            : base(layer, null, null)
        {
        }

        public EMCommandExportGeographicLayer(GeographicLayer layer, IExportPermissions permissions, IExportPermissions2 permissions2, EMDocument document)
            : base(layer, permissions, permissions2)
        {
            Document = document;
        }

        public EMDocument Document { get; set; }

        /// <summary>
        /// The creator that writes the map; null until a format has been chosen.
        /// </summary>
        public IPhysicalMapCreator PhysicalMapCreator { get; private set; }

        /// <summary>
        /// Settings that replace those of the format for this export (from the command line's
        /// option file).
        /// </summary>
        public PropertyBag OverrideProviderSpecificProperties { get; set; }

        /// <summary>
        /// Chooses the map creator by the extension of the file name; without a format that can
        /// create such files PhysicalMapCreator stays null.
        /// </summary>
        public void SetPhysicalMapCreatorByFilename(string filename)
        {
            if (PhysicalMapCreator != null)
            {
                PhysicalMapCreator.Dispose();
                PhysicalMapCreator = null;
            }
            if (string.IsNullOrEmpty(filename) || string.IsNullOrEmpty(Path.GetExtension(filename)))
            {
                return;
            }

            string providerName = PhysicalMapFactory.GetProviderNameFromFilename(Document, filename);
            if (string.IsNullOrEmpty(providerName))
            {
                return;
            }
            IGeoDataFormat format = PhysicalMapFactory.GetGeoDataFormat(providerName);
            if (format == null || !format.GetCapabilities().HasFlag(GeoFormatCapabilities.MapCreation))
            {
                return;
            }
            PhysicalMapCreator = format.CreateMapCreator(new MapCreatorCreationArgs(Document));
        }

        /// <summary>
        /// The document's permissions stand in for permissions that were not given.
        /// </summary>
        private void EnsurePermissions()
        {
            if (Permissions != null && Permissions2 != null)
            {
                return;
            }
            var documentPermissions = new EMExportPermissions(Document);
            if (Permissions == null)
            {
                Permissions = documentPermissions;
            }
            if (Permissions2 == null)
            {
                Permissions2 = documentPermissions;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Visible = true;
            if (Layer.LogicalLayer == null)
            {
                Enabled = false;
                return;
            }
            // Without a chosen format the file (and so the format) is asked for on execution.
            if (PhysicalMapCreator == null)
            {
                Enabled = true;
                return;
            }
            EnsurePermissions();
            Enabled = Permissions.IsAllowed(Layer, PhysicalMapCreator);
        }

        /// <summary>
        /// Asks for the file to write; its extension chooses the format. False when cancelled or
        /// when no format can create such a file (which the user is told).
        /// </summary>
        private bool ChooseFile(IWin32Window parent)
        {
            var filters = new List<string>();
            foreach (IMapProvider provider in PhysicalMapFactory.GetInstalledProviders())
            {
                IGeoDataFormat format = provider.GeoDataFormat;
                if (format == null || !format.GetCapabilities().HasFlag(GeoFormatCapabilities.MapCreation))
                {
                    continue;
                }
                string patterns = string.Join(";", (format.SupportedFileExtensions ?? Enumerable.Empty<string>()).Select(_ext => "*" + (_ext.StartsWith(".") ? _ext : "." + _ext)));
                if (!string.IsNullOrEmpty(patterns))
                {
                    filters.Add(format.Description + " (" + patterns + ")|" + patterns);
                }
            }
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = string.Join("|", filters);
                dlg.FileName = Layer.Caption;
                if (dlg.ShowDialog(parent) != DialogResult.OK)
                {
                    return false;
                }
                SetPhysicalMapCreatorByFilename(dlg.FileName);
                if (PhysicalMapCreator == null)
                {
                    TraceHelper.DisplayHarmlessError(parent.ToIWindow(), Document_Resources.FileTypeNotSupported, Text);
                    return false;
                }
                if (PhysicalMapCreator is IFileBasedPhysicalMapCreator fileBased)
                {
                    fileBased.Filename = dlg.FileName;
                }
            }
            return PhysicalMapCreator != null;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            IWin32Window parent = executeArgs.ExecutionContext?.GetCallingWindow()?.ToWin32();
            // Cancelling the file choice (or a file no format can create) exports nothing.
            if (PhysicalMapCreator == null)
            {
                if (!ChooseFile(parent))
                {
                    return;
                }
                // A creator chosen here serves this one export; the next one asks again.
                try
                {
                    Export(parent);
                }
                finally
                {
                    PhysicalMapCreator?.Dispose();
                    PhysicalMapCreator = null;
                }
                return;
            }
            Export(parent);
        }

        private void Export(IWin32Window parent)
        {
            EnsurePermissions();
            if (!IsExportAllowed(parent, PhysicalMapCreator))
            {
                return;
            }

            IServiceProviderSite site = PhysicalMapCreator as IServiceProviderSite;
            if (site != null)
            {
                site.ServiceProvider = Layer;
            }

            PhysicalMapCreator.AddLayer(Layer.LogicalLayer);
            PhysicalMapCreator.AddLayersComplete();

            PhysicalMapCreationArgs args = new PhysicalMapCreationArgs();
            GeographicArea area = Layer.GeographicArea;
            if (area != null)
            {
                args.VisibleArea = area.Viewport.Bounds;
                args.VisibleAreaCoordinateSystem = area.ProjectionSettings;
            }
            args.OverrideProviderSpecificProperties = OverrideProviderSpecificProperties;

            PhysicalMapCreator.Create(args);

            // A cancelled run must not look like a finished export.
            if (args.Cancelled)
            {
                throw new OperationCanceledException();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && PhysicalMapCreator != null)
            {
                PhysicalMapCreator.Dispose();
                PhysicalMapCreator = null;
            }
            base.Dispose(disposing);
        }
    }
}
