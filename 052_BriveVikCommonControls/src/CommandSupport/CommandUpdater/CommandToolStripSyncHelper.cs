/*
 * Copies a Command's name, text, image, tooltip, visibility and enabled state onto a
 * ToolStripItem, plus check and shortcut settings for buttons and menu items. The public sync
 * method brackets the work in the owner's SuspendLayout/ResumeLayout. After the null checks it
 * traces any exception rather than rethrowing it. Images come from the command when it is an
 * IIconProvider, sized to the strip's ImageScalingSize, or from the shared placeholder cache when
 * the item asks for a placeholder.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

using DrawingPoint = System.Drawing.Point;
using DrawingRectangle = System.Drawing.Rectangle;
using DrawingSize = System.Drawing.Size;


namespace BriveVik.Common.Controls.CommandSupport.CommandUpdater
	{
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;

	/// <summary>
	/// Helps in setting ToolstripItems or similar from an ICommand.
	/// </summary>
	public static class CommandToolStripSyncHelper
		{
		/// <summary>
		/// Sync a Menu item or ToolstripItem or similar from an ICommand.
		/// </summary>
		/// <param name="cmd">The cmd that holds the data</param>
		/// <param name="toolItem">The toolstrip or similar item that will recieve the data from the source command</param>
		/// <exception cref="ArgumentNullException">If cmd or toolItem are null</exception>
		public static void SyncCommandToToolStripItem(Command cmd, ToolStripItem toolItem)
			{
			if (cmd == null)
				{
				throw new ArgumentNullException("cmd");
				}
			if (toolItem == null)
				{
				throw new ArgumentNullException("toolItem");
				}

			// Owner is null for an item not on a strip, so layout is suspended only when there is
			// one; the finally block checks again before resuming.
			if (toolItem.Owner != null)
				{
				toolItem.Owner.SuspendLayout();
				}
            try
                {

                toolItem.Name = cmd.Name;
                toolItem.Text = cmd.GetToolItemText();
                UpdateSizedImage(cmd, toolItem);
                toolItem.ToolTipText = cmd.ToolTipText;
                // The item is hidden if either Available or Visible is false.
                toolItem.Visible = (cmd.Available && cmd.Visible);
                toolItem.Enabled = cmd.Enabled;

                if (toolItem is ToolStripButton)
                    {
                    ToolStripButton myToolitem = (ToolStripButton)toolItem;
                    // The cast works by numeric value, so the command's CheckState values must
                    // match the WinForms ones.
                    myToolitem.CheckState = (System.Windows.Forms.CheckState)cmd.CheckState;
                    myToolitem.CheckOnClick = cmd.CheckOnClick;
                    }
                else
                    {
                    if (toolItem is ToolStripMenuItem)
                        {
                        ToolStripMenuItem myMenuitem = (ToolStripMenuItem)toolItem;
                        myMenuitem.CheckState = (System.Windows.Forms.CheckState)cmd.CheckState;
                        myMenuitem.CheckOnClick = cmd.CheckOnClick;
                        // Keys are assigned only when the command asks for it; otherwise the item
                        // keeps the shortcut it already had.
                        if (cmd.ApplyShortcutKeys)
                            {
                            myMenuitem.ShortcutKeys = cmd.ShortcutKeys;
                            }
                        String displayStr = ShortcutDisplayString.GetShortcutDisplayString(cmd);
                        // An empty display string leaves any earlier ShortcutKeyDisplayString in
                        // place.
                        if (!string.IsNullOrEmpty(displayStr))
                            {
                            myMenuitem.ShortcutKeyDisplayString = displayStr;
                            }
                        }
                    }
                }
            catch (Exception e)
                {
                TraceHelper.TraceError(e, true);
                }
            finally
                {
                if (toolItem.Owner != null)
                    {
                    toolItem.Owner.ResumeLayout();
                    }
                }
            }

		/// <summary>
		/// Returns false when the command is not an IIconProvider, leaving the item's image
		/// untouched; otherwise returns true.
		/// </summary>
		private static bool UpdateSizedImage(ICommand cmd,  ToolStripItem toolItem)
            {
            IIconProvider provider = cmd as IIconProvider;
            if (provider == null)
                {
                return false;
                }

            var toolStrip = toolItem.GetToolStrip();
            // Without a tool strip, the size falls back to 16 by 16 and the back colour passed to
            // the icon provider becomes Empty.
            BriveVik.Drawing.Size size = toolStrip == null ? new BriveVik.Drawing.Size(16, 16) : toolStrip.ImageScalingSize.FromGDI();
            if (toolStrip == null)
                {
                TraceHelper.Assert(true);
                }

			IImage bitmap = null;
			// Items that implement the delayed-initialize interface can request a cached
			// placeholder of the same size instead of the real icon.
			if (UsePlaceholderImage(toolItem))
				{
				bitmap = PlaceholderBitmapCache.Instance.GetBitmap(size, WinformsFactory.Default);
				}
			else
				{
				bitmap = provider.GetIcon(new IconProviderArgs(size, toolStrip == null ? BriveVik.Drawing.Color.Empty : toolStrip.BackColor.FromGDI(), WinformsFactory.Default));
				}

            var img = bitmap == null ?  (System.Drawing.Image)null : bitmap.ToGDI();

			// With no new image and no current one there is nothing to assign.
			if (img == null && toolItem.Image == null)
                {
                return true;
                }

            toolItem.ImageTransparentColor = System.Drawing.Color.Empty;
            toolItem.Image = img;

			// bugfix: if a larger image was already chosen at some time, then the ImageScaling will continue to be set to scale down on reassigns of Image
			toolItem.ImageScaling = ToolStripItemImageScaling.None;
            return true;
            }

		/// <summary>
		/// Only items implementing IDelayedCommandImageInitialize can ask for a placeholder; all
		/// others get the real icon.
		/// </summary>
		private static bool UsePlaceholderImage(ToolStripItem toolItem)
			{
			var delayed = toolItem as BriveVik.Common.CommandSupport.Controls.IDelayedCommandImageInitialize;
			if (delayed == null)
				{
				return false;
				}
			return delayed.UsePlaceholderImage();
			}
		}
	}
