/*
 * Reverses the order of the custom tags across the classes of the edited classification, leaving
 * the classes themselves in place. The command is visible only while the edited feature includes
 * Custom.
 */
using System;
using System.Linq;
using System.ComponentModel;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	internal class CmdRevertCustomVerlauf : EditCtrlCommand
	{
		private string m_customTypeDescripotion="Symbol";
		public CmdRevertCustomVerlauf( EditCtrl editCtrl )
			: base( editCtrl )
		{
		}
		public CmdRevertCustomVerlauf( IContainer c )
			: base( c )
		{
		}
		/// <summary>
		/// Setting this refreshes the command text and its tool item.
		/// </summary>
		public string CustomTypeDescription
		{
			get
			{
				return m_customTypeDescripotion;
			}
			set
			{
				m_customTypeDescripotion = value;
				this.Text = CommandText;
				UpdateToolItem();
			}
		}
		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdRevertCustomVerlauf;
			}
		}
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.CustomVerlaufUmdrehen;
			}
		}

		protected override void DoCommand()
		{
			// The tags are copied into an array first, so writing them back in reverse does not
			// read tags already overwritten; with tags A, B, C, class 0 gets C and class 2 gets A.
			object[] res = this.EditCtrl.Klassifizierung.Klassen.Select( _wk => _wk.Tag ).Reverse().ToArray();
			for( int i = 0; i < this.EditCtrl.Klassifizierung.Klassen.Count; i++ )
			{
				this.EditCtrl.Klassifizierung.Klassen[i].Tag = res[i];
			}
			this.EditCtrl.UpdateKlassen();
		}

		public override bool Visible
		{
			get
			{
				// Without a control the base visibility is used.
				if( this.EditCtrl == null )
					return base.Visible;
				return( EditCtrl.EditedFeature & EditedFeature.Custom ) != 0;
			}
			set
			{
				base.Visible = value;
			}
		}
	}
}
