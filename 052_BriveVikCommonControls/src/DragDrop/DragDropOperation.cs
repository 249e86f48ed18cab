/*
 * Starts a drag from a WinForms control with a drag image, a caption and per-effect texts,
 * choosing one of three ways to run it. DoDragDrop checks its arguments and then picks a variant.
 * It uses the shell-style variant when the OS check passes, the bitmap-cursor variant when that is
 * enabled, and otherwise a plain Control.DoDragDrop. The first two variants copy the configured
 * texts and image into a support object that lives for one drag only, and forward that object's
 * EffectTextRequested event to this operation's subscribers. Properties therefore have to be set
 * before DoDragDrop is called.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.DragDrop.ShellStyle;
using BriveVik.Common.Controls.DragDrop.ShellStyle.Internal;
using BriveVik.Common.DragDropHelper;
using BriveVik.Common.Graphics.Cursors;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Services;
using Extensions = BriveVik.Drawing.Winforms.Extensions;

namespace BriveVik.Common.Controls.DragDrop
{
    public class DragDropOperation
    {
        public DragDropOperation()
        {
            // NoneEffectText is not set here and stays null until assigned, while the other three
            // texts and the caption start from library defaults.
            ElementCaption = DragDropIconSupport.DefaultElementeText;
            MoveEffectText = DragDropIconSupport.DefaultCaptionMove;
            CopyEffectText = DragDropIconSupport.DefaultCaptionCopy;
            LinkEffectText = DragDropIconSupport.DefaultCaptionLink;
            // Kept equal to the DefaultValue attribute on the property so the designer treats true
            // as unchanged.
            UseExplorerStyleImage = true;
        }

        public DragDropOperation(ILTComponent cmp) : this()
        {
            // Runs after the default constructor, so the component's caption replaces the default
            // element text.
            InitFromComponent(cmp);
        }

        public IBitmap Image { get; set; }

        [DefaultValue(true)]
        public bool UseExplorerStyleImage { get; set; }

        public string NoneEffectText { get; set; }

        public string MoveEffectText { get; set; }

        public string CopyEffectText { get; set; }

        public string LinkEffectText { get; set; }

        public string ElementCaption { get; set; }

        public void InitFromComponent(ILTComponent cmp)
        {
            ElementCaption = DragDropIconSupport.GetCaption(cmp);
            // The `as` cast leaves Image null when the returned icon is not an IBitmap.
            Image = DragDropIconSupport.GetIcon(cmp) as IBitmap;
        }

        /// <summary>
        /// Raised with this operation as sender whenever the active support object asks for an
        /// effect text, but only wired up when a handler already exists as the drag starts.
        /// </summary>
        public event EventHandler<DragDropIconSupport.EffectTextRequestedArgs> EffectTextRequested;

        private bool UseShellStyle()
        {
            return OSVersionCheck.IsVistaOrAbove;
        }

        public DragDropEffects DoDragDrop(Control control, IDataObject dataObject, DragDropEffects allowedEffects)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            if (dataObject == null)
                throw new ArgumentNullException("dataObject");

            var effect = DragDropEffects.None;
            // The order of checks sets precedence: shell style wins over the bitmap cursor even
            // when the cursor is enabled.
            if (UseShellStyle())
                effect = DoDragDropShellStyle(control, dataObject, allowedEffects);
            else if (BitmapCursor.Enabled)
                effect = DoDragDropBitmapCursor(control, dataObject, allowedEffects);
            else
                effect = DoDragDropRaw(control, dataObject, allowedEffects);

            return effect;
        }

        #region DragDrop variants

        private DragDropEffects DoDragDropShellStyle(Control control, IDataObject dataObject,
            DragDropEffects allowedEffects)
        {
            var effect = DragDropEffects.None;
            IBitmap image;

            // The image is chosen on each drag, so changing UseExplorerStyleImage between drags
            // takes effect on the next one.
            if (UseExplorerStyleImage)
                image = Image.ToShellStyleImage();
            else
                image = Image;
            using (var isp = new DragDropShellStyleSupport(control, Extensions.ToGDI(image), ElementCaption))
            {
                isp.LinkEffectText = LinkEffectText;
                isp.MoveEffectText = MoveEffectText;
                isp.CopyEffectText = CopyEffectText;
                isp.NoneEffectText = NoneEffectText;

                if (EffectTextRequested != null)
                    isp.EffectTextRequested += isp_EffectTextRequested;

                // The drag runs on the wrapped object returned here rather than on the caller's
                // dataObject.
                var shellStyleDataObject = isp.CreateShellStyleDataObject(dataObject);
                try
                {
                    using (Telemetry.StartOperation("DragDropOperation.DoDragDropShellStyle"))
                    {
                        // Control.DoDragDrop blocks until the drop completes or is cancelled, and
                        // returns the effect the target reported.
                        effect = control.DoDragDrop(shellStyleDataObject, allowedEffects);
                    }
                }
                finally
                {
                    // Placed in finally so the support object is told the drag ended even if the
                    // drag throws, and before the using block disposes it.
                    isp.AfterDragDrop();
                    if (EffectTextRequested != null)
                        isp.EffectTextRequested -= isp_EffectTextRequested;
                }
            }

            return effect;
        }

        private DragDropEffects DoDragDropBitmapCursor(Control control, IDataObject dataObject,
            DragDropEffects allowedEffects)
        {
            var effect = DragDropEffects.None;
            // Unlike the shell-style path, the image is passed as is with no explorer-style
            // conversion, and the caller's data object is used unchanged.
            using (var isp = new DragDropIconSupport(control, Image, ElementCaption))
            {
                isp.LinkEffectText = LinkEffectText;
                isp.MoveEffectText = MoveEffectText;
                isp.CopyEffectText = CopyEffectText;
                isp.NoneEffectText = NoneEffectText;

                if (EffectTextRequested != null)
                    isp.EffectTextRequested += isp_EffectTextRequested;
                try
                {
                    using (Telemetry.StartOperation("DragDropOperation.DoDragDropBitmapCursor"))
                    {
                        effect = control.DoDragDrop(dataObject, allowedEffects);
                    }
                }
                finally
                {
                    if (EffectTextRequested != null)
                        isp.EffectTextRequested -= isp_EffectTextRequested;
                }
            }

            return effect;
        }

        private void isp_EffectTextRequested(object sender, DragDropIconSupport.EffectTextRequestedArgs e)
        {
            // Re-raises with this as sender, so subscribers see the operation rather than the
            // support object; e passes through, so values a handler sets reach the support object.
            if (EffectTextRequested != null)
                EffectTextRequested(this, e);
        }

        private DragDropEffects DoDragDropRaw(Control control, IDataObject dataObject, DragDropEffects allowedEffects)
        {
            // No image or texts are used on this path; only the telemetry scope wraps the call.
            using (Telemetry.StartOperation("DragDropOperation.DoDragDropRaw"))
            {
                return control.DoDragDrop(dataObject, allowedEffects);
            }
        }

        #endregion
    }
}
