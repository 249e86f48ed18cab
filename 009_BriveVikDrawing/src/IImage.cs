/*
 * Describes a disposable, cloneable image with size, resolution, pixel format, palette, frames and
 * metadata property items, which can be rotated, flipped and saved to files or streams.
 * Multi-frame images are stepped through with GetFrameCount and SelectActiveFrame for a given
 * FrameDimension. PrepareDraw returns the image to draw, and CreateGraphics gives an IGraphics
 * that draws onto the image.
 */
using System;
using BriveVik.Drawing.Imaging;
using System.ComponentModel;
using System.IO;

namespace BriveVik.Drawing
{
	public interface IImage:  ICloneable, IDisposable, IHasDrawingFactory
	{
		[DefaultValue(false)]
		bool AutoDispose { get; set; }

		#region Moved from System.Drawing.Image

		/// <summary>
		/// pageUnit is passed by ref, so the call can report back the unit the bounds are measured
		/// in.
		/// </summary>
		RectangleF GetBounds(ref GraphicsUnit pageUnit);
		int GetFrameCount(FrameDimension dimension);
		PropertyItem GetPropertyItem(int propid);
		IImage GetThumbnailImage(int thumbWidth, int thumbHeight, GetThumbnailImageAbort callback, IntPtr callbackData);
		
		[Browsable(false)]
		int Flags { get;} 		
		
		[Browsable(false)]
		Guid[] FrameDimensionsList { get;}
		[Browsable(false), DefaultValue(false)]
		int Height { get;}
		float HorizontalResolution { get;}
		[Browsable(false)]
		ColorPalette	Palette { get;set;}
		SizeF PhysicalDimension { get;}
		PixelFormat PixelFormat { get;}
		[Browsable(false)]
		int[] PropertyIdList { get;}
		[Browsable(false)]
		PropertyItem[] PropertyItems { get;}
		ImageFormat RawFormat { get;}
		Size Size { get;}

		[DefaultValue(null), Localizable(false), TypeConverter(typeof(StringConverter))]
		object Tag { get; set;}

		float VerticalResolution { get;}

		[Browsable(false), DefaultValue(false)]
		int Width { get;}
		void RemovePropertyItem(int propid);
		void RotateFlip(RotateFlipType rotateFlipType);
		void Save(string filename);
		void Save(Stream stream, ImageFormat format);
		void Save(string filename, ImageFormat format);
		int SelectActiveFrame(FrameDimension dimension, int frameIndex);
		void SetPropertyItem(PropertyItem propitem);

		#endregion

		IImage PrepareDraw(bool usesTransparentColorReplacement);

		IGraphics CreateGraphics();
	}
}
