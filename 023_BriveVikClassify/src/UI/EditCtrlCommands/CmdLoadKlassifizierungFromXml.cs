/*
 * Loads a classification from a user-chosen XML file and copies it into the edited one.
 * LoadFromXmlFile accepts two formats: files EM80Klassifizierung recognises, and XML written
 * through LTXmlWriterHelper with a Klassifizierung element. The loaded classification takes the
 * target data type, and its class tags are aligned with the control's custom tag type before
 * CopyInto. Read errors become exceptions with localised messages, which DoCommand shows in a
 * message box.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using BriveVik.Common.Xml;
using System.ComponentModel;
using BriveVik.Common.Controls.Localization;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	public class CmdLoadKlassifizierungFromXml : EditCtrlCommand
	{
		private LocalizedText localizedTextErrReadEM80Xml;
		private IContainer components;
		private LocalizedText localizedTextErrReadXmlTypfehler;
		private OpenFileDialog openFileDialogXml;

		public CmdLoadKlassifizierungFromXml( EditCtrl editCtrl )
			: base( editCtrl )
		{
			InitializeComponent();
		}
		public CmdLoadKlassifizierungFromXml( IContainer c )
			: base( c )
		{
			InitializeComponent();
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameKlassifizierungAusDateiLaden;
			}
		}
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.Oeffnen;
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CmdLoadKlassifizierungFromXml ) );
			this.openFileDialogXml = new System.Windows.Forms.OpenFileDialog();
			this.localizedTextErrReadEM80Xml = new LocalizedText( this.components );
			this.localizedTextErrReadXmlTypfehler = new LocalizedText( this.components );
			// 
			// openFileDialogXml
			// 
			resources.ApplyResources( this.openFileDialogXml, "openFileDialogXml" );
			this.openFileDialogXml.RestoreDirectory = true;
			// 
			// localizedTextErrReadEM80Xml
			// 
			resources.ApplyResources( this.localizedTextErrReadEM80Xml, "localizedTextErrReadEM80Xml" );
			resources.ApplyResources( this.localizedTextErrReadXmlTypfehler, "localizedTextErrReadXmlTypfehler" );
		}

		/// <summary>
		/// Builds a throwaway command with no EditCtrl only to read the localised text held by its
		/// component.
		/// </summary>
		private static string GetXmlErrReadEM80Xml
		{
			get
			{
				CmdLoadKlassifizierungFromXml cmdLoadKlassifizierungFromXml = new CmdLoadKlassifizierungFromXml( (EditCtrl)null );
				return cmdLoadKlassifizierungFromXml.localizedTextErrReadEM80Xml.Value;
			}
		}
		private static string GetXmlErrReadXmlTypfehler
		{
			get
			{
				CmdLoadKlassifizierungFromXml cmdLoadKlassifizierungFromXml = new CmdLoadKlassifizierungFromXml( (EditCtrl)null );
				return cmdLoadKlassifizierungFromXml.localizedTextErrReadXmlTypfehler.Value;
			}
		}

		/// <summary>
		/// Returns the loaded classification with DataType set to tDst, or throws. A string data
		/// type must match exactly on both sides: a stored string read as double is rejected, while
		/// a stored double read as int passes this check and is then checked through
		/// TypeConversionError.
		/// </summary>
		public static Klassifizierung LoadFromXmlFile( string filename, Type tDst )
		{
			Klassifizierung k = null;
			if( EM80Klassifizierung.ContainsEM80Klassifizierung( filename ) )
			{
				k = new Klassifizierung();
				k.DataType = tDst;
				// The EM80 reader fills the prepared instance and reports failure by returning
				// false.
				if( !EM80Klassifizierung.ReadKlassifizierung( filename, k ) )
				{
					throw new Exception( GetXmlErrReadEM80Xml );
				}
			}
			else
			{
				StreamReader sr = new StreamReader( filename );
				XmlTextReader txtr = new XmlTextReader( sr );
				try
				{
					txtr.WhitespaceHandling = WhitespaceHandling.None;
					// No XmlResolver, so external references in the file are not resolved.
					txtr.XmlResolver = null;
					LTXmlReaderHelper helper = new LTXmlReaderHelper( txtr );
					helper.ReadElements( null );
					// A null or non-Klassifizierung object leaves k null and leads to the
					// type-error exception below.
					object o = helper.Read( "Klassifizierung", null );
					k = o as Klassifizierung;
				}
				finally
				{
					txtr.Close();
				}
				if( k == null )
				{
					throw new Exception( GetXmlErrReadXmlTypfehler );
				}
				if( k.DataType == typeof( string ) || tDst == typeof( string ) )
				{
					if( k.DataType != tDst )
					{
						throw new Exception( GetXmlErrReadXmlTypfehler );
					}
				}
				// The type is switched before TypeConversionError is read, so that flag reflects
				// the conversion to tDst.
				k.DataType = tDst;
				if( k.TypeConversionError )
				{
					throw new Exception( GetXmlErrReadXmlTypfehler );
				}
			}
			return k;
		}
		/// <summary>
		/// Gives every class in kNew a tag of the control's CustomTagType. The first current
		/// class's tag is the template when its type matches, otherwise a default for the type. A
		/// tag is replaced when it is null or of the wrong type, and every class is replaced when
		/// CustomTagType is null.
		/// </summary>
		private void CheckTags( Klassifizierung kNew )
		{
			Type t = EditCtrl.CustomTagType;

			object objDef = EditCtrl.Klassifizierung.Count > 0 ?
				EditCtrl.Klassifizierung.Klassen[0].Tag : null;
			if( objDef == null || !BriveVik.Common.ComponentModel.LTComponentHelper.MatchType( objDef.GetType(), t ) )
			{
				objDef = KlassifizierungHelper.GetDefaultCustumTag( t );
			}
			ICloneable icDef = objDef as ICloneable;

			for( int i = 0; i < kNew.Klassen.Count; i++ )
			{
				Werteklasse wk = kNew.Klassen[i];
				if( wk.Tag == null ||
					t == null || !BriveVik.Common.ComponentModel.LTComponentHelper.MatchType( wk.Tag.GetType(), t ) )
				{
					// Cloning an ICloneable template keeps classes from sharing one tag object.
					object objEff = icDef != null ?  icDef.Clone() : objDef ;
					wk.Tag = objEff;
				}
			}
		}
		protected override void DoCommand()
		{
			Klassifizierung kl = null;
			if( openFileDialogXml.ShowDialog( EditCtrl ) == DialogResult.Cancel )
				return;
			try
			{
				// The file is converted to the data type of the classification being edited.
				kl = LoadFromXmlFile( openFileDialogXml.FileName, EditCtrl.Klassifizierung.DataType );
			}
			catch( Exception ex )
			{
				// On failure the message is shown and the current classification stays as it was,
				// because nothing has been copied yet.
				MessageBox.Show( ex.Message );
				return;
			}
			Klassifizierung klTarget = EditCtrl.Klassifizierung;

			// Tags are fixed on the loaded copy before CopyInto, so the target receives only
			// matching tags.
			CheckTags( kl );

			Klassifizierung.CopyInto( kl, klTarget );
			ApplyChangesToEditCtrl();
			EditCtrl.SetVerteilungByDetection( true );
		}
	}
}
