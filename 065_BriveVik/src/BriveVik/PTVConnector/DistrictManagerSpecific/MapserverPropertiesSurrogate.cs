/*
 * Wraps one PTVMapserverRasterLayer so a property grid can show a chosen subset of its settings.
 * Every property reads and writes straight through to the wrapped layer, so edits reach the layer
 * at once and nothing is cached here. Before any instance or static member is used, the static
 * constructor runs Initializer.Initialize and then registers this type with
 * LtPropertySpecTypeDescriptionProvider. The category and label attributes name keys of
 * MapServerPropertiesSurrogate_Resources.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;

namespace BriveVik.PTVConnector.DistrictManagerSpecific
{
	[DefaultResourceClass(typeof(MapServerPropertiesSurrogate_Resources))]
	public class MapServerPropertiesSurrogate
	{
		private PTVMapserverRasterLayer m_msrl;

		/// <summary>
		/// There is no null check here: with a null layer, the first property access throws
		/// NullReferenceException.
		/// </summary>
		public MapServerPropertiesSurrogate(PTVMapserverRasterLayer msrl)
		{
			m_msrl = msrl;
		}

		static MapServerPropertiesSurrogate()
		{
			Initializer.Initialize();
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MapServerPropertiesSurrogate));
		}

		[CategoryRes(@"Allgemein")]
		[LTPropertyRes(@"Karte")]
		[Editor(typeof(MapIniFileEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
		public string DataDictionary
		{
			get { return this.m_msrl.DataDictionary; }
			set { this.m_msrl.DataDictionary = value; }
		}

		[CategoryRes(@"Inhalt")]
		[LTPropertyRes(@"Inhalt")]
		[TypeConverter(typeof(ServerBmpSizeCalculationModesTypeConverter))]
		public ServerBmpSizeCalculationModes ServerBmpSizeCalculation
		{
			get { return this.m_msrl.ServerBmpSizeCalculation; }
			set { this.m_msrl.ServerBmpSizeCalculation = value; }
		}

		/// <summary>
		/// Has no display attributes; it serves as the Condition that the two tile count properties
		/// below refer to.
		/// </summary>
		public bool UseManualTiles
		{
			get { return this.m_msrl.UseManualTiles; }
		}

		[CategoryRes(@"Kachelung")]
		[LTPropertyRes(@"KachelnProZeile", Condition = "UseManualTiles")]
		public int _TilesX
		{
			get { return this.m_msrl._TilesX; }
			set { this.m_msrl._TilesX = value; }
		}

		[CategoryRes(@"Kachelung")]
		[LTPropertyRes(@"KachelnProSpalte", Condition = "UseManualTiles")]
		public int _TilesY
		{
			get { return this.m_msrl._TilesY; }
			set { this.m_msrl._TilesY = value; }
		}

		/// <summary>
		/// RefreshProperties.All makes the grid re-read every property after a change, so the
		/// UseManualTiles condition on the tile counts is evaluated again.
		/// </summary>
		[CategoryRes(@"Kachelung")]
		[LTPropertyRes(@"KachelnAutomatischBerechnen")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool UseTileCalculation
		{
			get { return this.m_msrl.UseTileCalculation; }
			set { this.m_msrl.UseTileCalculation = value; }
		}

		[CategoryRes(@"Qualitaet")]
		[LTPropertyRes(@"Druck")]
		[TypeConverter(typeof(ImageProcessingOptionsTypeConverter))]
		public ImageProcessingOptions PrintImageProcessingOptions
		{
			get { return this.m_msrl.PrintImageProcessingOptions; }
			set { this.m_msrl.PrintImageProcessingOptions = value; }
		}

		[CategoryRes(@"Qualitaet")]
		[LTPropertyRes(@"Bildschirm")]
		[TypeConverter(typeof(ScreenImageProcessingOptionsTypeConverter))]
		public ScreenImageProcessingOptions ScreenImageProcessingOptions
		{
			get { return this.m_msrl.ScreenImageProcessingOptions; }
			set { this.m_msrl.ScreenImageProcessingOptions = value; }

		}
	}
}
