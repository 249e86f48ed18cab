using BriveVik.Drawing;

namespace BriveVik.Common.Graphics
{
	/// <summary>
	/// This IconProvider can be used to describe a vector graphics XamlImage as bitmap icon
	/// XamlImageIconProvider can use a readonly XamlImages cache (XamlImageCache.Instance). Generated bitmaps are reused later.
	/// Set UseCache to false to always create new bitmaps and dispose them afterwards.
	/// </summary>
	public class XamlImageIconProvider : IIconProvider
	{
		public XamlImageIconProvider()
		{
		}

		/// <summary>
		/// The key stays null here, so with UseCache the definition is used for the cache lookup.
		/// </summary>
		public XamlImageIconProvider( string xamlImageDefinition )
			: this()
		{
			this.XamlImageDefinition = xamlImageDefinition;
		}

		public XamlImageIconProvider( string xamlImageDefinition, bool useCache )
			: this( xamlImageDefinition )
		{
			this.UseCache = useCache;
		}

		public XamlImageIconProvider( string xamlImageKey, string xamlImageDefinition )
			: this( xamlImageDefinition )
		{
			this.XamlImageKey = xamlImageKey;
		}

		/// <summary>
		/// when using the cache generated bitmaps are not disposed but still available. 
		/// They are used when the same icon is used again.
		/// In the case of UseCache==false both the generated intermediary bitmaps and the returned IIcons 
		/// one must be disposed by the the calling client.
		/// Default: false. When creating new icons be very careful with this: If used incorrectly bitmaps can be generated indefinitely without ever releasing them, so that the memory is not freed.
		/// </summary>
		public bool UseCache
		{
			get;
			set;
		}

		/// <summary>
		/// Contains the xaml vector graphics definition.
		/// When using icon sizes medium or large, it is recommended to use complex vector definitions instead of simple ones so that the icon does not look cartoonish.
		/// </summary>
		public string XamlImageDefinition
		{
			get;
			set;
		}

		/// <summary>
		/// The Key of the XamlBitmap/Xaml image that is used when using a cache (UseCache is true)
		/// </summary>
		public string XamlImageKey
		{
			get;
			set;
		}

		public IImage GetIcon( IconProviderArgs args )
		{
			// No definition means no icon; callers must handle null.
			if( string.IsNullOrEmpty( this.XamlImageDefinition ) )
				return null;

			// With the cache, an empty key makes the definition itself serve as the lookup; a key
			// lets entries be shared by name. Without the cache each call builds a new bitmap that
			// the caller must dispose.
			return UseCache
				? string.IsNullOrEmpty( XamlImageKey )
					? XamlImageCache.Instance.GetBitmap( XamlImageDefinition, args.Size, args.BackColor )
					: XamlImageCache.Instance.GetBitmap( XamlImageKey, XamlImageDefinition, args.Size, args.BackColor )
				: XamlImage.GetBitmap( XamlImageDefinition, args.Size, args.BackColor, false );
		}
	}
}
