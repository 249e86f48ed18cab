/*
 * Wraps a System.Drawing private font collection as a BriveVik collection. The WFFontManager
 * singleton registers it on construction and unregisters it on dispose. Each font added from a
 * file or memory triggers a change notice to the manager.
 */
using System;
using System.Linq;

using BriveVik.Drawing.Text;

namespace BriveVik.Drawing.Winforms
    {
    public sealed class WFPrivateFontCollection : PrivateFontCollection
        {
        private System.Drawing.Text.PrivateFontCollection _PrivateFontCollection;

        public WFPrivateFontCollection()
            {
            _PrivateFontCollection = new System.Drawing.Text.PrivateFontCollection( );
            WFFontManager.Instance.AddPrivateFontCollection( _PrivateFontCollection );
            }
        public override BriveVik.Drawing.FontFamily[] Families
            {
            get
            {
                // Each read builds new wrapper objects that pair each family's name with its
                // System.Drawing family.
                return _PrivateFontCollection.Families.Select( ff => new FontFamily( ff.Name, ff ) ).ToArray( );
                }
            }

        public override void AddFontFile( string filename )
            {
            _PrivateFontCollection.AddFontFile( filename );
            // The notice comes after the add, so the manager sees the new font.
            WFFontManager.Instance.InstalledFontsChanged( );
            }

        public override void AddMemoryFont( nint fontData, int length )
            {
            _PrivateFontCollection.AddMemoryFont( fontData, length );
            WFFontManager.Instance.InstalledFontsChanged( );
            }
        public override void Dispose()
            {
            // Unregistering first keeps the manager from holding a collection that is already
            // disposed.
            WFFontManager.Instance.RemovePrivateFontCollection( _PrivateFontCollection );
            _PrivateFontCollection.Dispose( );
            }
        }
    }
