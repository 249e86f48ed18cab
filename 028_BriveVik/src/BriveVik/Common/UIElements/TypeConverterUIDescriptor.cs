/*
 * Builds a type description for a value from a TypeConverter and an optional LTTypeEditor. The
 * converter's string form becomes the caption. When the editor can paint values, it paints into a
 * bitmap of the requested image size, and that bitmap becomes the icon.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using System;
using System.ComponentModel;

namespace BriveVik.Common.UIElements
{
	using TypeConverter = System.ComponentModel.TypeConverter;
	public class TypeConverterUIDescriptor : UITypeDescriptor
	{
		public TypeConverterUIDescriptor()
		{}

		public TypeConverterUIDescriptor( TypeConverter converter, LTTypeEditor editor )
		{
			Converter = converter;
            Editor = editor;
		}

		TypeConverter Converter { get; set; }
        LTTypeEditor Editor { get; set; }

        /// <summary>
        /// Returns false when there is no converter, when it cannot convert to string, or when the
        /// conversion throws. A failure while painting the icon still returns true, with only the
        /// caption set.
        /// </summary>
        public override bool GetTypeDescription( TypeDescription desc, object obj, object context, Size imageSize, bool noImage )
		{
			if ( Converter != null && Converter.CanConvertTo( typeof( string ) ) )
			{
				try
				{
					desc.Caption = ( string )Converter.ConvertToString( obj );
				}
                catch ( Exception )
				{
					return false;
				}
			}
			else
				return false;

			if ( Editor != null && Editor.GetPaintValueSupported() )
			{
				try
				{
                    var bitmap = WinformsFactory.Default.CreateBitmap(imageSize.Width, imageSize.Height);
                    using( var g = WinformsFactory.Default.CreateGraphics(bitmap))
                        Editor.PaintValue(obj, g, new Rectangle(Point.Empty, imageSize));
					desc.SetIconProvider( new StaticImageIconProvider( bitmap ), bitmap.Size );
				}
				catch ( Exception )
				{
					//this shold never happen
				}
			}


			return true;
		}
	}
}
