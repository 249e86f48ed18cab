/*
 * Moves the middle of the colour gradient onto the one selected class and recolours all classes
 * from the result. The selected index is turned into a fraction of the class range, and the
 * gradient stops on each side of the old middle are stretched or squeezed toward the new one. An
 * optional preview dialog, shown by default, must be confirmed before the change is applied.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
namespace BriveVik.Classify.UI.EditCtrlCommands
{
	internal class CmdVerlaufAuf0Zentrieren : EditCtrlCommand
	{
		public CmdVerlaufAuf0Zentrieren( EditCtrl editCtrl ) : base( editCtrl )
		{
			ShowPreviewDialog = true;
		}
		public CmdVerlaufAuf0Zentrieren( IContainer c ):base(c )
		{
			ShowPreviewDialog = true;
		}

		protected override string CommandText
		{
			get
			{
				return Command_Resources.AsymmetrischenFarbverlaufGenerieren;
			}
		}
		protected override System.Drawing.Image CommandImage
		{
			get
			{
				return Command_Resources.Farbverlauf_Auf_Klasse_setzen;
			}
		}

		/// <summary>
		/// Enabled with at least one selected class; CanDoCommand further requires exactly one.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if( !base.Enabled )
					return false;
				if( SelektierteKlassen.Count()<1 )
				{
					return false;
				}
				return true;
			}
			set
			{
				base.Enabled = value;
			}
		}
		/// <summary>
		/// Index of the single selected class, or -1 when none or several are selected.
		/// </summary>
		internal int Get0Klasse()
		{
			if( this.SelektierteKlassen.Count() != 1 )
				return -1;
			return this.EditCtrl.Klassifizierung.Klassen.IndexOf( this.SelektierteKlassen.First() );
		}
		public bool ShowPreviewDialog{get;set;}

		protected override bool CanDoCommand()
		{
			if( !base.CanDoCommand() )
				return false;
			if( Get0Klasse() < 0 )
				return false;
			return true;
		}
		/// <summary>
		/// The selected class index is mapped to a fraction of the class range, and the gradient
		/// middle (0.5) is moved there. With 5 classes, class 3 gives 3/4 = 0.75. With a single
		/// class the gradient is left as it is.
		/// </summary>
		public static void DoCommand( Klassifizierung k, int n0Klasse )
		{
			if( n0Klasse<0)
				throw new ArgumentException( "n0Klasse<0" );
			if( k.Klassen.Count < 2 )
				return;
			// The first class maps to 0 and the last to 1.
			float fAnteilNeu = (float)n0Klasse / (float)( k.Klassen.Count - 1 );
			DoCommand( k, 0.5f, fAnteilNeu );
		}

		/// <summary>
		/// Remaps the gradient so the colour at fAnteilAlt lands at fAnteilNeu. The old position
		/// must lie strictly inside (0, 1) because both of its sides are divided by; the new
		/// position may be 0 or 1.
		/// </summary>
		public static void DoCommand( Klassifizierung k, float fAnteilAlt, float fAnteilNeu )
		{
			if( fAnteilAlt <= 0 || fAnteilAlt >= 1 )
				throw new ArgumentOutOfRangeException();
			if( fAnteilNeu < 0 || fAnteilNeu > 1 )
				throw new ArgumentOutOfRangeException();
			if( fAnteilAlt == fAnteilNeu )
				return;
			BriveVik.Common.ColorManagement.Verlauf<Color> vfSrc = new BriveVik.Common.ColorManagement.Verlauf<Color>();
			BriveVik.Common.ColorManagement.Verlauf<Color> vfDst = k.Farbverlauf;
			// Scale factors for the left and right halves: with old 0.5 and new 0.75, fFactor1 is
			// 1.5 and fFactor2 is 0.5.
			float fFactor1 = fAnteilNeu / fAnteilAlt;
			float fFactor2 = ( 1 - fAnteilNeu ) / ( 1 - fAnteilAlt );
			// The colour at the old middle, which is carried to the new position.
			Color c0 = SpecialVerlaufInterpolation.GetColorInVerlauf( vfDst, 0.5f );
			// When the new position is an end, that end takes the middle colour instead of its
			// own.
			if( fAnteilNeu == 0 )
			{
				vfSrc.AddStuetzpunkt( 0, c0 );
			}
			else
			{
				vfSrc.AddStuetzpunkt( 0, vfDst[0].Wert );
			}
			if( fAnteilNeu == 1 )
			{
				vfSrc.AddStuetzpunkt( 1, c0 );
			}
			else
			{
				vfSrc.AddStuetzpunkt( 1, vfDst[vfDst.Count - 1].Wert );
			}
			// Only interior stops are remapped; the ends were set above. With the factors above, a
			// stop at 0.25 moves to 0.375 and one at 0.8 moves to 1 - 0.2 × 0.5 = 0.9.
			for( int i = 1; i < vfDst.Count - 1; i++ )
			{
				// A zero factor means the new position is an end, so stops on that side are
				// dropped rather than squeezed onto one point.
				if( vfDst[i].Anteil <= fAnteilAlt &&
					fFactor1 != 0 )
				{
					vfSrc.AddStuetzpunkt( vfDst[i].Anteil * fFactor1, vfDst[i].Wert );
				}
				else if( vfDst[i].Anteil > fAnteilAlt && fFactor2 != 0 )
				{
					vfSrc.AddStuetzpunkt(
						1 - ( 1 - vfDst[i].Anteil ) * fFactor2,
						vfDst[i].Wert );
				}
			}
			// With an even number of stops the middle colour is also set as a stop at the new
			// position.
			if( vfDst.Count % 2 == 0 )
			{
				vfSrc.AddStuetzpunkt( fAnteilNeu, c0 );
			}

			// Explicit colours are cleared on every class before the new gradient is applied.
			foreach( var wk in k.Klassen )
			{
				wk.FarbeExplizit = false;
			}
			k.ApplyColors( vfSrc );
		}

		protected override void DoCommand()
		{
			// Cancelling the preview leaves the classification unchanged.
			if( ShowPreviewDialog )
			{
				UI.PreviewVerlaufAuf0Zentrieren dlg = new UI.PreviewVerlaufAuf0Zentrieren();
				dlg.Command = this;
				if( dlg.ShowDialog( this.EditCtrl ) != System.Windows.Forms.DialogResult.OK )
				{
					return;
				}
			}
			base.DoCommand();
			// Get0Klasse is not -1 here, because CanDoCommand allowed the command only with
			// exactly one selected class.
			DoCommand( this.EditCtrl.Klassifizierung, Get0Klasse() );
			this.EditCtrl.UpdateKlassen();
		}
	}
}
