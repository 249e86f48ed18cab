/*
 * Deletes the selected value classes. At least one class always remains, and the command is
 * disabled when nothing or everything is selected. Deletion runs inside BeginInit/EndInit with
 * colours saved and restored, and the generation mode is marked as user-defined. Afterwards,
 * selection moves to the class that took the place of the lowest deleted index. If that index is
 * now past the end, the last class is selected, and otherwise the rest class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    public class CmdKlasseLoeschen : EditCtrlCommand
    {
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextDelWerteklasse;
        private System.ComponentModel.IContainer components;

        public CmdKlasseLoeschen(EditCtrl editCtrl) : base(editCtrl) { InitializeComponent(); }
        public CmdKlasseLoeschen( System.ComponentModel.IContainer c) : base(c) { InitializeComponent(); }


        protected override string CommandText
        {
            get { return Command_Resources.CmdNameWerteklasseLoeschen; }
        }

        protected override System.Drawing.Image CommandImage
        {
            get { return Command_Resources.KlasseLoeschen; }
        }

        public override bool Enabled
        {
            get
            {
                if( !base.Enabled)
                    return false;
                // Selecting every class would leave nothing, so that case is disabled as well.
                if (SelektierteKlassen.Count() < 1) return false;

                if( SelektierteKlassen.Count() == EditCtrl.Klassifizierung.Count)
                    return false;
                return true;
            }
            set
            {
                base.Enabled = value;
            }
        }

        protected override void DoCommand()
        {
            base.DoCommand();
            if( EditCtrl == null)
                return;
            // The selection is copied into a list before any class is removed.
            List<Werteklasse> temp = new List<Werteklasse>( SelektierteKlassen);

          
            EditCtrl.Klassifizierung.BeginInit();

            EditCtrl.Klassifizierung.SetLastGenModeToBenutzerdefiniert();
            EditCtrl.Klassifizierung.SaveColors();
            int nDeletedSKLMin = Int32.MaxValue;

            try
            {
                foreach (Werteklasse wk in temp)
                {
                    // The loop stops before the last remaining class would be deleted.
                    if( EditCtrl.Klassifizierung.Count <= 1)
                        break;
                    // The index is looked up again on every pass because earlier deletions shift
                    // the positions.
                    int nWK = wk.Klassifizierung.Klassen.IndexOf(wk);

                    nDeletedSKLMin = Math.Min(nDeletedSKLMin, nWK);

                    EditCtrl.Klassifizierung.DeleteKlasse(nWK);
                }
            }
            finally
            {
                // Colours are restored and EndInit/RaiseChanged are run in finally, so the
                // classification leaves init mode even if a deletion throws.
                EditCtrl.Klassifizierung.RestoreColors();
                EditCtrl.Klassifizierung.EndInit();
                EditCtrl.Klassifizierung.RaiseChanged();
            }

            ApplyChangesToEditCtrl();

            Werteklasse newSelection = EditCtrl.Klassifizierung.Restklasse;
            // Example: with 5 classes, deleting indices 3 and 4 leaves 3 classes and a minimum
            // index of 3. That index equals Count, so Klassen[2] is selected. If nothing was
            // deleted, the minimum stays Int32.MaxValue and the rest class is selected.
            if( nDeletedSKLMin >=0 && nDeletedSKLMin < EditCtrl.Klassifizierung.Klassen.Count)
                newSelection = EditCtrl.Klassifizierung.Klassen[ nDeletedSKLMin];
            if (nDeletedSKLMin == EditCtrl.Klassifizierung.Klassen.Count && EditCtrl.Klassifizierung.Klassen.Count > 0)
                newSelection = EditCtrl.Klassifizierung.Klassen[EditCtrl.Klassifizierung.Klassen.Count-1];


            EditCtrl.SelektierteKlassen = new[] { newSelection }; 
        }

        protected override void ApplyChangesToEditCtrl()
        {
            base.ApplyChangesToEditCtrl();

            // Besides the base refresh, this lets the control update its distribution display from
            // the generation mode that was just set.
            EditCtrl.SetVerteilungByLastGenMode();
        }

        /// <summary>
        /// nKlasse is one-based, so 1 deletes the first class. No BeginInit or Count check is done
        /// here.
        /// </summary>
        public void DeleteKlasse( int nKlasse)
        {
            

            EditCtrl.Klassifizierung.SaveColors();
            EditCtrl.Klassifizierung.DeleteKlasse(nKlasse - 1);
            EditCtrl.Klassifizierung.RestoreColors();

            ApplyChangesToEditCtrl();
            
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdKlasseLoeschen));
            this.localizedTextDelWerteklasse = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            resources.ApplyResources(this.localizedTextDelWerteklasse, "localizedTextDelWerteklasse");
        }


    }
}
