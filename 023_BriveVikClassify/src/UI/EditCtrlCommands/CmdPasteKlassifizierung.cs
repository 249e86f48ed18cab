/*
 * Pastes a classification from the clipboard format "LTKlassifizierung", held as XML bytes, into
 * the edited classification. The pasted data records which features it edited; colours and sizes
 * it did not edit are restored from clones taken before the copy. Afterwards custom tags are
 * cleared or rebuilt to match the control's CustomTagType, and the control is refreshed.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Xml;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	internal class CmdPasteKlassifizierung : EditCtrlCommand
	{
		public CmdPasteKlassifizierung( EditCtrl editCtrl )
			: base( editCtrl )
		{
		}
		public CmdPasteKlassifizierung( IContainer c )
			: base( c )
		{
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameKlassifizierungEinfuegen;
			}
		}
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.Einfuegen;
			}
		}
		/// <summary>
		/// Enabled only when the base allows it and the clipboard holds the format; any clipboard
		/// exception makes it report false instead of throwing.
		/// </summary>
		public override bool Enabled
		{
			[System.Diagnostics.DebuggerHidden]
			get
			{
				if( !base.Enabled )
					return false;
				try
				{
					return Clipboard.ContainsData( "LTKlassifizierung" );
				}
				catch
				{
					return false;
				}
			}
			set
			{
				base.Enabled = value;
			}
		}

		/// <summary>
		/// Returns the type of the first non-null tag, or null when no class has a tag.
		/// </summary>
		private Type DetectTagType( Klassifizierung k )
		{
			foreach( Werteklasse wk in k.Klassen )
			{
				if( wk.Tag != null )
				{
					return wk.Tag.GetType();
				}
			}
			return null;
		}

		private void ClearCustomTags( Klassifizierung k )
		{
			foreach( var item in k.Klassen )
			{
				item.Tag = null;
			}
			k.Restklasse.Tag = null;
		}
		protected override void DoCommand()
		{
			byte[] data = Clipboard.GetData( "LTKlassifizierung" ) as byte[];
			if( data == null )
				return;

			EditedFeature ef = EditedFeature.None;
			Klassifizierung kpaste = null;
			using( MemoryStream ms = new MemoryStream( data ) )
			{
				using( StreamReader sr = new StreamReader( ms ) )
				{
					using( EvtaRix xtr = new EvtaRix( sr ) )
					{
						xtr.WhitespaceHandling = WhitespaceHandling.None;
						xtr.XmlResolver = null;
						// The reader is moved forward two nodes before the helper reads the
						// EditedFeature value and then the elements.
						xtr.Read();
						xtr.Read();
						LTXmlReaderHelper helper = new LTXmlReaderHelper( xtr );
						ef = helper.GetEnumValue<EditedFeature>( "EditedFeature" );
						helper.ReadElements( null );
						kpaste = (Klassifizierung)helper.Read( "kl_base", null );
						// Returning here leaves the edited classification untouched.
						if( kpaste == null )
							return;
					}
				}
			}
			Klassifizierung k = EditCtrl.Klassifizierung;
			// Colours and both gradients are saved or cloned first, because CopyInto overwrites
			// them.
			k.SaveColors();
			BriveVik.Common.ColorManagement.Verlauf<Color> vf = (BriveVik.Common.ColorManagement.Verlauf<Color>)k.Farbverlauf.Clone();
			BriveVik.Common.ColorManagement.Verlauf<double> vg = (BriveVik.Common.ColorManagement.Verlauf<double>)k.Groessenverlauf.Clone();

			Klassifizierung.CopyInto( kpaste, k );
			// A paste that did not edit colour (or size, below) keeps the previous gradient; for
			// example, a paste with only Size set keeps the old colours.
			if( ( ef & EditedFeature.Color ) == 0 )
				k.ApplyColors( vf );
			if( ( ef & EditedFeature.Size ) == 0 )
				k.ApplySizes( vg );

			Type dType = DetectTagType( k );
			// Tags are cleared when none were found, when their type differs from CustomTagType,
			// or when the control has no custom tag type.
			if( dType == null || dType != null && EditCtrl.CustomTagType != dType || EditCtrl.CustomTagType == null )
			{
				ClearCustomTags( k );
			}
			// The last argument states whether the tag type is ICloneable.
			if( EditCtrl.CustomTagType != null )
				KlassifizierungHelper.InitKlassifizierungTags( k, EditCtrl.CustomTagType,
					BriveVik.Common.ComponentModel.LTComponentHelper.MatchType( EditCtrl.CustomTagType, typeof( ICloneable ) ) );

			ApplyChangesToEditCtrl();
			EditCtrl.SetVerteilungByDetection( true );
		}
	}
}
