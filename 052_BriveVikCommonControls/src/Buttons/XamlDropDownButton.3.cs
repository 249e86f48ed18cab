/*
 * Renders the button image from a XAML definition instead of accepting an assigned image. Setting
 * XamlImageDefinition recomputes the cache key and renders immediately only when the button has a
 * parent. Resize and parent changes queue a re-render at the current image size and background
 * colour. Assignments to Image are ignored, so XAML is the only source of the image.
 */
using System;

using BriveVik.Drawing;
using Image = System.Drawing.Image;
using ContentAlignment = System.Drawing.ContentAlignment;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using BriveVik.Drawing.Winforms;
using BriveVik.Common.Unit;
using BriveVik.Common.Extensions;
using BriveVik.Common.Graphics;
using BriveVik.Common.Docking.WinForms;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.Buttons
{
    /// <summary>
    /// Simple DropDownButton with a xaml image source
    /// </summary>
    public partial class XamlDropDownButton : DropDownButton
    {
        [ReadOnly(true)]
        public override System.Drawing.Image Image
        {
            get => base.Image;
            // Assignments are discarded; the image is only set internally by UpdateImage.
            set
            {
                /*Nothing
                 */
            }
        }

        private bool ShouldSerializeImage => false;

        [Localizable(false), Browsable(true)]
        public string XamlImageDefinition
        {
            get => m_xamlImageDef;
            set
            {
                if(m_xamlImageDef == value)
                    return;
                m_xamlImageDef = value;
                // The key is recomputed with every new definition, so the cached bitmap always
                // matches the current XAML.
                m_xamlDefKey = XamlImageCache.GetXamlImageKey(value);
                if(Parent != null)
                    UpdateImage();
            }
        }

        protected virtual bool ShouldSerializeXamlImageDefinition() => XamlImageDefinition != null;

        private void UpdateImage()
        {
            // An empty definition leaves the current image unchanged.
            if(string.IsNullOrEmpty(m_xamlImageDef))
                return;
            base.Image = XamlImageCache.Instance.GetBitmap(m_xamlDefKey, m_xamlImageDef, GetImageSize().FromGDI(), this.BackColor.FromGDI()).ToGDI();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Queued rather than run inline, so the bitmap is rendered after the resize or
            // reparent completes.
            Deferrer.EnqueueDeferredAction(UpdateImage);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Deferrer.EnqueueDeferredAction(UpdateImage);
        }
    }

}
