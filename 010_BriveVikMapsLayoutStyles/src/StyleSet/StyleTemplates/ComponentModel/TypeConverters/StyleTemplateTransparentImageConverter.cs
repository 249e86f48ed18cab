/*
 * Converts between a symbol name or image file name and a TransparentImage. Names of well-known
 * symbols map to their image cache entries, and images holding those entries are shown by symbol
 * name again; other images show their file name without directory or extension.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateTransparentImageConverter
		: TransparentImageROConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string fileName)
			{
				// A non-None symbol name is replaced by its cache entry name; any other text is
				// used as a file name.
				var parsedSymbol = new WellKnownSymbolsConverter().ConvertFromString(fileName);
				if (parsedSymbol is WellKnownSymbols _wkt)
					if (_wkt != WellKnownSymbols.None)
						fileName = _wkt.ToImageCacheEntryName(false);

				IImage isImage = GlobalImageCache.GetImage(fileName, true);
				// Metafiles are colorized from the template style, while other images keep their
				// own colors.
				ColorizeMode colorizeMode = isImage is IMetafile ? ColorizeMode.TemplateStyle : ColorizeMode.ImageColors;

				var ti = new TransparentImage();
				ti.FileName = fileName;
				ti.ColorizeMode = colorizeMode;
				ti.TransparencyColor = Color.Magenta;
				return ti;
			}
			throw new NotSupportedException();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var ti = value as TransparentImage;

			if (ti != null)
			{
				// Either cache name variant counts as a match; a found symbol other than None is
				// shown by its name.
				var wellKnown = Enum.GetValues(typeof(WellKnownSymbols))
					.Cast<WellKnownSymbols>()
					.FirstOrDefault(wkt => wkt.ToImageCacheEntryName(true) == ti.FileName || wkt.ToImageCacheEntryName(false) == ti.FileName);
				if (wellKnown != WellKnownSymbols.None)
					return new WellKnownSymbolsConverter().ConvertToString(wellKnown);
			}

			var filename = base.ConvertTo(context, culture, value, destinationType);
			try
			{
				if (filename is string filenameString)
					filename = Path.GetFileNameWithoutExtension(filenameString); // only without image extension
			}
			catch (Exception)
			{
			}
			return filename;
		}

	}
}
