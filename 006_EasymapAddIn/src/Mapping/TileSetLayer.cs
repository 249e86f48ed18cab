/*
 * Exposes a raster tile set layer to the add-in: its connection string, whether the user edited
 * its style, and a JSON summary of both. It reads everything from the wrapped Component, cast to
 * EMSpecialRasterLayer and, for style data, further to TileSetRasterLayer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using Easymap.AddIn.Common;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace Easymap.AddIn.Mapping
{
    /// <summary>
    /// A class that offers access to a tileset layer.
    /// </summary>
	[ComVisible(true), 
     ClassInterface(ClassInterfaceType.None), 
     ComDefaultInterface(typeof(global::Easymap.AddIn.COM.IWindowlessComponent)),
     ComSourceInterfaces(
        typeof(global::Easymap.AddIn.COM.WindowlessComponentEvents),
        typeof(global::Easymap.AddIn.COM.LTComponentEvents))]
    public class TileSetLayer : WindowlessComponent, IGetJson
	{
        internal TileSetLayer()
		{
		}


        /// <exclude />
        internal EMSpecialRasterLayer TileSetRasterLayer
        {
            get
            {
				// The cast throws when Component is not an EMSpecialRasterLayer.
				return (EMSpecialRasterLayer)this.Component;
			}
		}
        #region string ConnectionString
        /// <summary>
        /// Gets the ConnectionString.
        /// </summary>
        /// <value>
        /// The ConnectionString.
        /// </value>
        public string ConnectionString
        {
            get { return this.TileSetRasterLayer.ConnectionString; }
        }
		#endregion
        #region bool IsStyleChanged
        /// <summary>
        /// Gets the IsStyleChanged.
        /// </summary>
        /// <value>
        /// The IsStyleChanged.
        /// </value>
        public bool IsStyleChanged
        {
            get { return ((TileSetRasterLayer)this.TileSetRasterLayer).IsStyleEditedByUser; }
        }
		#endregion

        public string GetJson(IDictionary<string, string> properties)
        {
            // A missing generator or empty text becomes the JSON literal null; any other text is
            // inserted verbatim, so it must already be valid JSON.
            var style = ((TileSetRasterLayer)this.TileSetRasterLayer).StyleGenerator?.TextRepresentation;
            if (String.IsNullOrEmpty(style))
                style = "null";
            // XmlConvert writes the flag as true or false, e.g. an edited layer without style
            // gives { "isStyleChanged": true, "style": null }.
            return $"{{ \"isStyleChanged\": {XmlConvert.ToString(IsStyleChanged)}, \"style\": " + style + $" }}";
        }
    }
}
