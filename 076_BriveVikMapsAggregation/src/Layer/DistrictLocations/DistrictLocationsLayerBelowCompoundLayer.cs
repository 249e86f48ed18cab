/*
 * Extends the location point layer with a labelling anchor that says around which basic text
 * position a label should float. The anchor defaults to Top and is edited in the property grid
 * through an anchor-style editor and type converter. The value is only stored; nothing in this
 * class reads it back.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Xml;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Aggregation.Elements.DistrictLocations;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Layer.Helper;

namespace BriveVik.Maps.Aggregation.Layer.DistrictLocations
{
	[DefaultResourceClass(typeof(Layer_Resources))]
	public class DistrictLocationsLayerBelowCompoundLayer: DistrictLocationsLayer
	{
		static DistrictLocationsLayerBelowCompoundLayer()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(DistrictLocationsLayerBelowCompoundLayer));
		}

		/// <summary>
		/// Starts at Top, matching the anchor the location text layers give their styles.
		/// </summary>
		AnchorStyles m_labellingAnchor=AnchorStyles.Top;

		public DistrictLocationsLayerBelowCompoundLayer()
		{
		}

		/// <summary>
		/// Um welche Grundstellung des Textes herum der Text schweben soll.
		/// </summary>
		[CategoryAllgemein]
		[PropertyAnchorStyle]
		[Editor(typeof(AnchorStylesEditor),typeof(LTTypeEditor))]
		[TypeConverter(typeof(AnchorStylesTypeConverter))]
		public AnchorStyles LabellingAnchor
		{ 
			// Plain storage: unlike the style's ColorMode, setting this raises no change
			// notification.
			get { return m_labellingAnchor; } 
			set { m_labellingAnchor=value; } 
		}
	}
}
