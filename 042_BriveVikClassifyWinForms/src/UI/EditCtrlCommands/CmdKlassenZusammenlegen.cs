using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using System.Threading.Tasks;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
	/// <summary>
	/// Kommando zum Zusammenlegen von Werteklassen
	/// </summary>
	public class CmdKlassenZusammenlegen
		: EditCtrlCommand
	{
		public CmdKlassenZusammenlegen(EditCtrl editCtrl)
			: base(editCtrl)
		{
		}

        public CmdKlassenZusammenlegen(IContainer container)
            : base(container)
        {
        }

		protected override string CommandText
		{
			get
			{
				return Command_Resources.CmdNameWerteklassenZusammenlegen;
			}
		}
        protected override string GetXamlImageContent()
        {
            return Command_Resources.WerteklasseZusammenfassenXaml;
        }
		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled())
			{
				return false;
			}
			//Muss mehr als 1 selektiert sein
			if (SelektierteKlassen.Count() <= 1)
			{
				return false;
			}
            return IsIntervall(SelektierteKlassen, out _, out _);
		}
		/// <summary>
		/// Prüft ob die übergebenen Werteklasse eine interpolierte Intervallklasse ergab
		/// </summary>
		/// <param name="wks">Zu prüfende Werteklassen</param>
		/// <param name="minimum">Minimum des ermittelten Intervalls</param>
		/// <param name="maximum">Maximum des ermittelten Intervalls</param>
		/// <returns>
		/// Wenn für alle Minima und Maxima einer Klasse die anliegenden Werteklassen den identischen Wert besitzen (Interpolation anwendbar), dann true und minimum und maximum gesetzt, sonst false
		/// </returns>
		bool IsIntervall(IEnumerable<Werteklasse> wks, out System.IComparable minimum, out System.IComparable maximum)
		{
			// Counts each bound; a bound shared by two touching classes occurs twice. E.g.
			// [0,10],[10,20]: 10 occurs twice, so true with 0..20; [0,10],[20,30]: 10 and 20 once
			// each, so false.
			BriveVik.Common.Collections.ObjectCounter<IComparable> cnt = new BriveVik.Common.Collections.ObjectCounter<IComparable>();
			// A boxed NaN, compared by reference, marks "not yet set"; a null bound means open and
			// stays null. No classes leaves both NaN and returns true.
			IComparable zero = (IComparable)double.NaN;
            minimum = zero;
            maximum = zero;
			foreach (var wk in wks)
			{
				cnt.Add(wk.von);
				cnt.Add(wk.bis);
				//minimum 
				if (wk.von == null)
				{
					minimum = null;
				}
				else
				{
					if (ReferenceEquals(minimum, zero))
					{
						minimum = wk.von;
					}
					else if (minimum != null && minimum.CompareTo(wk.von) > 0)
					{
						minimum = wk.von;
					}
				}
				//maximum
				if (wk.bis == null)
				{
					maximum = null;
				}
				else
				{
					if (ReferenceEquals(maximum, zero))
					{
						maximum = wk.bis;
					}
					else if (maximum != null && maximum.CompareTo(wk.bis) < 0)
					{
						maximum = wk.bis;
					}
				}
			}
			//prüfen für alle Vals ob sie min oder max sind
			//habe sie nicht einzeln als min/max notieren können
			//nur davon ausgehend dass min oder max selektiert sind
			//sonst kann nicht interpoliert werden
			foreach (var _val in cnt.GetValues())
			{
				if (!ReferenceEquals(_val, minimum) && !ReferenceEquals(_val, maximum))
				{
					//übrige Werte müssen zweimal vorkommen
					if (cnt.GetCount(_val) < 2)
					{
						return false;
					}
				}
			}
			return true;
		}

        protected override async Task OnExecuteAsync(IExecutionContext executionContext)
        {
            await base.OnExecuteAsync(executionContext);

            if (EditCtrl == null)
			{
				return;
			}
			var wks = new List<Werteklasse>(SelektierteKlassen);
			Werteklasse wkNew = null;
			// Paired with RestoreColors and EndInit in finally, so both run even if deleting or
			// inserting throws.
			EditCtrl.Klassifizierung.BeginInit();
			EditCtrl.Klassifizierung.SaveColors();
			try
			{
				int pos = -1;
				for (int i = 0; i < EditCtrl.Klassifizierung.Count; i++)
				{
					if (wks.Contains(EditCtrl.Klassifizierung[i]))
					{
						if (pos < 0)
						{
							// The first selected class in list order is reused as the merged class
							// at its old index.
							wkNew = EditCtrl.Klassifizierung[i];
							pos = i;
						}
						EditCtrl.Klassifizierung.DeleteKlasse(i);
						// Deletion shifts later classes down; revisit this index.
						i--;
					}
				}
				if (pos >= 0)
				{
					IComparable min, max;
					IsIntervall(SelektierteKlassen, out min, out max);
					wkNew.von = min;
					wkNew.bis = max;
					EditCtrl.Klassifizierung.InsertKlasse(pos, wkNew);
				}
			}
			finally
			{
				EditCtrl.Klassifizierung.RestoreColors();
				EditCtrl.Klassifizierung.EndInit();
			}
			//Anpassungen am EditCtrl vornehmen
			ApplyChangesToEditCtrl();
		}
	}
}
