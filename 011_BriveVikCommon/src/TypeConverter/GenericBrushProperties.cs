/*
 * Exposes a brush's colors, angle and image as expandable properties so a property grid can edit
 * them and build a replacement brush. The constructor reads solid, texture or linear-gradient
 * brushes into the fields, and GetBrush builds a new brush from those fields for a given
 * rectangle.
 */
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;


namespace BriveVik.Common.TypeConverter
{
	[System.ComponentModel.TypeConverterAttribute(typeof(ExpandableObjectConverter))]
	public class GenericBrushProperties
	{
		protected float m_angle;
		protected Color m_color1 = Color.Transparent;
		protected Color m_color2 = Color.Transparent;
		public IImage m_image;
		private Brush m_brush;
		private RectangleF m_frtDest;
		private bool m_ownsBrush;

		public GenericBrushProperties(RectangleF frtDest, ref Brush br)
		{
			m_brush = br;
			m_frtDest = frtDest;
			// Other brush kinds leave both colors transparent and no image.
			if (br is SolidBrush)
			{
				m_color1 = (br as SolidBrush).Color;
			}
			else if (br is TextureBrush)
			{
				TextureBrush tb = br as TextureBrush;
				m_image = tb.Image;
			}
			else if (br is LinearGradientBrush)
			{
				LinearGradientBrush lgb = br as LinearGradientBrush;
				// The first and second linear colors become the start and end colors.
				m_color1 = lgb.LinearColors[0];
				m_color2 = lgb.LinearColors[1];

			}
		}

		public Brush GetBrush(RectangleF frtDest)
		{
			// An image wins over colors; otherwise a non-transparent second color selects a
			// gradient at the stored angle, and a transparent one yields a solid brush of the
			// first color.
			if (m_image != null)
			{
				return new TextureBrush(m_image, frtDest);
			}
			else if (m_color2 != Color.Transparent)
			{
				return new LinearGradientBrush(frtDest, m_color1, m_color2, m_angle, true);
			}
			else
			{
				return new SolidBrush(m_color1);
			}
		}

		public Color ColorFrom
		{
			get { return m_color1; }
			// Only brushes this object built are disposed when replaced; the brush given to the
			// constructor stays with its owner.
			set { m_color1 = value; Brush old = m_brush; m_brush = GetBrush(m_frtDest); if (m_ownsBrush && old != null) old.Dispose(); m_ownsBrush = true; }
		}
		public Color ColorTo
		{
			get  { return m_color2; }
			set { m_color2 = value; }
		}

		public float Angle
		{
			get { return m_angle; }
			set { m_angle = value; }
		}

		public IImage Image
		{
			get { return m_image; }
			set { m_image = value; }
		}

		protected void test()
		{
		}
	}
}
