/*
 * Keeps the colour settings of a street map layer, moves them to and from the KERNELLib street
 * view through StreetLayerHelper, saves them as XML, and offers them as legend entries and
 * editable rows. SyncFromMapserver fills CategoriesCount, the inner and outer colour arrays and
 * the segment attribute settings from the view, and SyncToMapserver pushes the arrays back. The
 * row wrappers LineStyle and RoadEditorStyle each stand for one array entry in a property grid. On
 * WriteBack they assign a new array through the layer's setter, so a change event and a parent
 * redraw follow. Legend entries are LineStyle rows that draw a two-tone line scaled to the map
 * control's current scaling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Drawing;
using KERNELLib;
using BriveVik.Common.PropertyGrid;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Controls;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Collections;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Providers;
using System.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.TypeEditors;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.PTVConnector.mapserver.special
{
	[DefaultResourceClass(typeof(BriveVik.PTVConnector.mapserver.special.Special_Resources))]
	public class MapServerStreetLayer : MapServerLayer, IGeographicLegendEntriesProvider
	{
		#region ctor

		public MapServerStreetLayer()
		{
		}

		public MapServerStreetLayer(KERNELLib.ILayerView lv, KERNELLib.IMapControl mapControl)
			: base(lv, mapControl)
		{
		}
	
		/// <summary>
		/// Drops all legend subscribers before the base cleanup, so the disposed layer no longer
		/// holds or calls them.
		/// </summary>
		public override void Dispose()
		{
			LegendEntriesChanged = null;
			base.Dispose();
		}

        #endregion ctor

        #region Properties

        public bool IsStreetLayer
		{
			get { return m_layerView != null && m_layerView is IStreetView; }
		}
		
        /// <summary>
        /// Wraps the current layer view in a StreetLayerHelper and throws when the view is missing
        /// or is not an IStreetView. Callers therefore either check m_layerView first, as the sync
        /// methods and OnLayerViewChanged do, or catch the exception, as WriteXml does.
        /// </summary>
        private mapserver.special.FeatureProperties.StreetLayerHelper CreateLayerHelper() 
		{
			if (m_layerView == null)
			{
				throw new Exception("m_layerView darf nicht null sein");
			}
			
			IStreetView sv = m_layerView as IStreetView;
			if(sv == null)
			{
				throw new Exception("m_layerView muss ein IStreetView sein");
			}
			return new mapserver.special.FeatureProperties.StreetLayerHelper(sv);
		}

		/// <summary>
		/// Returns Transparent for a view that is not a street view. Otherwise it indexes the inner
		/// array when bInnen is true and the outer array when it is false, so nIndex must lie
		/// within that array's length.
		/// </summary>
		private Color GetStreetColor(int nIndex, bool bInnen)
		{
			if(!IsStreetLayer)
			{
				return Color.Transparent;
			}
			
			if(!bInnen)
			{
				return OuterColors[nIndex];
			}
			else
			{
				return InnerColors[nIndex];
			}
		}

		/// <summary>
		/// Writes one colour straight into the current array and only redraws the parent. Unlike
		/// the array setters, it raises no property change and does not invalidate synchronisation.
		/// </summary>
		private void SetStreetColor(int nIndex, Color c, bool bInnen, string publicPropName)
		{
			if(bInnen)
			{
				InnerColors[nIndex] = c;
			}
			else
			{
				OuterColors[nIndex] = c;
			}
			if(Parent != null)
			{
				Parent.Invalidate();
			}
		}
		
		/// <summary>
		/// The number of street categories the view reports. It is set directly, with no change
		/// event, by SyncFromMapserver, OnLayerViewChanged and ReadXml, and it is the loop bound of
		/// GetLegendEntries.
		/// </summary>
		private int m_nCategoriesCount;
		public int CategoriesCount
		{
			get { return m_nCategoriesCount;}
		}
		
		private Color[] m_outerColors;
		/// <summary>
		/// Outer line colour per street category index. The setter only sees whole-array
		/// assignments, because changing one element in place raises nothing; that is why
		/// LineStyle.WriteBack assigns a modified clone. Each assignment marks synchronisation
		/// invalid, reports the old and new arrays and redraws the parent.
		/// </summary>
		public Color[] OuterColors
		{
			get { return m_outerColors; }
			set
			{
				Color[] colBefore = m_outerColors;
				m_outerColors = value;
				InvalidateSynchronisation();
				RaisePropertyChanged("OuterColors", colBefore, value);
				if(Parent != null)
				{
					Parent.Invalidate();
				}
			}
		}
		
		private Color[] m_innerColors;		
		/// <summary>
		/// Inner line colour per category index, handled the same way as OuterColors.
		/// </summary>
		public Color[] InnerColors
		{
			get { return m_innerColors; }
			set
			{
				Color[] colBefore = m_innerColors;
				m_innerColors = value;
				InvalidateSynchronisation();
				RaisePropertyChanged("InnerColors", colBefore, value);
				if(Parent != null)
				{
					Parent.Invalidate();
				}
			}
		}

        #endregion Properties

        #region class RoadEditorStyle
		
		private SegmentAttributeDisplaySetting[] m_segmentAttributeDisplaySettings;

		/// <summary>
		/// Holds, for each segment attribute code, whether segments with that attribute are shown
		/// and in which colour. Like the colour arrays, it is replaced as a whole, so
		/// RoadEditorStyle.WriteBack assigns a clone to get the change event.
		/// </summary>
		public SegmentAttributeDisplaySetting[] SegmentAttributeDisplaySettings
		{
			get { return m_segmentAttributeDisplaySettings; }
			set
			{
				SegmentAttributeDisplaySetting[] before = m_segmentAttributeDisplaySettings;
				m_segmentAttributeDisplaySettings = value;
				InvalidateSynchronisation();
				RaisePropertyChanged("SegmentAttributeDisplaySettings", before, value);
				if (Parent != null)
				{
					Parent.Invalidate();
				}
			}
		}

		/// <summary>
		/// Lets a caller push a row wrapper's edits back into the owning layer after a property
		/// grid has changed them.
		/// </summary>
		public interface IHasWriteBack
		{
			void WriteBack();
		}

		/// <summary>
		/// Property grid row for one entry of SegmentAttributeDisplaySettings, identified by its
		/// array index. The setting is a class and Array.Clone is shallow, so m_setting is the same
		/// object as the layer's element and edits reach it at once. WriteBack then mainly routes a
		/// new array through the layer setter, so that the change event and the redraw happen.
		/// </summary>
		[DefaultResourceClass(typeof(Special_Resources))]
		public class RoadEditorStyle : IHasWriteBack, INotifyPropertyChanged
		{
			protected MapServerStreetLayer m_mssl;
			protected SegmentAttributeDisplaySetting m_setting;

			/// <summary>
			/// the index in the SegmentAttributeDisplaySettings array
			/// </summary>
			protected int m_nArrayIndex;

			/// <summary>
			/// n must be a valid index into the layer's current SegmentAttributeDisplaySettings; a
			/// null array or an index out of range throws here.
			/// </summary>
			public RoadEditorStyle(MapServerStreetLayer mssl, int n)
			{
				this.m_mssl = mssl;
				this.m_nArrayIndex = n;
				this.m_setting = mssl.SegmentAttributeDisplaySettings[n];
			}

			/// <summary>
			/// Runs once, when the type is first used, and registers it with
			/// LtPropertySpecTypeDescriptionProvider before any instance is shown.
			/// </summary>
			static RoadEditorStyle()
			{
				LtPropertySpecTypeDescriptionProvider.Register(typeof(MapServerStreetLayer.RoadEditorStyle));
			}

			#region IHasWriteBack Members

			public void WriteBack()
			{
				MapServerStreetLayer.SegmentAttributeDisplaySetting[] newSettings = (MapServerStreetLayer.SegmentAttributeDisplaySetting[])m_mssl.SegmentAttributeDisplaySettings.Clone();
				newSettings[m_nArrayIndex] = m_setting;
				m_mssl.SegmentAttributeDisplaySettings = newSettings;
			}

			#endregion

			#region properties
			
			/// <summary>
			/// Despite its name, this property reads and writes the setting's Visible flag.
			/// Assigning the value it already has returns early, so no change event fires.
			/// </summary>
			[CategoryRes("Allgemein")]
			[LTPropertyRes("Sichtbarkeit", Order = 1)]
			[TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolVisibleTypeConverter))]
			public bool InnerColor
			{
				get { return m_setting.Visible; }
				set
				{
					if (InnerColor == value)
						return;

					m_setting.Visible = value;
					RaisePropertyChange("InnerColor");
				}
			}
			
			/// <summary>
			/// Maps to the setting's DisplayColor and is edited with a colour drop-down that offers
			/// no transparency; an unchanged value raises nothing.
			/// </summary>
			[CategoryRes("Allgemein")]
			[LTPropertyRes("Farbe", Order = 1)]
			[TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
			[Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
			
			public Color OuterColor
			{
				get { return m_setting.DisplayColor; }
				set
				{
					if (OuterColor == value)
						return;

					m_setting.DisplayColor = value;
					RaisePropertyChange("OuterColor");

				}
			}
			
			/// <summary>
			/// Gives resource text for the five segment attribute codes handled here. Any other
			/// code yields the unknown-street text, followed in parentheses by the category label
			/// and the code as string.Format renders the enum value.
			/// </summary>
			public string Name
			{				
				get
				{
					switch (m_setting.SegmentCode)
					{
						case ESegmentAttributeCode.esegmentattrfreeForDelivery:
							return Special_Resources.TextEsacFreeForDelivery;
						case ESegmentAttributeCode.esegmentattrfreeForEmergency:
							return Special_Resources.TextEsacFreeForEmergency;
						case ESegmentAttributeCode.esegmentattrblockedInWinter:
							return Special_Resources.TextEsacBlockedInWinter;
						case ESegmentAttributeCode.esegmentattrresidentialAccessCar:
							return Special_Resources.TextEsacResidentialCar;
						case ESegmentAttributeCode.esegmentattrresidentialAccessTruck:
							return Special_Resources.TextEsacResidentialTruck;
						default:
							return string.Format("{0} ({1} {2})", Street_Types.STREET_UNKNOWN, Special_Resources.Kategorie, m_setting.SegmentCode);
					}
				}
			}

			#endregion

			public override string ToString()
			{
				return Name;
			}

			public event PropertyChangedEventHandler PropertyChanged;
			
			private void RaisePropertyChange(string propName)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(propName));
				}
			}
		}

		/// <summary>
		/// Property grid row, and legend base class, for one street category. It copies that
		/// category's inner and outer colour from the layer into its own fields, so edits leave the
		/// layer unchanged until WriteBack.
		/// </summary>
		[DefaultResourceClass(typeof(Special_Resources))]
		public class LineStyle : IHasWriteBack, INotifyPropertyChanged
		{
			protected MapServerStreetLayer m_mssl;
			protected int m_nStreetCategory;
			private Color m_innerColor;
			private Color m_outerColor;

			/// <summary>
			/// nStreetCategory is used directly as the index into both colour arrays, so it must be
			/// below their length.
			/// </summary>
			public LineStyle(MapServerStreetLayer mssl, int nStreetCategory)
			{
				this.m_mssl = mssl;
				this.m_nStreetCategory = nStreetCategory;
				this.m_innerColor = m_mssl.InnerColors[nStreetCategory];
				this.m_outerColor = m_mssl.OuterColors[nStreetCategory];
			}
			
			static LineStyle()
			{
				LtPropertySpecTypeDescriptionProvider.Register(typeof(LineStyle));
			}

			/// <summary>
			/// Assigns a fresh clone of each array with this category replaced. These are two
			/// separate assignments, so listeners see two property changes and the parent is
			/// invalidated twice.
			/// </summary>
			public void WriteBack()
			{
				Color[] newINnerColors = (Color[])m_mssl.InnerColors.Clone();
				newINnerColors[m_nStreetCategory] = this.m_innerColor;
				m_mssl.InnerColors = newINnerColors;

				Color[] newOuterColors = (Color[])m_mssl.OuterColors.Clone();
				newOuterColors[m_nStreetCategory] = this.m_outerColor;
				m_mssl.OuterColors = newOuterColors;
			}
			
			#region properties

			[CategoryRes("Allgemein")]
			[LTPropertyRes("FarbeDerInnenlinie", Order = 1)]
			[TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
			[Editor(typeof(ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
			public Color InnerColor
			{
				get { return m_innerColor; }
				set
				{
					if(InnerColor == value)
						return;
					
					m_innerColor = value;
					RaisePropertyChange("InnerColor");

				}
			}

			[CategoryRes("Allgemein")]
			[LTPropertyRes("FarbeDerAussenlinie", Order = 1)]
			[TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
			[Editor(typeof(ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
			public Color OuterColor
			{
				get { return m_outerColor; }
				set
				{
					if (OuterColor == value)
						return;

					m_outerColor = value;
					RaisePropertyChange("OuterColor");

				}
			}

			/// <summary>
			/// Maps categories 1 to 10 to street type texts; 0 and any value outside that range
			/// give the unknown text.
			/// </summary>
			public string Name
			{
				get
				{
					switch (m_nStreetCategory)
					{
						case 1:
							return Street_Types.STREET_MOTORWAY;
						case 2:
							return Street_Types.STREET_DOUBLE;
						case 3:
							return Street_Types.STREET_SINGLE;
						case 4:
							return Street_Types.STREET_DISTRICT;
						case 5:
							return Street_Types.STREET_COUNTRY;
						case 6:
							return Street_Types.STREET_TOWN;
						case 7:
							return Street_Types.STREET_FERRY;
						case 8:
							return Street_Types.STREET_UNSPECIFIED;
						case 9:
							return Street_Types.STREET_PEDESTRIAN;
						case 10:
							return Street_Types.STREET_PATHS;
					}
					return Street_Types.STREET_UNKNOWN;
				}
			}
			public int StreetCategory
			{
				get { return m_nStreetCategory; }
			}

			#endregion

			public override string ToString()
			{
				return Name;
			}

			/// <summary>
			/// Relative line thickness per category, used for the legend symbol. For example,
			/// motorway (1) is 10, ferry and unspecified (7 and 8) are 1, and any other category
			/// falls back to 1.
			/// </summary>
			protected float RelativeWeight
			{
				get
				{
					switch (m_nStreetCategory)
					{
						case 1:
							return 10;
						case 2:
							return 6;
						case 3:
							return 5;
						case 4:
							return 5;
						case 5:
							return 4;
						case 6:
							return 3;
						case 7:
							return 1;
						case 8:
							return 1;
						case 9:
							return 2;
						case 10:
							return 2;
					}
					return 1;
				}
			}

			#region INotifyPropertyChanged Members

			public event PropertyChangedEventHandler PropertyChanged;
			
			private void RaisePropertyChange(string propName)
			{
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(propName));
				}
			}

			#endregion
		}

		/// <summary>
		/// Display state of one segment attribute. In XML, the code and the visibility are written
		/// as attributes and the colour as a child element.
		/// </summary>
		public class SegmentAttributeDisplaySetting : IXmlSerializable
		{
			public ESegmentAttributeCode SegmentCode { get; set; }
			public bool Visible { get; set; }
			public Color DisplayColor { get; set; }

			#region IXmlSerializable Members

			public XmlSchema GetSchema()
			{
				return null;
			}

			/// <summary>
			/// Missing attributes default to code 0 and visible. The colour is applied through a
			/// callback registered before ReadElements walks the child elements, so it is only set
			/// if a DisplayColor element is present.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
				SegmentCode = (ESegmentAttributeCode)helper.GetAttribute("SegmentCode", 0);
				Visible = helper.GetAttribute("Visible", true);
				helper.ReadDelayed("DisplayColor", c => this.DisplayColor = c);
				helper.ReadElements(null);
			}

			/// <summary>
			/// The attributes are written before any element, which XmlWriter requires.
			/// </summary>
			public void WriteXml(XmlWriter writer)
			{
				LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
				helper.WriteAttributeString("SegmentCode", (int)SegmentCode);
				helper.WriteAttributeString("Visible", Visible);
				helper.WriteBaseClass(null);
				helper.Write("DisplayColor", DisplayColor);
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// Fills SegmentAttributeDisplaySettings from the view only while it is null, so any
		/// existing array is kept, even an empty one. It throws through CreateLayerHelper when no
		/// street view is set.
		/// </summary>
		internal void IntlCalcMissingSegmentAttributeDisplaySettings()
		{
			if (SegmentAttributeDisplaySettings != null)
				return;

			mapserver.special.FeatureProperties.StreetLayerHelper slh = CreateLayerHelper();
			SegmentAttributeDisplaySettings = slh.GetSegmentAttributeSettings();
		}

		/// <summary>
		/// Pulls all values from the view after the base sync; without a view it stops and keeps
		/// the current values. The count is stored directly, while each of the three array
		/// assignments raises a change event and redraws the parent.
		/// </summary>
		public override void SyncFromMapserver()
		{
			base.SyncFromMapserver();

			if(m_layerView == null)
				return;

			mapserver.special.FeatureProperties.StreetLayerHelper slh = CreateLayerHelper();

			m_nCategoriesCount = slh.GetNumColors();
			InnerColors = slh.GetInnerColors();
			OuterColors = slh.GetOuterColors();
			SegmentAttributeDisplaySettings = slh.GetSegmentAttributeSettings();
		}

        /// <summary>
        /// Pushes the inner colours, the outer colours and the segment settings to the view in that
        /// order; CategoriesCount is not written back.
        /// </summary>
        public override void SyncToMapserver()
        {
            base.SyncToMapserver();

            if (m_layerView == null)
                return;

            mapserver.special.FeatureProperties.StreetLayerHelper slh = CreateLayerHelper();

            slh.SetInnerColors(InnerColors);
            slh.SetOuterColors(OuterColors);
            slh.SetSegmentAttributeSettings(SegmentAttributeDisplaySettings);
        }

	    /// <summary>
	    /// A newly created layer starts with every segment attribute overlay hidden. The flags are
	    /// changed on the existing objects, so no property change is raised.
	    /// </summary>
	    public override void AfterInitNewLayer()
		{
			base.AfterInitNewLayer();

			if (SegmentAttributeDisplaySettings != null)
			{
				foreach(SegmentAttributeDisplaySetting segmentAttributeDisplaySetting in SegmentAttributeDisplaySettings)
				{
					segmentAttributeDisplaySetting.Visible = false;
				}
			}
		}

		/// <summary>
		/// Only the category count is taken from a new view here; the colours are left for
		/// SyncFromMapserver.
		/// </summary>
		protected override void OnLayerViewChanged()
		{
			base.OnLayerViewChanged();

			if (m_layerView == null)
				return;

			if (m_nCategoriesCount > 0)
				return; //wir setzen unseren eigen Parameter nicht zurück, wenn sich die LayerView ändert.

			mapserver.special.FeatureProperties.StreetLayerHelper slh = CreateLayerHelper();

			m_nCategoriesCount = slh.GetNumColors();
		}

		#region xml writing

		/// <summary>
		/// Writes the count as an attribute first, then the base content, then the arrays wrapped
		/// in NotifyingColorCollection. The try block starts after the base content. A failure
		/// there, such as CreateLayerHelper throwing for a missing or non-street view, is reported,
		/// and the output keeps whatever was already written instead of the whole save failing.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("CategoriesCount", m_nCategoriesCount);
			helper.WriteBaseClass(base.WriteXml);

			try
			{
				if (InnerColors != null)
				{
					BriveVik.Common.Graphics.Collections.NotifyingColorCollection innerColors = new BriveVik.Common.Graphics.Collections.NotifyingColorCollection();
					innerColors.AddRange(InnerColors);
					helper.Write("InnerColors", innerColors);
				}
				if (OuterColors != null)
				{
					BriveVik.Common.Graphics.Collections.NotifyingColorCollection outerColors = new BriveVik.Common.Graphics.Collections.NotifyingColorCollection();
					outerColors.AddRange(OuterColors);
					helper.Write("OuterColors", outerColors);
				}

				// Fills in the settings from the view if none exist yet, so a layer saved before
				// any sync still stores them.
				this.IntlCalcMissingSegmentAttributeDisplaySettings();
				NotifyingCollection<SegmentAttributeDisplaySetting> seg = new NotifyingCollection<SegmentAttributeDisplaySetting>();
				if (SegmentAttributeDisplaySettings != null)
				{
					seg.AddRange(SegmentAttributeDisplaySettings);
					LTXmlWriterHelper.WriteOptions options = new LTXmlWriterHelper.WriteOptions();
					options.IgnoreTypeError = true;  //wir erbens schräg. Das brauchen wir nicht zu schreiben.
					helper.Write("SegmentAttributeDisplaySettings", seg, options);
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex);
			}

		}

		/// <summary>
		/// Reads the count from its attribute, giving 0 when it is absent, before ReadElements
		/// consumes the element and passes base content to base.ReadXml. The named collections are
		/// fetched afterwards. A missing part leaves the current array untouched, and a present
		/// part is assigned through its setter.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			m_nCategoriesCount = helper.GetAttribute("CategoriesCount", 0);

			helper.ReadElements(base.ReadXml);
			BriveVik.Common.Graphics.Collections.NotifyingColorCollection innerColors = (BriveVik.Common.Graphics.Collections.NotifyingColorCollection)helper.Read("InnerColors");
			if (innerColors != null)
			{
				InnerColors = innerColors.ToArray();
			}
			BriveVik.Common.Graphics.Collections.NotifyingColorCollection outerColors = (BriveVik.Common.Graphics.Collections.NotifyingColorCollection)helper.Read("OuterColors");
			if (outerColors != null)
			{
				OuterColors = outerColors.ToArray();
			}

			NotifyingCollection<SegmentAttributeDisplaySetting> seg = (NotifyingCollection<SegmentAttributeDisplaySetting>)helper.Read("SegmentAttributeDisplaySettings");
			if (seg != null)
				SegmentAttributeDisplaySettings = seg.ToArray();


		}

		#endregion

        #region IGeographicLegendEntriesProvider Members

        /// <summary>
        /// Builds a LineStyle-based entry for each index from 0 to CategoriesCount − 1 and skips 0
        /// and 8. For example, with 11 categories the result holds 1 to 7, 9 and 10, which is nine
        /// entries.
        /// </summary>
        public IGeographicLegendEntry[] GetLegendEntries(LegendEntryType t)
        {
            List<IGeographicLegendEntry> lst = new List<IGeographicLegendEntry>();
            for (int i = 0; i < this.CategoriesCount; i++)
            {
                MapServerStreetLayerLegendEntry entry = new MapServerStreetLayerLegendEntry(this, i);
                if (entry.StreetCategory == 0)
                    continue;  //das ist der default
                if (entry.StreetCategory == 8)
                    continue; //nicht vorhanden		   

                lst.Add(entry);
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Rebuilds the whole list and searches it linearly. The IDs are boxed int categories, so
        /// Object.Equals matches only an int entryId: an int 3 finds category 3, while a long 3
        /// returns null.
        /// </summary>
        public IGeographicLegendEntry GetLegendEntry(object entryId)
        {
            IGeographicLegendEntry[] entries = this.GetLegendEntries(LegendEntryType.eletCategory);

            foreach (IGeographicLegendEntry entry in entries)
            {
                if (Object.Equals(entry.ID, entryId))
                    return entry;
            }
            return null;
        }

        public event EventHandler LegendEntriesChanged;

        /// <summary>
        /// Legend symbol for one street category. It reuses LineStyle's colours, name and relative
        /// weight, and its ID is the category number.
        /// </summary>
        private class MapServerStreetLayerLegendEntry : LineStyle, IGeographicLegendEntry
        {
            public MapServerStreetLayerLegendEntry(MapServerStreetLayer mssl, int nStreetCategory)
                : base(mssl, nStreetCategory)
            { }

            #region IGeographicLegendEntry Members

            object IGeographicLegendEntry.ID
            {
                get { return this.StreetCategory; }
            }

            string IGeographicLegendEntry.Text
            {
                get { return this.ToString(); }
            }

            /// <summary>
            /// Draws two horizontal lines through the middle of frt: the outer colour at full
            /// width, then the inner colour 2 units narrower on top, which leaves an outer border.
            /// The width is RelativeWeight × 3 × √(1/scaling), divided by the absolute x scale of
            /// the current transform. For example, a motorway (weight 10) at scaling 4 with no
            /// stretch gives 10 × 3 × 0.5 = 15 outer and 13 inner. Without a
            /// PTVMapserverRasterLayer parent, nothing is drawn.
            /// </summary>
            void IGeographicLegendEntry.Draw(BriveVik.Maps.Providers.DrawArgs drawArgs, BriveVik.Drawing.RectangleF frt, float fScale)
            {
                BriveVik.Drawing.IGraphics g = drawArgs.Graphics;
                PTVMapserverRasterLayer ptvMapserverRasterLayer = this.m_mssl.Parent as PTVMapserverRasterLayer;
                if (ptvMapserverRasterLayer == null)
                    return;  //nur wenn wir eine Parent haben, können wir skalieren.

                double scale = ptvMapserverRasterLayer.PTVMapserverRasterProvider.MapControl.Scaling;
                float temp = (float)Math.Sqrt(1 / (double)scale);

                float outerWeight = this.RelativeWeight * 3 * temp;

                float stretch = Math.Abs(g.Transform.Elements[0]);

                var outerWeightScaled = outerWeight;
                var outerWeightAdjusted = outerWeightScaled / stretch;
                // Clamped at 0, so an outer width below 2 never yields a negative inner width.
                var innerWeightAdjusted = Math.Max(0, (outerWeightScaled - 2)) / stretch;

				// One pen draws both lines: first with the outer colour and width, then narrowed
				// and recoloured for the inner line.
				Pen innerPen = new Pen(this.OuterColor, outerWeightAdjusted);

                float y = frt.Top + frt.Height / 2;
                g.DrawLine(innerPen, frt.Left, y, frt.Right, y);

                innerPen.Width = innerWeightAdjusted;
                innerPen.Color = this.InnerColor;
                g.DrawLine(innerPen, frt.Left, y, frt.Right, y);
            }

            #endregion
        }
        #endregion
    }
}
