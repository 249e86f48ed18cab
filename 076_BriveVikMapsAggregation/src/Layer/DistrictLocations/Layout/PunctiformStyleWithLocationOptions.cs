/*
 * Point style for district locations that adds a color mode. The mode chooses district colors (the
 * default) or one fixed color, and the brush can be edited only in fixed-color mode. ColorMode
 * raises changing and changed events only around a real change and is copied by Clone. In XML it
 * is read and written before the base content.
 */
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;

namespace BriveVik.Maps.Aggregation.Layer.DistrictLocations.Layout
{
	[DefaultResourceClass(typeof(Layer_Resources))]
	public class PunctiformStyleWithLocationOptions : BasicPunctiformStyle
	{
		public class ColorModesTypeConverter: KlartextTypeConverter
		{
			/// <summary>
			/// Pairs each enum value with display text from the resources by position, so both
			/// arrays must stay in the same order.
			/// </summary>
			public ColorModesTypeConverter()
				:base(
					new object[]
						{
							ColorModes.UseDistrictColors,
							ColorModes.UseFixColor
						},
					new string[]
						{
							Layer_Resources.FarbenDerDistrikte,
							Layer_Resources.EinheitlicheFarbe
						}
				)
			{
			}
		}

		static PunctiformStyleWithLocationOptions()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(PunctiformStyleWithLocationOptions));
		}

		public override object Clone()
		{
			PunctiformStyleWithLocationOptions? ret = base.Clone() as PunctiformStyleWithLocationOptions;
			// The base clone does not know the color mode, so it is copied here.
			ret.ColorMode=this.ColorMode;
			return ret;
		}

		#region stylingKram
		protected override bool AllowEditBrush
		{
			get
			{
				// In district-color mode the brush comes from the districts, so it is not offered
				// for editing.
				return ColorMode==ColorModes.UseFixColor;
			}
		}

		public enum ColorModes{UseDistrictColors, UseFixColor};
		ColorModes m_colorMode=ColorModes.UseDistrictColors;

		[CategoryDarstellung]
		[LTPropertyRes("Farbsystem", Order=1)]
		[TypeConverter(typeof(ColorModesTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public ColorModes ColorMode 
		{
			get
			{
				return m_colorMode;
			}
			set
			{
				// Setting the current value raises no events.
				if(m_colorMode==value)
					return;
				RaisePropertyChanging("ColorMode");
				m_colorMode = value;
				RaisePropertyChanged("ColorMode");
			}
		}
		#endregion

		public override void ReadXml(System.Xml.XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// Read before the base elements; WriteXml writes it ahead of the base class in the
			// same order.
			m_colorMode = helper.GetEnumValue<ColorModes>("ColorMode");
			helper.ReadElements(base.ReadXml);
		}
		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteEnumValue<ColorModes>("ColorMode", m_colorMode);
			helper.WriteBaseClass(base.WriteXml);
		}
	}
}
