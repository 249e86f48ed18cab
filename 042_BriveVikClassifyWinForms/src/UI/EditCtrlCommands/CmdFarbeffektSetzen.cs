/*
 * Sets a brush effect or a transparency on the selected classes, or on all classes when none is
 * selected, while each class keeps its own colour. The dialog shows the first class's brush with
 * its colour replaced by dark grey and with colour editing disabled. Each target class then gets a
 * clone of the edited brush that carries the class's representative colour combined with the
 * edited alpha. When all classes were targeted, the effective colour gradient is rebuilt
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	internal class CmdFarbeffektSetzen : EditCtrlCommand
	{
		public CmdFarbeffektSetzen(EditCtrl editCtrl) : base(editCtrl)
		{
		}

		public CmdFarbeffektSetzen(IContainer c) : base(c)
		{
		}

		/// <summary>
		/// Returns true when only solid brushes are allowed; the command then uses the
		/// transparency-only caption.
		/// </summary>
		bool NurTransparenz()
		{
			if (EditCtrl == null)
				return false;
			return EditCtrl.AllowedBrushTypes == BrushTypes.Solid;
		}

		protected override string CommandText
		{
			get
			{
				if (NurTransparenz())
					return Command_Resources.CmdFarbeffektSetzenNurTransparenzDesc;
				else
					return Command_Resources.CmdFarbeffektSetzenDesc;
			}
		}

		protected override string GetXamlImageContent()
		{
			return Command_Resources.TransparenzUndFarbeffektSetzenXaml;
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			// The command is hidden when there is no control or when no brush type is allowed,
			// whether that is expressed as None or as zero.
			Visible = EditCtrl != null && EditCtrl.AllowedBrushTypes != BrushTypes.None && EditCtrl.AllowedBrushTypes != 0;
			Text = CommandText;
		}

		protected override async System.Threading.Tasks.Task OnExecuteAsync(IExecutionContext executionContext)
		{
			await base.OnExecuteAsync(executionContext);
			if (EditCtrl == null)
				return;

			using BriveVik.Common.Controls.TypeEditors.Forms.BrushEditForm dlg = new BriveVik.Common.Controls.TypeEditors.Forms.BrushEditForm();
			dlg.DisableEditColor1();
			bool restklassenEinbeziehen = false;
			IEnumerable<Werteklasse> selektierteKlassen = SelektierteKlassen;

			// An empty selection switches to all classes and marks that the remaining classes are
			// included.
			if (selektierteKlassen.FirstOrDefault() == null)
			{
				selektierteKlassen = EditCtrl.Klassifizierung.Klassen;
				restklassenEinbeziehen = true;
			}

			Werteklasse wk = selektierteKlassen.FirstOrDefault();
			if (wk == null)
				return;

			Brush pinsel1 = (Brush)wk.farbe.Clone();
			pinsel1 = CommonBrush.ReplaceColor(pinsel1, Color.DarkGray, true);
			dlg.Pinsel = pinsel1;
			dlg.AllowedTypes = EditCtrl.AllowedBrushTypes;

			if (dlg.ShowDialog(EditCtrl) != DialogResult.OK)
				return;

			Brush pinsel2 = dlg.Pinsel;

			Color colorBrush = CommonBrush.GetRepresentativeColor(pinsel2);


			foreach (Werteklasse wk2 in selektierteKlassen)
			{
				Brush clone = (Brush)pinsel2.Clone();
				// For example, an edited brush with alpha 128 and a class coloured pure red give
				// ARGB(128, 255, 0, 0).
				Color colorAlpha = Color.FromArgb(colorBrush.A, CommonBrush.GetRepresentativeColor(wk2.farbe));

				// When all classes are targeted, a class that had no explicit colour and receives
				// a solid brush stays non-explicit. Every other class is marked explicit.
				bool explizitMarkierung = restklassenEinbeziehen && wk2.FarbeExplizit == false && clone is SolidBrush;
				wk2.farbe = CommonBrush.ReplaceColor(clone, colorAlpha);
				wk2.FarbeExplizit = !explizitMarkierung;
			}

			if (restklassenEinbeziehen)
			{
				// The effective gradient is derived from the updated classes, simplified, and
				// applied again across the whole classification.
				Verlauf<Color> v = Helper.EffektiverVerlauf.GetFarbverlauf(EditCtrl.Klassifizierung);

				SpecialVerlaufInterpolation.SimplifyVerlauf(v);

				EditCtrl.Klassifizierung.ApplyColors(v);
			}

			ApplyChangesToEditCtrl();
		}
	}
}
