/*
 * Splits each selected value class in two. The user first picks a generation mode unless
 * AskGenModeUI is false. All data objects are bucketed by their current class index, and each
 * selected class is split using only the data in its bucket. The split generates a temporary
 * two-class classification and moves the original upper bound into a new class inserted directly
 * after. Buckets and indices are collected before any insertion, because inserting shifts class
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using System.ComponentModel;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    /// <summary>
    /// Beispielklasse, besser als tutorial anzusehen. Nicht für die eigentliche Arbeit besonders geeignet.
    /// </summary>
    public class CmdKlasseTeilen : EditCtrlCommand
    {
        /// <summary>
        /// Both constructors set this to true. When false, the dialog is skipped and the current
        /// GenMode is used.
        /// </summary>
        [Browsable(false)]
        public bool AskGenModeUI
        {
            get;
            set;
        }


        public CmdKlasseTeilen(EditCtrl editCtrl) : base(editCtrl) 
        {
            AskGenModeUI = true;
        }
        public CmdKlasseTeilen( IContainer c) : base(c) 
        {
            AskGenModeUI = true;
        }


        protected override string CommandText
        {
            get { return Command_Resources.CmdNameWerteklasseTeilen; }
        }

        protected override System.Drawing.Image CommandImage
        {
            get { return Command_Resources.KlasseTeilen; }
        }

        public override bool Enabled
        {
            get
            {
                if( !base.Enabled)
                    return false;
                // At least one selected class is required.
                if( SelektierteKlassen.Count() < 1) return false;


                return true;
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// The default is Gleichverteilt. The dialog writes the user's choice back here, so the
        /// next run preselects it.
        /// </summary>
        private GenModes m_genMode = GenModes.Gleichverteilt;

        /// <summary>
        /// Gets or sets the gen mode to use when splitting.
        /// </summary>
        /// <value>The gen mode.</value>
        public GenModes GenMode
        {
            get { return m_genMode; }
            set { m_genMode = value; }
        }


        private void TeileKlasse( Werteklasse wk, GenModes gm, IEnumerable<object> daten)
        {
            Klassifizierung k = wk.Klassifizierung;
            var temp = new Klassifizierung();
            // The temporary classification receives only this class's data.
            temp.GenWithMode(2, daten, gm);
            

            int i = k.Klassen.IndexOf(wk);
            if( i < 0)
                throw new Exception();

            // If the data cannot be split into two classes, the class stays unchanged and no error
            // is raised.
            if( temp.Klassen.Count != 2)
                return; 

            IComparable bis = wk.bis;

            // The original class is cut at the first temporary bound, and the new class covers the
            // rest. Example: a class from 0 to 100 split at 40 becomes 0–40 plus a new 40–100 at
            // index i+1.
            wk.bis = temp[0].bis;

            Werteklasse neu = new Werteklasse(k);
            neu.von = temp[0].bis;
            neu.bis = bis;
            k.InsertKlasse( i+1, neu);
        }

        private bool DoAskGenModeUI()
        {
            if( !AskGenModeUI)
                return true;

            using (DlgAskGenMode dlg = new DlgAskGenMode())
            {
                // Benutzerdefiniert and Merkmal are always hidden, and Äquidistant and Mittelwert
                // are hidden as well for non-numeric data types.
                dlg.HideGenMode(GenModes.Benutzerdefiniert);
                dlg.HideGenMode(GenModes.Merkmal);

                Type t = EditCtrl.Klassifizierung.DataType;
                bool isNumericType = LTComponentHelper.IsNumericType(t); 
                if( !isNumericType)
                {
                    dlg.HideGenMode(GenModes.Äquidistant);
                    dlg.HideGenMode(GenModes.Mittelwert);

                }

                dlg.GenMode = GenMode;
                // Returning false on cancel stops DoCommand before anything is changed.
                if (dlg.ShowDialog(EditCtrl) != DialogResult.OK)
                    return false;

                GenMode = dlg.GenMode;
                return true;
            }
        }

        protected override void DoCommand()
        {
            base.DoCommand();
            if( EditCtrl == null)
                return;

            if( !DoAskGenModeUI())
                return;

            List<List<object>> obs = new List<List<object>>();
            for (int i = 0; i < EditCtrl.Klassifizierung.Count; i++)
            {
                obs.Add(new List<object>());
            }
            // Objects with a negative index belong to no class and are ignored. An index beyond
            // the class count throws.
            foreach (var ob in EditCtrl.Daten)
            {
                int k = EditCtrl.Klassifizierung.AnalyseIndex(ob);
                if( k >= 0)
                {
                    if( k >= obs.Count)
                        throw new Exception();
                    obs[k].Add(ob);
                }
            }

            // Indices are recorded before splitting. Splitting inserts classes, so later lookups
            // would point to the wrong buckets.
            List<Werteklasse> temp = new List<Werteklasse>( SelektierteKlassen);
            List<int> tempInds = new List<int>();
            foreach (Werteklasse wk in temp)
            {
                tempInds.Add(wk.Klassifizierung.Klassen.IndexOf(wk));
            }
            

            EditCtrl.Klassifizierung.BeginInit();

            EditCtrl.Klassifizierung.SaveColors();
            try
            {
                for (int i = 0; i < temp.Count; i++)
                {
                    TeileKlasse( temp[i], GenMode, obs[ tempInds[i]]);
                }
            }
            finally
            {
                // RestoreColors and EndInit run even if a split throws.
                EditCtrl.Klassifizierung.RestoreColors();
                EditCtrl.Klassifizierung.EndInit();
            }

            ApplyChangesToEditCtrl();
        }
    }
}
