/*
 * Replaces the fixed button image with a bitmap rendered from a XAML definition string. The bitmap
 * is taken from the shared XamlImageCache at the strip's image scaling size and the current
 * BackColor. It is rebuilt when the definition changes while the control is parented, and again
 * through Deferrer after each resize or parent change.
 */
namespace BriveVik.Common.Controls.Buttons;

using BriveVik.Drawing.Winforms;

using System;
using System.ComponentModel;
using System.Drawing;

public partial class XamlDropDownButton : DropDownButton
{
    /// <summary>
    /// The image is derived from the XAML definition only; outside assignments are ignored, and the
    /// value is hidden from serialization.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]  // Make read-only
    public override Image? Image
    {
        get => base.Image;
        set { }  // Prevent external assignments
    }

    private Boolean ShouldSerializeImage => false;

    [Localizable(false)]
    [Browsable(true)]
    public string? XamlImageDefinition
    {
        get => m_xamlImageDef;
        set
        {
            if (m_xamlImageDef == value)
            {
                return;
            }

            m_xamlImageDef = value;
            // The cache key is recomputed on every change. The image is rebuilt at once only when
            // the control has a parent; otherwise the deferred update after reparenting picks it
            // up.
            m_xamlDefKey = Common.Graphics.XamlImageCache.GetXamlImageKey(value);
            if (Parent != null)
            {
                UpdateImage();
            }
        }
    }

    protected virtual Boolean ShouldSerializeXamlImageDefinition()
    {
        return XamlImageDefinition != null;
    }

    private void UpdateImage()
    {
        // A null or empty definition leaves whatever image is currently set.
        if (string.IsNullOrEmpty(m_xamlImageDef))
        {
            return;
        }

        base.Image = Common.Graphics.XamlImageCache.Instance.GetBitmap(m_xamlDefKey, m_xamlImageDef, GetImageSize().FromGDI(), BackColor.FromGDI()).ToGDI();
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // Deferred so that the image is built after the resize has been processed, using the
        // strip's scaling size at that point.
        Deferrer.EnqueueDeferredAction(UpdateImage);
    }

    protected override void OnParentChanged(EventArgs e)
    {
        base.OnParentChanged(e);
        Deferrer.EnqueueDeferredAction(UpdateImage);
    }
}
