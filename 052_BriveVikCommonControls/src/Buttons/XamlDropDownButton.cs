/*
 * Drop-down button whose image comes only from a XAML definition string. The image is built from
 * XamlImageCache at the current image size and back colour. Rebuilds are deferred after resize and
 * reparenting, and run at once on a new definition only when the button already has a parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.Buttons
{
    public class XamlDropDownButton : DropDownButton
    {
        private string m_xamlImageDef;
        private string m_xamlDefKey;

        [ReadOnly(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image Image
        {
            get { return base.Image; }
            // Assignments are dropped, so only UpdateImage, through base.Image, sets the image.
            set { }
        }

        private bool ShouldSerializeImage { get { return false; } }

        [Localizable(false)]
        [Browsable(true)]
        public string XamlImageDefinition
        {
            get { return m_xamlImageDef; }
            set
            {
                // Setting the same string again skips the key lookup and the redraw.
                if (m_xamlImageDef == value)
                    return;
                m_xamlImageDef = value;
                m_xamlDefKey = XamlImageCache.GetXamlImageKey(value);
                if (Parent != null)
                    UpdateImage();
            }
        }

        protected virtual bool ShouldSerializeXamlImageDefinition()
        {
            return XamlImageDefinition != null;
        }

        void UpdateImage()
        {
            // A null or empty definition leaves the current image in place.
            if (string.IsNullOrEmpty(m_xamlImageDef))
                return;

            base.Image = XamlImageCache.Instance.GetBitmap(m_xamlDefKey, m_xamlImageDef, GetImageSize().FromGDI(), BackColor.FromGDI()).ToGDI();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Deferrer.EnqueueDeferredAction( UpdateImage, Deferrer.Priority.AfterLayot);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Deferrer.EnqueueDeferredAction( UpdateImage, Deferrer.Priority.AfterLayot);
        }
    }
}
