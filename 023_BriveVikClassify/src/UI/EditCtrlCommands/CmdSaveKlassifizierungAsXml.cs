/*
 * Writes the edited classification to a user-chosen XML file. The data is copied into a new
 * classification, whose classless bounds are computed from the control's data, and written as a
 * Klassifizierung element under a SavedKlassifizierung root, the element the XML loader reads.
 * Write errors are traced and shown to the user rather than thrown.
 */
using System;
using BriveVik.Common.Logging;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.Xml;
using System.IO;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	public class CmdSaveKlassifizierungAsXml : EditCtrlCommand
	{
		private SaveFileDialog saveFileDialogXml;

		public CmdSaveKlassifizierungAsXml( EditCtrl editCtrl )
			: base( editCtrl )
		{
			InitializeComponent();
		}
		public CmdSaveKlassifizierungAsXml( IContainer c )
			: base( c )
		{
			InitializeComponent();
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameKlassifizierungInDateiSpeichern;
			}
		}
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.Speichern;
			}
		}

		protected override void DoCommand()
		{
			if( this.EditCtrl == null )
				return;
			if( !string.IsNullOrEmpty( EditCtrl.Description ) )
			{
				// Suggests a file name built from the description with invalid characters replaced
				// by "_".
				this.saveFileDialogXml.FileName = BriveVik.Common.Strings.FilenameHelper.ReplaceInvalidCharacters( EditCtrl.Description, "_" ) + ".xml";
			}
			if( this.saveFileDialogXml.ShowDialog( this.EditCtrl ) == DialogResult.Cancel )
				return;

			// The copy receives the computed bounds, so the edited classification itself is not
			// changed by saving.
			Klassifizierung klSave = new Klassifizierung();
			Klassifizierung.CopyInto( this.EditCtrl.Klassifizierung, klSave );
			klSave.CalcAndSetKlassenlosBounds( this.EditCtrl.Daten );

			try
			{
				// FileMode.Create overwrites an existing file.
				using( FileStream f = new FileStream( saveFileDialogXml.FileName, FileMode.Create ) )
				{
					StreamWriter sw = new StreamWriter( f );
					{
						XmlTextWriter txtw = new XmlTextWriter( sw );
						{
							txtw.Formatting = Formatting.Indented;
							txtw.WriteStartDocument();
							LTXmlWriterHelper helper = new LTXmlWriterHelper( txtw );
							txtw.WriteStartElement( "SavedKlassifizierung" );
							helper.Write( "Klassifizierung", klSave, null );
							txtw.WriteEndElement();
							txtw.WriteEndDocument();
							// Flushing before closing the stream pushes the buffered XML into the
							// file.
							txtw.Flush();
							f.Close();
						}
					}
				}
			}
			catch( Exception ex )
			{
				TraceHelper.TraceError( ex, true );
				// The inner exception is shown when there is one, since it usually carries the
				// underlying cause.
				TraceHelper.DisplayError( this.EditCtrl, ex.InnerException ?? ex, true );
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CmdSaveKlassifizierungAsXml ) );
			this.saveFileDialogXml = new System.Windows.Forms.SaveFileDialog();
			// 
			// saveFileDialogXml
			// 
			resources.ApplyResources( this.saveFileDialogXml, "saveFileDialogXml" );
			this.saveFileDialogXml.RestoreDirectory = true;
		}
	}
}
