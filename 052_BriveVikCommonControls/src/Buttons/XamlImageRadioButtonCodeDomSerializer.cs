/*
 * Designer serializer for XamlImageRadioButton on top of
 * ResourceStringPreservingCodeDomSerializer, with "XamlImageDefinition" as the preserved resource
 * name. After the base class sets the value from a resource, it loads an image from that resource
 * at the control's ImageSize and sets it directly. It then assigns a design-mode callback that
 * reloads the image when the definition changes, using XamlToolStripButtonCodeDomSerializer's
 * loading helpers.
 */
using System;
using System.CodeDom;
using System.Windows.Forms;
using BriveVik.Common.Controls.Design;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Common.Controls.Buttons
{
    class XamlImageRadioButtonCodeDomSerializer : ResourceStringPreservingCodeDomSerializer
    {
        protected override string GetPreservedResourceName()
        {
            return "XamlImageDefinition";
        }

        protected override Type GetSerializedType()
        {
            return typeof(XamlImageRadioButton);
        }

        protected override void AfterSetObjectValue(object obj, string resourceType, string resourceProperty)
        {
            base.AfterSetObjectValue(obj, resourceType, resourceProperty);

            var imageButton = obj as XamlImageRadioButton;
            // Objects that are not XamlImageRadioButton get only the base handling.
            if (imageButton == null) return;

            var image = XamlToolStripButtonCodeDomSerializer.GetImageFromResource(resourceType, resourceProperty, imageButton.ImageSize);
            // A null image leaves the current image in place.
            if (image != null)
            {
                imageButton.SetImageDirect(image);
            }

            // The callback is assigned, replacing any earlier one on this control.
            imageButton.XamlImageDefChangedDesignMode = OnXamlDefChangedDesignMode;
        }

        void OnXamlDefChangedDesignMode(object sender, EventArgs e)
        {
            // The cast is to XamlImageButton, so the reload runs only when the sender is one;
            // otherwise the handler returns without changes.
            var btn = sender as XamlImageButton;
            if (btn == null) return;

            var image = XamlToolStripButtonCodeDomSerializer.LoadImageFromResourceDef(btn.XamlImageDefinition, btn.ImageSize);
            if (image != null)
            {
                btn.SetImageDirect(image);
            }
        }
    }

}
