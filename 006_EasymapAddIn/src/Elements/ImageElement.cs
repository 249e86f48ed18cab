using System.Windows.Forms;

using System.Runtime.InteropServices;

using Easymap.AddIn.Common;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.Drawing.Winforms;
using WcImageElement = BriveVik.WindowlessComponents.Special.Predefined.Decoration.ImageElement;
using System.Reflection.Emit;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Theming;
using Easymap.AddIn.Common.Graphics;

namespace Easymap.AddIn.Elements
{
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IImageElement))]
   [ClassInterface(ClassInterfaceType.None)]
   [ComSourceInterfaces(typeof(AddIn.COM.WindowlessComponentEvents), typeof(AddIn.COM.LTComponentEvents))]
   public class ImageElement : Common.WindowlessComponent, AddIn.COM.IImageElement
   {
      /// <summary>
      /// Instances are created internally by the wrapper factory.
      /// </summary>
      internal ImageElement()
      {
      }

      /// <summary>
      /// Hides the base Component with the typed image element. The base component must be that
      /// type.
      /// </summary>
      internal WcImageElement Component
      {
         get
         {
            return (WcImageElement)base.Component;
         }
      }

      #region public members
      /// <summary>
      /// Erhält oder stezt das Bild
      /// </summary>
      public System.Drawing.Image Image
      {
         get
         {
            return Component.Img.ToGDI();
         }
         set
         {
            if (Component.Img.ToGDI() == value)
            {
               return;
            }
            // Clearing the source also clears the image, so the new image is stored after it.
            Component.ImageSource = null;
            Component.Img = value.FromGDI();
            Component.EmbedImage = true;
         }
      }

      /// <summary>
      ///  IPictureDisp interface for the image
      /// (for use in VBA)
      /// </summary>
      public stdole.IPictureDisp Picture
      {
         // A null image gives a null picture, and assigning a null picture clears Image. This lets
         // VBA pass Nothing in both directions.
         get
         {
            if (Image == null)
            {
               return null;
            }

            return (stdole.IPictureDisp)COM.MyAxHost.IPictureDispFromPicture(Image);
         }
         set
         {
            if (value == null)
            {
               Image = null;
               return;
            }
            Image = COM.MyAxHost.PictureFromIPictureDisp(value);
         }
      }

      /// <summary>
      ///  Specifies the path to an image
      /// </summary>
      public string ImageSource
      {
         get
         {
            return this.Component.ImageSource;
         }
         set
         {
            this.Component.ImageSource = value;
         }
      }

      /// <summary>
      /// Specifies a value indicating whether or not the picture will be embedded in the pres/doc
      /// </summary>
      public bool Embedded
      {
         get
         {
            return this.Component.EmbedImage;
         }
         set
         {
            this.Component.EmbedImage = value;
         }
      }

      /// <summary>
      /// Reset Size to Actual Image Size
      /// </summary>
      public void ResetImageSize()
      {
         // Delegates the resize to the wrapped element.
         Component.ResetImageSize();
      }

      /// <summary>
      /// Defines if the Aspect-Ratio of the shown image may be changed by resizing
      /// </summary>
      public bool AllowAspectRatioChange
      {
         get
         {
            return Component.AllowAnisotropicScaling;
         }
         set
         {
            Component.AllowAnisotropicScaling = value;
         }
      }
      #endregion

      /// <summary>
      /// Forwards to the shared IWindowlessComponent hit-test implementation.
      /// </summary>
      Common.WindowlessComponentArray COM.IImageElement.GetChildsAt(Common.Graphics.PointF location, Common.HitTestAccuracy accuracy)
      {
         return ((COM.IWindowlessComponent)this).GetChildsAt(location, accuracy);
      }
   }







}
