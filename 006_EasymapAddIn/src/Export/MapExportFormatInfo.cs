/*
 * Base for exports that write map layers to spatial data files. It owns the MapLayers collection
 * and the Document. Subclasses supply the physical map creator and DoExport, which casts every
 * item in MapLayers to Mapping.MapLayer.
 */
using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using EasymapAddInCOM = Easymap.AddIn.COM;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Creation;
using SHPCreators = BriveVik.Maps.Providers.SHP.Physical.Creation;
using MSOLib = BriveVik.Easymap.MSOfficeInterop;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.SHP.Physical;

namespace Easymap.AddIn.Export
{
    /// <summary>
    /// A base class for map exportformats.
    /// </summary>
	[ComVisible(false)]
    public abstract class MapExportFormatInfo : BaseObject
	{
        #region Constructor
        internal MapExportFormatInfo(Document document)
        {
            Document = document;
            MapLayers = new LTComponentArrayWriteable();
            // The handler runs for each added item and rejects anything that is not a
            // Mapping.MapLayer by throwing, which keeps the casts in DoExport valid.
            MapLayers.ItemAdding += MapLayers_ItemAdding;
        }
		#endregion

		internal virtual void MapLayers_ItemAdding(object sender, LTComponentArrayWriteable.ItemAddedEventArgs e)
		{
			if (!(e.Item is Mapping.MapLayer))
				throw new ArgumentOutOfRangeException("Item must be of type Easymap.AddIn.Mapping.MapLayer");
		}

        	internal abstract void DoExport();
        /// <summary>
        /// Subclasses return their concrete creator here; their DoExport tests it for
        /// IServiceProviderSite through this property.
        /// </summary>
        protected abstract IPhysicalMapCreator PhysicalMapCreator { get; }

		protected Document Document { get; private set; }
        #region LTComponentArrayWriteable MapLayers
        /// <summary>
        /// Gets or sets the MapLayers.
        /// </summary>
        /// <value>
        /// The MapLayers.
        /// </value>
        public LTComponentArrayWriteable MapLayers { get; private set; }
        #endregion

    }
}
