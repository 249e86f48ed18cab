using System;
using System.IO;

using BriveVik.Common.Collections;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Export.Kartenexport
{
    /// <summary>
    /// Exports one geographic layer into a map file through the map creator of the format that
    /// the file name's extension selects. The visible area and the projection of the layer's
    /// geographic area are handed to the creator.
    /// </summary>
    internal class EMCommandExportGeographicLayer : Command
    {
        public EMCommandExportGeographicLayer(GeographicLayer layer)
            : base("Kartenebene exportieren")
        {
            Layer = layer ?? throw new ArgumentNullException(nameof(layer));
        }

        /// <summary>
        /// The layer that is exported.
        /// </summary>
        public GeographicLayer Layer { get; private set; }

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

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Visible = true;
            Enabled = Layer.LogicalLayer != null && PhysicalMapCreator != null;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (PhysicalMapCreator == null)
            {
                throw new InvalidOperationException("Kein Kartenformat für den Export gewählt.");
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
