/*
 * Command that sizes a punctiform symbol style from a text style. It gets candidate text styles
 * through RequestTextualStylesFunc, lets the user pick one when there are several, and sets
 * Style.Size to that font's size times a factor.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.WinApi;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.Commands
{
	internal class CommandGroesseAnpassenAnText : Command
	{
		public CommandGroesseAnpassenAnText(PunctiformStyle style)
		{
			Name = nameof(CommandGroesseAnpassenAnText);
			Text = MapsLayoutStyles_Resources.CommandGroesseAnpassenAnTextCaption + "...";
			Style = style;
		}

		public PunctiformStyle Style { get; set; }

		public Func<IEnumerable<TextualStyle>> RequestTextualStylesFunc { get; set; }

		/// <summary>
		/// With text outside the symbol the factor is 0.5; inside it, form 11 gives 1.9 and any
		/// other form 1.8. For example, a font of size 10 inside a form-3 symbol gives size 18.
		/// </summary>
		float GetFaktor()
		{
			if (!Style.DisplayTextInsideSymbol)
				return 0.5f;
			
			if (Style.Form == 11)
				return 1.9f;

			return 1.8f;
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			// RequestTextualStylesFunc isn't set by the constructor, so it must be assigned before
			// execution; a missing style, source or empty list only beeps.
			if (Style == null || RequestTextualStylesFunc == null)
			{
				Win32.MessageBeep(Win32.MessageBeepStyle.MB_ERROR);
				return;
			}
			TextualStyle[] items = RequestTextualStylesFunc().ToArray();
			if ((items.Length == 0))
			{
				Win32.MessageBeep(Win32.MessageBeepStyle.MB_ERROR);
				return;
			}
			TextualStyle mt = items.FirstOrDefault();
			if (items.Length > 1)
			{
				mt = ChooseItemDialog.ChooseItem(executeArgs.ExecutionContext.GetParentWindow(), MapsLayoutStyles_Resources.SelectTextStyleTitle, MapsLayoutStyles_Resources.SelectTextStyleQuestion, items, null) as TextualStyle;
				// Null means a cancelled dialog or a non-TextualStyle choice, and the size stays
				// unchanged.
				if (mt == null)
					return;
			}
			float emSize = mt.Font.Size * GetFaktor();
			Style.Size = emSize;
		}
	}
}
