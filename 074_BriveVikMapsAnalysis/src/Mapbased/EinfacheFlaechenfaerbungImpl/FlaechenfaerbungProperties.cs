using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfaerbungImpl
{
	/// <summary>
	/// How a colour class is drawn on an area: filled, or only as a border in the class colour.
	/// </summary>
	[TypeConverter(typeof(AreaStylesConverter))]
	public enum AreaStyles
	{
		Filled,
		Border
	}

	/// <summary>Plain-text names of the area styles.</summary>
	public class AreaStylesConverter : KlartextTypeConverter
	{
		public AreaStylesConverter()
			: base(new object[] { AreaStyles.Filled, AreaStyles.Border },
				   new[] { EinfacheFlaechenfaerbungImpl_Resources.AreaStyles_Filled, EinfacheFlaechenfaerbungImpl_Resources.AreaStyles_Border })
		{
		}
	}

	/// <summary>
	/// Display settings of an area colouring: the area style and, for borders, the border width.
	/// Every change is reported with PropertyChanged; the analysis then repaints.
	/// </summary>
	[DefaultResourceClass(typeof(EinfacheFlaechenfaerbungImpl_Resources))]
	public class FlaechenfaerbungProperties : INotifyPropertyChanged, IXmlSerializable
	{
		private AreaStyles m_style = AreaStyles.Filled;
		private float m_borderWidth = 1f;

		static FlaechenfaerbungProperties()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(FlaechenfaerbungProperties));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>The component the settings refer to (the coloured layer); set by the editor.</summary>
		public BriveVik.WindowlessComponents.WindowlessComponent ReferenceComponent { get; set; }

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Flaechenstil", Order = 1)]
		public AreaStyles Style
		{
			get { return m_style; }
			set
			{
				if (m_style == value)
					return;
				m_style = value;
				OnPropertyChanged("Style");
			}
		}

		/// <summary>Width of the border in points (for AreaStyles.Border).</summary>
		[CategoryRes("Darstellung")]
		[LTPropertyRes("Randbreite", Order = 2, Condition = "IsBorderStyle")]
		public float BorderWidth
		{
			get { return m_borderWidth; }
			set
			{
				if (m_borderWidth == value)
					return;
				m_borderWidth = value;
				OnPropertyChanged("BorderWidth");
			}
		}

		[Browsable(false)]
		public bool IsBorderStyle
		{
			get { return m_style == AreaStyles.Border; }
		}

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#region IXmlSerializable

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			m_style = helper.GetEnumValue<AreaStyles>("Style", AreaStyles.Filled);
			m_borderWidth = helper.GetAttribute("BorderWidth", 1f);
			helper.ReadElements(null);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteEnumValue<AreaStyles>("Style", m_style);
			helper.WriteAttributeString("BorderWidth", m_borderWidth);
		}

		#endregion
	}

	/// <summary>
	/// Properties of the simple area colouring; they add nothing to FlaechenfaerbungProperties.
	/// </summary>
	[DefaultResourceClass(typeof(EinfacheFlaechenfaerbungImpl_Resources))]
	public class EinfacheFlaechenfaerbungProperties : FlaechenfaerbungProperties
	{
		static EinfacheFlaechenfaerbungProperties()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(EinfacheFlaechenfaerbungProperties));
		}
	}
}
