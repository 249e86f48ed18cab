/*
 * Paints a small picture for a property value by finding the value in a fixed list and rendering
 * the XAML definition at the same position. The constructor takes the two lists as parallel arrays
 * and builds one cache key per definition. PaintValue matches with object.Equals and falls back to
 * base painting when the value is unknown or its definition is null or empty.
 */
using System;
using System.ComponentModel;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.Graphics.TypeEditors
{
	public class GenericXamlPictureEditor : LTTypeEditor
	{
		protected string[] m_XamlDefs;
		protected object[] m_Values;
		protected string[] m_XamlKeys;

		public GenericXamlPictureEditor( object[] sValues, string[] xamlDefs )
		{
			if( sValues.Length != xamlDefs.Length )
				throw new ArgumentException( "sValues.Length != xamlDefs.Length" );

			m_XamlDefs = xamlDefs;
			m_Values = sValues;
			// Each key comes from the definition string's hash code, so identical definitions
			// share one cached bitmap.
			m_XamlKeys = xamlDefs.Select( x => string.Format( "GenericXamlPictureEditor_{0}", x.GetHashCode() ) ).ToArray();
		}

		public override bool GetPaintValueSupported( ITypeDescriptorContext context )
		{
			return true;
		}

		private int IndexOf( object value )
		{
			for( int i = 0; i < m_Values.Length; i++ )
			{
				if( object.Equals( value, m_Values[i] ) )
					return i;
			}

			return -1;
		}

		public override void PaintValue( PaintValueEventArgs e )
		{
			int i = IndexOf( e.Value );
			if( i < 0 )
			{
				base.PaintValue( e );
				return;
			}

			string xamlDef = m_XamlDefs[i];
			if( string.IsNullOrEmpty( xamlDef ) )
			{
				base.PaintValue( e );
				return;
			}

			var bmp = XamlImageCache.Instance.GetBitmap( m_XamlKeys[i], m_XamlDefs[i], e.Bounds.Size, e.Context.BackColor() );

			if( bmp != null )
				e.Graphics.DrawImage( bmp, e.Bounds );
		}
	}
}
