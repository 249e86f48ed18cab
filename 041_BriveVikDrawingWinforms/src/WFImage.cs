using System;
using System.Text;

using OTS = System.Drawing;
using OTSI = System.Drawing.Imaging;

using BriveVik.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Managed image class wrapping the System.Drawing classes Bitmap and Image.
    /// </summary>
    public abstract class WFImage : IImage, IGdiPlusHandle
    {
        /// <summary>
        /// True only for images created by the factory methods in this class. Those are the only
        /// images Dispose frees.
        /// </summary>
        private bool autodispose = false;

        public bool AutoDispose
        {
            get { return autodispose; }
            set { autodispose = value; }
        }

        public abstract Object Clone();

        internal System.Drawing.Image img { get; set; }

        public WFImage()
        {
            this.img = null;
        }

        public override bool Equals(Object obj)
        {
            // Two wrappers with no image are equal. Otherwise equality is the wrapped image's own
            // Equals.
            return obj is WFImage && (((WFImage)obj).img != null && ((WFImage)obj).img.Equals(this.img) || ((WFImage)obj).img == null && this.img == null);
        }

        public override int GetHashCode()
        {
            if (img == null)
            {
                return 0;
            }
            return img.GetHashCode();
        }

        /// <summary>
        /// Factory method for <see cref="WFImage"/>s.
        /// </summary>
        public static WFImage FromFile(String file)
        {
            OTS.Image image = null;
            // A registered handler, chosen by filename, takes priority over GDI+ decoding.
            IWFImageHandler handler = WFImageHandlers.GetHandlerForFilename(file);
            if (handler != null)
            {
                image = handler.FromFile(file);
            }
            else
            {
                image = OTS.Image.FromFile(file);
            }
            // Only Bitmap and Metafile results are wrapped. Any other Image subtype gives null and
            // is left undisposed.
            if (image is OTS.Bitmap)
            {
                return new WFBitmap((OTS.Bitmap)image) { autodispose = true };
            }
            else if (image is OTS.Imaging.Metafile)
            {
                return new WFMetafile((OTS.Imaging.Metafile)image) { autodispose = true };
            }
            return null;
        }

        /// <summary>
        /// Factory method for <see cref="WFImage"/>s.
        /// </summary>
        public static WFImage FromStream(System.IO.Stream stm)
        {
            OTS.Image image = null;
            // A handler's CanHandleStream may read from the stream. FromStream gets the stream in
            // whatever position the probe leaves it.
            IWFImageHandler handler = WFImageHandlers.GetHandlerForStream(stm);
            if (handler != null)
            {
                image = handler.FromStream(stm);
            }
            else
            {
                image = OTS.Image.FromStream(stm);
            }
            if (image is OTS.Bitmap)
            {
                return new WFBitmap((OTS.Bitmap)image) { autodispose = true };
            }
            else if (image is OTS.Imaging.Metafile)
            {
                return new WFMetafile((OTS.Imaging.Metafile)image) { autodispose = true };
            }
            return null;
        }

        /// <summary>
        /// The managed image held by this object.
        /// </summary>
        public OTS.Image Image
        {
            get { return this.img; }
        }

        /// <summary>
        /// Gets attribute flags for the pixel data of this <see cref="WFImage"/>.
        /// </summary>
        public int Flags
        {
            get
            {
                if (img != null)
                {
                    return (int)img.Flags;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets an array of GUIDs that represent the dimensions of frames within this <see cref="WFImage"/>.
        /// </summary>
        public Guid[] FrameDimensionsList
        {
            get { return img != null ? img.FrameDimensionsList : null; }
        }

        /// <summary>
        /// Gets the height, in pixels, of this <see cref="WFImage"/>.
        /// </summary>
        public int Height
        {
            get
            {
                if (img != null)
                {
                    return img.Height;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the horizontal resolution, in pixels per inch, of this <see cref="WFImage"/>.
        /// </summary>
        public float HorizontalResolution
        {
            get
            {
                if (img != null)
                {
                    return img.HorizontalResolution;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Gets or sets the color palette used for this <see cref="WFImage"/>.
        /// </summary>
        public ColorPalette Palette
        {
            get { return img != null && img.Palette != null ? img.Palette.FromGDI() : null; }
            set
            {
                System.Drawing.Imaging.ColorPalette p = img != null ? img.Palette : null;
                // A null palette or entry array gives a null length. Two nulls compare equal, so
                // clearing an absent palette is accepted.
                int? currentLength = p != null && p.Entries != null ? p.Entries.Length : (int?)null;
                int? newLength = value != null && value.Entries != null ? value.Entries.Length : (int?)null;
                int? currentFlags = p != null ? p.Flags : (int?)null;
                int? newFlags = value != null ? value.Flags : (int?)null;
                // Only the entry colours can change. GDI+ cannot resize a palette or change its
                // flags through this property, so those cases throw NotSupportedException.
                if (currentLength == newLength && currentFlags == newFlags)
                {
                    for (int i = 0; i < newLength; i++)
                    {
                        p.Entries[i] = value.Entries[i].ToGDI();
                    }
                    // The Palette getter returns a copy, so the edited copy must be assigned back
                    // to take effect.
                    if (p != null)
                    {
                        img.Palette = p;
                    }
                    return;
                }
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Gets the width and height, in pixels, of this <see cref="WFImage"/>.
        /// </summary>
        public SizeF PhysicalDimension
        {
            get
            {
                if (img != null)
                {
                    return img.PhysicalDimension.FromGDI();
                }
                return new SizeF();
            }
        }

        /// <summary>
        /// Gets the pixel format for this <see cref="WFImage"/>.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                System.Drawing.Imaging.PixelFormat? value = (img != null ? img.PixelFormat : (System.Drawing.Imaging.PixelFormat?)null);
                // With no image, value is null and .Value throws InvalidOperationException. Unlike
                // the other getters, this one has no empty default.
                return (PixelFormat)value.Value;
            }
        }

        /// <summary>
        /// Gets an array of the property IDs stored in this <see cref="WFImage"/>.
        /// </summary>
        public int[] PropertyIdList
        {
            get { return img != null ? img.PropertyIdList : null; }
        }

        /// <summary>
        /// Gets an array of <see cref="PropertyItem"/> objects that describe this <see cref="WFImage"/>.
        /// </summary>
        public PropertyItem[] PropertyItems
        {
            // GetPropertyItem and PropertyItems throw from GDI+ for images with no such metadata.
            // There is no null result in that case.
            get { return img != null ? img.PropertyItems.FromGDI() : null; }
        }

        /// <summary>
        /// Gets the file format of this <see cref="WFImage"/>.
        /// </summary>
        public ImageFormat RawFormat
        {
            get { return img != null ? img.RawFormat.FromGDI() : null; }
        }

        /// <summary>
        /// Gets the <see cref="Drawing.Size"/> of this <see cref="WFImage"/>.
        /// </summary>
        public Size Size
        {
            get
            {
                if (img != null)
                {
                    return img.Size.FromGDI();
                }
                return new Size();
            }
        }

        /// <summary>
        /// Gets or sets an object that contains arbitrary data about this <see cref="WFImage"/>.
        /// </summary>
        public Object Tag
        {
            get { return img != null ? (object)img.Tag : null; }
            set
            {
                if (img == null)
                {
                    return;
                }
                img.Tag = value;
            }
        }

        /// <summary>
        /// Gets the vertical resolution, in pixels per inch, of this <see cref="WFImage"/>.
        /// </summary>
        public float VerticalResolution
        {
            get
            {
                if (img != null)
                {
                    return img.VerticalResolution;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Gets the width, in pixels, of this <see cref="WFImage"/>.
        /// </summary>
        public int Width
        {
            get
            {
                if (img != null)
                {
                    return img.Width;
                }
                return 0;
            }
        }

        #region IDrawingFactory
        public IDrawingFactory DrawingFactory
        {
            get { return WinformsFactory.Default; }
        }
        #endregion

        /// <summary>
        /// Gets the bounds of the image in the specified unit.
        /// </summary>
        /// <param name="pageUnit">One of the <see cref="GraphicsUnit"/> values that specifies the unit of measure for the bounds.</param>
        public RectangleF GetBounds(ref GraphicsUnit pageUnit)
        {
            if (img == null)
            {
                return new RectangleF();
            }
            // pageUnit is both input and output. GDI+ writes back the unit the bounds are actually
            // given in.
            System.Drawing.GraphicsUnit unit = (System.Drawing.GraphicsUnit)pageUnit;
            RectangleF result = img.GetBounds(ref unit).FromGDI();
            pageUnit = (GraphicsUnit)unit;
            return result;
        }

        /// <summary>
        /// Returns the number of frames of the specified dimension.
        /// </summary>
        /// <param name="dimension">A <see cref="BriveVik.Drawing.Imaging.FrameDimension"/> structure.</param>
        public int GetFrameCount(FrameDimension dimension)
        {
            if (img != null)
            {
                return img.GetFrameCount(dimension.ToGDI());
            }
            return 0;
        }

        /// <summary>
        /// Returns a <see cref="PropertyItem"/> object describing this <see cref="WFImage"/>.
        /// </summary>
        /// <param name="propid">Property ID of the property item to get.</param>
        public PropertyItem GetPropertyItem(int propid)
        {
            return img != null ? img.GetPropertyItem(propid).FromGDI() : null;
        }

        /// <summary>
        /// Returns a thumbnail image.
        /// </summary>
        /// <param name="thumbWidth">The requested thumbnail width, in pixels.</param>
        /// <param name="thumbHeight">The requested thumbnail height, in pixels.</param>
        /// <param name="callback">
        /// This function returns a value indicating whether to terminate processing.
        /// It is used when thumbnail extraction is taking a long time.</param>
        /// <param name="callbackData">Must be null. This parameter is reserved for future use.</param>
        /// <returns>An <see cref="IImage"/> object that represents the thumbnail.</returns>
        public IImage GetThumbnailImage(int thumbWidth, int thumbHeight, GetThumbnailImageAbort callback, IntPtr callbackData)
        {
            if (img == null)
            {
                return null;
            }
            // The lambda calls callback, so a null callback only fails if GDI+ invokes it.
            OTS.Image image = img.GetThumbnailImage(thumbWidth, thumbHeight, () => { return callback(); }, callbackData);
            // The thumbnail is a new image owned by the returned wrapper, which disposes it.
            if (image is OTS.Bitmap)
            {
                return new WFBitmap((OTS.Bitmap)image) { autodispose = true };
            }
            else if (image is OTS.Imaging.Metafile)
            {
                return new WFMetafile((OTS.Imaging.Metafile)image) { autodispose = true };
            }
            return null;
        }
        /// <summary>
        /// Removes the specified property item from this <see cref="WFImage"/>.
        /// </summary>
        public void RemovePropertyItem(int propid)
        {
            if (img != null)
            {
                img.RemovePropertyItem(propid);
            }
        }

        /// <summary>
        /// Rotates and/or flips the image.
        /// </summary>
        /// <param name="rotateFlipType">Specifies the type of rotation and flip to apply to the image.</param>
        public void RotateFlip(RotateFlipType rotateFlipType)
        {
            if (img != null)
            {
                img.RotateFlip((OTS.RotateFlipType)rotateFlipType);
            }
        }

        /// <summary>
        /// Saves this image to the specified file.
        /// </summary>
        /// <param name="filename">A string that contains the name of the file to which to save this <see cref="WFImage"/>.</param>
        public void Save(String filename)
        {
            if (img != null)
            {
                img.Save(filename);
            }
        }

        /// <summary>
        /// Saves this image to the specified file, with the specified format.
        /// </summary>
        /// <param name="filename">A string that contains the name of the file to which to save this image.</param>
        /// <param name="format">An <see cref="ImageFormat"/> object that specifies the format for this image.</param>
        public void Save(String filename, ImageFormat format)
        {
            if (img != null)
            {
                img.Save(filename, format.ToGDI());
            }
        }
        
        /// <summary>
        /// Save an image to a stream according to the specified image format.
        /// </summary>
        /// <param name="stream">The stream where the image will be saved.</param>
        /// <param name="format">An object that specifies the format of the saved image.</param>
        public void Save(System.IO.Stream stream, ImageFormat format)
        {
            if (img != null)
            {
                img.Save(stream, format.ToGDI());
            }
        }

        /// <summary>
        /// Selects the frame specified by the dimension and index.
        /// </summary>
        /// <param name="dimension">The <see cref="BriveVik.Drawing.Imaging.FrameDimension"/> of the frame to be made active.</param>
        /// <param name="frameIndex">The index of the frame of the image to be made active.</param>
        /// <returns>Index of the frame that was made active.</returns>
        public int SelectActiveFrame(FrameDimension dimension, int frameIndex)
        {
            if (img != null)
            {
                return img.SelectActiveFrame(dimension.ToGDI(), frameIndex);
            }
            return 0;
        }

        /// <summary>
        /// Stores a <see cref="PropertyItem"/> in this <see cref="WFImage"/>.
        /// </summary>
        /// <param name="propitem">The <see cref="PropertyItem"/> to be stored.</param>
        public void SetPropertyItem(PropertyItem propitem)
        {
            if (img != null)
            {
                img.SetPropertyItem(propitem.ToGDI());
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="WFImage"/>.
        /// </summary>
        public virtual void Dispose()
        {
            // Images passed in by callers are not disposed here. The reference is dropped either
            // way, so later calls see no image.
            if (autodispose)
            {
                if (img != null)
                {
                    img.Dispose();
                }
            }
            img = null;
        }

        /// <summary>
        /// Prepare image for drawing.
        /// </summary>
        /// <param name="usesTransparentColorReplacement">Specifies if the image uses transparent color replacement.</param>
        /// <returns>The converted metafile, or this image if no conversion applies.</returns>
        public IImage PrepareDraw(bool usesTransparentColorReplacement)
        {
            IMetafile mf = this as IMetafile;

            if (mf == null)
            {
                return this;
            }
            // Conversion only happens when transparent colour replacement is requested.
            if (usesTransparentColorReplacement == false)
            {
                return this;
            }
            IMetafileHeader header = mf.GetMetafileHeader();
            // EMF+ metafiles are drawn as they are. Only plain EMF or WMF records are converted.
            if (header.IsEmfPlus())
            {
                return this;
            }
            if (mf.IsConvertSupported == false)
            {
                return this;
            }
            // Converts to an EMF-only metafile. A null result falls back to drawing the original.
            IMetafile convertedMetaFile = mf.Convert(EmfType.EmfOnly);
            if (convertedMetaFile != null)
            {
                return convertedMetaFile;
            }
            return this;
        }

        public IGraphics CreateGraphics()
        {
            return (WFGraphics.FromImage(this));
        }

        HandleRef IGdiPlusHandle.GetGdiPlusHandle()
        {
            // HandleRef ties the native handle to img so the image stays alive while the handle is
            // used.
            IntPtr handle = WinformsFactory.GetNativeImageCore(this.img);
            return new HandleRef(this.img, handle);
        }
    }
}
