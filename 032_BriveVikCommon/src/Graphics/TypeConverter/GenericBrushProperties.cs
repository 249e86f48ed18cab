/*
 * Exposes a brush's colours, gradient angle and texture image as editable properties, and builds
 * new brushes from them. The ExpandableObjectConverter lets a property grid show these values as
 * nested entries. GetBrush chooses the brush kind from whichever settings are present.
 */
using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;
namespace BriveVik.Common.Graphics.TypeConverter
{
	#region GenericBrushProperties
	[System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class GenericBrushProperties {
		#region Members
		protected BriveVik.Drawing.Color m_color1 = BriveVik.Drawing.Color.Transparent;
		protected BriveVik.Drawing.Color m_color2 = BriveVik.Drawing.Color.Transparent;
		protected float m_angle;
		public IImage m_image;
		private Brush m_brush;
		private RectangleF m_frtDest;
		/// <summary>
		/// This stays false until the ColorFrom setter replaces the brush that was passed in.
		/// </summary>
		private bool m_ownsBrush;
		#endregion
		#region C'tor
		/// <summary>
		/// A solid brush supplies its colour, a texture brush its image and a gradient brush its
		/// first two colours. Any other brush leaves both colours transparent. The angle is never
		/// read from the brush, so it starts at 0.
		/// </summary>
		public GenericBrushProperties(RectangleF frtDest, ref Brush br){
			m_brush = br;
			m_frtDest = frtDest;
			if (br is SolidBrush) {
				m_color1 = ((SolidBrush)br).Color;
			}
			else if (br is TextureBrush) {
				TextureBrush tb = ((TextureBrush)br);
				m_image = tb.Image;
			}
			else if (br is LinearGradientBrush) {
				LinearGradientBrush lgb = (LinearGradientBrush)br;
				m_color1 = lgb.LinearColors[0];
				m_color2 = lgb.LinearColors[1];
			}
		}
		#endregion
		#region Interface
		/// <summary>
		/// An image takes precedence over a gradient, and a gradient over a solid colour. A
		/// transparent ColorTo therefore yields a SolidBrush of ColorFrom. The caller receives a
		/// new brush on each call.
		/// </summary>
		public Brush GetBrush(RectangleF frtDest){
			Brush br;
			if (m_image != null) {
				br = new TextureBrush(m_image, frtDest);
			}
			else if (m_color2 != BriveVik.Drawing.Color.Transparent) {
				br = new LinearGradientBrush(frtDest, m_color1, m_color2 , m_angle, true);
			} else {
				br = new SolidBrush(m_color1);
			}
			return br;
		}
		#endregion
		#region Custom Properties
        public BriveVik.Drawing.Color ColorFrom {
            get { return m_color1; }
            // The cached brush is rebuilt, and the previous one is disposed only if this object
            // created it. The brush handed to the constructor is left to its owner.
            set { m_color1 = value; Brush old = m_brush; m_brush = GetBrush(m_frtDest); if (m_ownsBrush && old != null) old.Dispose(); m_ownsBrush = true; }
        }

        public BriveVik.Drawing.Color ColorTo {
            get { return m_color2; }
            // Only ColorFrom refreshes the cached brush. This setter and the ones below store the
            // value, which GetBrush reads on its next call.
            set { m_color2 = value;}
        }

		public float Angle { 
			get { return m_angle;}
			set { m_angle = value;}
		}

		public IImage Image {
			get { return m_image;}
			set { m_image = value;}
		}
		#endregion
		#region Protected Methods
		protected void test() {
		}
		#endregion
	}
	#endregion
}
