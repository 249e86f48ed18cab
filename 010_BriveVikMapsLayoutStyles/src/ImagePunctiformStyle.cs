/*
 * Defines a point style that draws an image scaled to a configured height. It holds the image, the
 * size and a 0 to 255 transparency. Size and transparency are persisted as XML attributes ahead of
 * the base-class content, and property-grid wrappers are gated by overridable Allow flags.
 * CreateRenderer hands out one cached nested Renderer that reads these values at draw time to
 * size, center, align and draw the image.
 */
using System;

using System.Xml;
using System.ComponentModel;


using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Common.Graphics.Text;


using BriveVik.Maps.Layout.Styles.UI.CommonProperties;

using BriveVik.Common.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.ComponentModel;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Layout.Styles
{
    public  class ImagePunctiformStyle : BasicStyle, IPunctiformStyle
    {
        public float Padding { get; }

        /// <summary>
        /// Created on the first CreateRenderer call and reused. It keeps a reference to this style,
        /// so later property changes show up in its drawing; Clone does not copy it.
        /// </summary>
        Renderer _renderer;
        public ImagePunctiformStyle(float padding)
        {
            Padding = padding;
        }

        static ImagePunctiformStyle()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ImagePunctiformStyle));
        }

        public override object Clone()
        {
            // Activator needs a public constructor taking a single float on the runtime type, so a
            // subclass without one makes Clone throw.
            var ret = Activator.CreateInstance(GetType(), Padding) as ImagePunctiformStyle;
            ret.Image = Image.CloneTyped();
            ret.Size = Size;
            ret._transparency = _transparency;
            CopyBaseMembers(ret);
            return ret;
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);
            // Attributes must be read before ReadElements moves the reader on into the element
            // content handled by the base class.
            m_fSize = r.GetAttribute("Size", m_fSize);
            _transparency = r.GetAttribute("Transparency", _transparency);

            r.ReadElements(base.ReadXml);
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("Size", m_fSize);
            w.WriteAttributeString("Transparency", _transparency);
            w.WriteBaseClass(base.WriteXml);
        }

        float m_fSize = 1.0f;

        public float Size { get { return m_fSize; } set { m_fSize = value; } }
        public IPunctiformStyleRenderer CreateRenderer()
        {
            if (_renderer == null)
                _renderer = new Renderer(this);

            return _renderer;
        }

        protected virtual bool AllowEditBrush { get { return true; } }
        protected virtual bool AllowEditSize { get { return true; } }

        [CategoryDarstellung]
        [PropertySymbolSize(Order = 23, Condition = "AllowEditSize")]
        [TypeConverter(typeof(LineWidthConverter))]
        [Editor(typeof(LineWidthEditor), typeof(LTTypeEditor))]
        public float EditSize
        {
            get { return Size; }
            set
            {
                // Notifications fire only for a real change; setting Size directly raises none.
                if (value == this.EditSize) return;
                RaisePropertyChanging("EditSize");
                this.Size = value;
                RaisePropertyChanged("EditSize");
            }
        }

        protected virtual bool AllowEditTransparentImage { get { return true; } }

        IImage _img;
        [CategoryDarstellung]
        [PropertyImage(Condition = "AllowEditTransparentImage")]
        public IImage Image
        {
            get { return _img; }
            set
            {
                if (object.Equals(value, _img)) return;
                RaisePropertyChanging("Image");
                _img = value;
                RaisePropertyChanged("Image");
            }
        }

        /// <summary>
        /// Alpha on a 0 to 255 scale. At 255 the image is drawn opaque; lower values go to
        /// DrawImageTransparent as Transparency / 255, so 128 gives about 0.5. Unlike EditSize, the
        /// setter notifies even when the value is unchanged.
        /// </summary>
        float _transparency = 255;
        public float Transparency
        {
            get { return _transparency; }
            set { RaisePropertyChanging("Transparency"); _transparency = value; RaisePropertyChanged("Transparency"); }
        }

        public override void Scale(float fakX, float fakY)
        {
            // Only the vertical factor applies because Size is the symbol's height; Size 2 with
            // fakY 1.5 becomes 3.
            m_fSize *= fakY;
        }

        protected class Renderer : IPunctiformStyleRenderer
        {
            public Renderer(ImagePunctiformStyle ls)
            {
                this.Style = ls;
            }
            public ImagePunctiformStyle Style { get; set; }

            public void DrawSymbol(PunctiformStyleDrawArgs e)
            {
                // When a styling context is present, Size is converted with the style's Unit;
                // otherwise it is used as is. Width follows the image aspect ratio, so height 10
                // for a 40×20 image gives 20×10.
                float fOutputSize = e.StylingContext != null ? e.StylingContext.ToOutputSize(Style.Size, Style.Unit) : Style.Size; 
                var s = new SizeF(fOutputSize * Style.Image.Width / Style.Image.Height, fOutputSize);
                if (e.OverrideOutputSize != null)
                    s = e.OverrideOutputSize.Value;

                // The rectangle is centered on Location and then shifted by the alignment offset
                // for its size; an OverrideOutputSize has already replaced the computed size.
                var r = new RectangleF(PointF.Empty, s);
                r = r.CenterOn(e.Location);
                var offset = AlignmentOffset.GetCenteredRectOffset(e.HorizontalAlignment, e.VerticalAlignment, s);
                r.Offset(offset.Width, offset.Height);
                
                if (Style.Transparency < 0xff)
                    e.Graphics.DrawImageTransparent(Style.Image, r, Style.Transparency / 255f);
                else
                    e.Graphics.DrawImage(Style.Image, r);
            }
        }
    }
}
