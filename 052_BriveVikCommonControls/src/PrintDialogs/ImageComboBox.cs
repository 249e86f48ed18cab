/*
 * Wraps Shell32's ExtractIconEx to take one icon from a file, and provides an owner-drawn combo
 * box that paints an image beside each item's text. The icon helper returns a clone made through
 * WinformsFactory and destroys every native handle it received. ImageComboBox pairs Images with
 * Items by index and scales each image to the row height.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections.Generic;
using BriveVik.Services;

using BriveVik.Common.Controls.Boxes;
using BriveVik.Drawing;
using System.Runtime.InteropServices;
using System;
using static BriveVik.WinApi.Win32;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.PrintDialogs;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SolidBrush = System.Drawing.SolidBrush;

using Graphics = System.Drawing.Graphics;

public static class IconExtractor {
   [DllImport("Shell32", CharSet = CharSet.Auto)]
   static extern int ExtractIconEx(
      [MarshalAs(UnmanagedType.LPTStr)]
      string lpszFile,
      int nIconIndex,
      IntPtr[] phIconLarge,
      IntPtr[] phIconSmall,
      int nIcons);

   /// <summary>
   /// When large is false the two arrays are passed swapped, so hIconEx always receives the
   /// requested size. Returns null when no icon came back, and rethrows any failure as
   /// ApplicationException.
   /// </summary>
   public static IIcon? ExtractIconFromExe(string file, bool large, int nIcon) {
      int nIcons = 0;
      IntPtr[] hIconEx = { IntPtr.Zero };
      IntPtr[] hIconSm = { IntPtr.Zero };
      try {
         if (large) {
            nIcons = ExtractIconEx(file, nIcon, hIconEx, hIconSm, 1);
         } else {
            nIcons = ExtractIconEx(file, nIcon, hIconSm, hIconEx, 1);
         }
         if (nIcons > 0 && hIconEx[0] != IntPtr.Zero) {
            IIcon retVal = (IIcon)((ICloneable)WinformsFactory.Default.CreateIcon(hIconEx[0])).Clone();
            return retVal;
         } else {
            return null;
         }
      } catch (Exception ex) {
         throw new ApplicationException("Could not extract icon", ex);
      } finally {
         foreach (IntPtr ptr in hIconEx) {
            if (ptr != IntPtr.Zero) {
               User32.DestroyIcon(ptr);
            }
         }

         foreach (IntPtr ptr in hIconSm) {
            if (ptr != IntPtr.Zero) {
               User32.DestroyIcon(ptr);
            }
         }
      }
   }
}

public class ImageComboBox : ComboBoxPlus {
   /// <summary>
   /// Index i holds the image for Items[i]; a missing or null entry is drawn as text only.
   /// </summary>
   private List<Image?> m_images = new();
   private Size m_imageSize = new(15, 15);

   public ImageComboBox() {
      InitializeComponent();
   }

   void InitializeComponent() {
      SuspendLayout();
      DrawMode = DrawMode.OwnerDrawVariable;
      DrawItem += new DrawItemEventHandler(ImageComboBox_DrawItem);
      MeasureItem += new MeasureItemEventHandler(ImageComboBox_MeasureItem);
      ResumeLayout(false);
   }

   /// <summary>
   /// Image size
   /// </summary>
   public Size ImageSize {
      get => m_imageSize;
      set {
         m_imageSize = value;
      }
   }

   /// <summary>
   /// Images
   /// </summary>
   public List<Image?> Images {
      get => m_images;
   }

   /// <summary>
   /// Draws images, cheks bounds of the images
   /// </summary>
   private void ImageComboBox_DrawItem(object? sender, DrawItemEventArgs e) {
      e.DrawBackground();
      e.DrawFocusRectangle();
      int index = e.Index;
      Graphics graphics = e.Graphics;
      Rectangle bounds = e.Bounds;
      // Rows taller than the control itself, such as 36-pixel drop-down rows in a shorter box,
      // lose 2 pixels at the top.
      if (bounds.Height > Height) {
         bounds.Height -= 2;
         bounds.Y += 2;
      }

      using SolidBrush solidBrush = new(e.ForeColor);
      try {
         if (index >= m_images.Count || m_images[index] == null) {
            graphics.DrawString((Items[index] ?? "").ToString(), e.Font, solidBrush, bounds.Left, bounds.Top);
         } else {
            // Keeps the image's aspect ratio. A 34-pixel row and a 30 by 15 image give a width of
            // 68, and the text starts right after the image, roughly centred by font size.
            int ImageWidth = bounds.Height * m_images[index]!.Width / m_images[index]!.Height;
            graphics.DrawImage((Image)m_images[index]!, bounds.Left, bounds.Top, ImageWidth, bounds.Height);
            graphics.DrawString((Items[index] ?? "").ToString(), e.Font,
                                solidBrush,
                                bounds.Left + ImageWidth,
                                bounds.Top + (int)((bounds.Height - e.Font.Size - 1) / 2)
                               );
         }
      } catch {
      }
   }

   private void ImageComboBox_MeasureItem(object? sender, MeasureItemEventArgs e) {
      // Every item gets a fixed height of 36 and the drop-down's width.
      e.ItemHeight = 36;
      e.ItemWidth = DropDownWidth;
   }
}
