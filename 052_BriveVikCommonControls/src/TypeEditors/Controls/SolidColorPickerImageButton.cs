/*
 * Draws a color picker button whose face is a bitmap rendered from a XAML image definition, and
 * lets the button act as a plain push button. Setting the definition stores it, derives its cache
 * key and repaints. Painting then asks the shared image cache for a bitmap that fits the client
 * size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Winforms;


namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	[ToolboxItem( false )]
	public class SolidColorPickerImageButton : SolidColorPickerButton
	{
		public SolidColorPickerImageButton()
		{
		}


		private string m_xamlImageDef;
		private string m_xamlDefKey;
		[LocalizableAttribute( false )]
		[BrowsableAttribute( true )]
		public string XamlImageDefinition
		{
			get
			{
				return m_xamlImageDef;
			}
			set
			{
				if ( m_xamlImageDef == value )
					return;
				m_xamlImageDef = value;
				// The key is recomputed only here, so painting always looks up the image that
				// matches the current definition.
				m_xamlDefKey = BriveVik.Common.Graphics.XamlImageCache.GetXamlImageKey( value );
				Invalidate();
			}
		}


		protected override void PaintBackground( PaintEventArgs e )
		{
			// Without a definition, the base background is painted.
			if ( null == m_xamlImageDef )
			{
				base.PaintBackground( e );
				return;
			}

			Bitmap newXamlBitmap = BriveVik.Drawing.Winforms.Extensions.ToGDI( XamlImageCache.Instance.GetBitmap( m_xamlDefKey, m_xamlImageDef, ClientSize.FromGDI(), BackColor.FromGDI() ) );
			e.Graphics.DrawImage( newXamlBitmap, ClientRectangle.Location );
		}


		[DefaultValueAttribute(false)]
		public bool IsPushButton
		{
			get;
			set;
		}


		private static BrushEditor s_brushEditor = TypeEditorImplementations.CreateEditorInstance<BrushEditor>();
		protected override void OnClicked()
		{
			// A push button skips the base click handling.
			if ( IsPushButton )
				return;
			base.OnClicked();
		}
	}
}
