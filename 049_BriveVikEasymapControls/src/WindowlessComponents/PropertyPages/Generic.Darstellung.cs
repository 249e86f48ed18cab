/*
 * Exposes an EMImageElement to the property grid, with each property reading from or writing
 * straight to the wrapped element, so edits take effect at once and nothing is buffered. The
 * attributes set each row's category, resource caption, order, editor and converter. The static
 * constructor registers the type with the LtPropertySpec description provider so that those
 * attributes are read. Border and shadow are stored as pens, so changing the colour or the width
 * builds a new pen that keeps the other value. Widths are shown in points but stored in the
 * parent's layout coordinates.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Imaging;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GenericDarstellung;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
	[DefaultResourceClass(typeof(PropertyPages_Resources))]
	public class ImageElementSurrogateEinstellungen : IWindowlessComponentSurrogate
	{
		
		EMImageElement m_ie;
		
		/// <summary>
		/// Runs once before the type is first used, so the registration is in place before any grid
		/// asks for the properties.
		/// </summary>
		static ImageElementSurrogateEinstellungen()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(ImageElementSurrogateEinstellungen));
 		}
		
		public ImageElementSurrogateEinstellungen(EMImageElement ie)
		{
			m_ie = ie;
		}
		
		[CategoryQuelle]
        [LTPropertyRes("Grafikdatei", Order = 10)]
        [Editor(typeof(ImageSourceEditor),typeof(LTTypeEditor))] 
		[RefreshProperties(RefreshProperties.All)]
		public string ImgSource {
			get {
				return m_ie.ImageSource;
			}
			set {
				m_ie.ImageSource = value;
			}
		}

		[CategoryQuelle]
		[LTPropertyRes("GrafikEinbetten", Order = 11)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool EmbedImage {
			get {
				return m_ie.EmbedImage;
			}
			set {
				m_ie.EmbedImage = value;
			}
		}
		
		/// <summary>
		/// True only while the loaded image is an IMetafile; ColorTo names it as its Condition.
		/// </summary>
		public bool ShowFarbersetzung {
			get {
				return m_ie.Img is IMetafile;
			}
		}

		
		public Color ColorFrom {
			get {
				return m_ie.ColorFrom;
			}
			set {
				m_ie.ColorFrom = value;
			}
		}
		/// <summary>
		/// Offered only when the ShowFarbersetzung condition holds, which means only for metafile
		/// images.
		/// </summary>
		[CategoryDarstellungUnwichtig]
        [LTPropertyRes("Farbe",Order=32, Condition = "ShowFarbersetzung")]
        [Editor(typeof(ColorDropDownNoTransparencyEditor),
					typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public Color ColorTo {
			get {
				return m_ie.ColorTo;
			}
			set {
				m_ie.ColorTo = value;
			}
		}

		[CategoryDarstellungUnwichtig]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[LTPropertyRes("VerzerrungenErlauben", Order = 33)]
		public bool AllowAnisotropicScaling {
			get {
				return m_ie.AllowAnisotropicScaling;
			}
			set {
				m_ie.AllowAnisotropicScaling = value;
			}
		}

		[CategoryRahmen]
        [LTPropertyRes("Farbe",Order=41)]
        [Editor(typeof(ColorDropDownEditor),
					typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public virtual Color BorderColor {
			get {
				return m_ie.Border.Color;
			}
			set {
				// A new Pen replaces the border so the old width is kept while only the colour
				// changes; the existing Pen is never modified.
				m_ie.Border = new Pen(value,m_ie.Border.Width);
			}
		}

		[CategoryRahmen]
        [LTPropertyRes("Breite",Order=42)]
		[TypeConverter(typeof(SizeFloatConverterPt0AsHaarlinie))]
        [Editor(typeof(LineWidthEditorPt0AsHaarlinie),
					typeof(LTTypeEditor))]
		public virtual float BorderWidth {
			get {
				// Converts the pen width from the parent's layout coordinates into points for
				// display; the setter converts back the other way.
				return LayoutMetricHelper.GetCoordsDistanceInPoints(m_ie.Border.Width,m_ie.Parent);
			}
			set {
				// Negative widths throw before any pen is built, so the border stays unchanged;
				// zero is accepted.
				if (value<0)
					throw new ArgumentOutOfRangeException();
				m_ie.Border = new Pen(m_ie.Border.Color,LayoutMetricHelper.GetPointDistanceInCoords(value,m_ie.Parent));
			}
		}

		[CategoryRahmen]
        [LTPropertyRes("Schattenfarbe",Order=43)]
        [Editor(typeof(ColorDropDownEditor),
					typeof(LTTypeEditor))]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		public virtual Color ShadowColor {
			get {
				return m_ie.Shadow.Color;
			}
			set {
				m_ie.Shadow = new Pen(value,m_ie.Shadow.Width);
			}
		}

		[CategoryRahmen]
        [LTPropertyRes("Schattenabstand",Order=44)]
		[TypeConverter(typeof(SizeFloatConverterPt))]
        [Editor(typeof(LineWidthEditorPt),
					typeof(LTTypeEditor))]
		public virtual float ShadowWidth {
			get {
				return LayoutMetricHelper.GetCoordsDistanceInPoints(m_ie.Shadow.Width,m_ie.Parent);
			}
			set {
				// Same rule as for the border: a negative distance throws and leaves the shadow
				// pen as it was.
				if (value<0)
					throw new ArgumentOutOfRangeException();
				m_ie.Shadow = new Pen(m_ie.Shadow.Color,LayoutMetricHelper.GetPointDistanceInCoords(value, m_ie.Parent));
			}
		}

        #region IWindowlessComponentSurrogate Members

        /// <summary>
        /// Hands back the wrapped element, so callers can reach the component behind this
        /// surrogate.
        /// </summary>
        public WindowlessComponent GetWindowlessComponent()
        {
            return m_ie;
        }

        #endregion
    }
}
