/*
 * Assigns symbol sizes to the classes as a linear range between a start size and an end size
 * chosen in a dialog. The dialog is seeded from the current classification. For a class-free
 * classification it uses the sizes found at the class-free minimum and maximum. Otherwise it uses
 * the first and last class, or 0 to 1 when there are fewer than two classes. CaptionMode only
 * switches the command's caption between two resource texts.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    public class CmdEditGroessenverlauf : EditCtrlCommand
    {
        private CaptionModes m_captionMode;

        public enum CaptionModes
        {
            EditSizes,
            EditWidths
        }

        public CmdEditGroessenverlauf(EditCtrl editCtrl) : base(editCtrl) { }
        public CmdEditGroessenverlauf( System.ComponentModel.IContainer c) : base(c) { }


        public CaptionModes CaptionMode
        {
            get { return m_captionMode; }
            // Changing the mode re-reads CommandText into Text and refreshes the tool item, so the
            // caption updates immediately.
            set
            {
                m_captionMode = value;
                Text = CommandText;
                UpdateToolItem();
            }
        }


        protected override string CommandText
        {
            get 
            {
                if (CaptionMode == CaptionModes.EditSizes)
                    return Command_Resources.CmdNameGroessenverlaufBearbeiten;
                return Command_Resources.CmdNameGroessenverlaufBearbeitenAlt; 
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get { return Command_Resources.EditGroessenverlauf; }
        
        }

        #region CanDoCommand
        protected override bool CanDoCommand()
        {

            // The command is available only when the edited-feature flags include Size.
            return (EditCtrl.EditedFeature & EditedFeature.Size) != 0;
        }
        #endregion

        protected override void DoCommand()
        {
            using (DlgSizes dlg = new DlgSizes())
            {
            // The size converter is passed on only when the control supplies one, so the dialog
            // otherwise keeps its own default.
            if (EditCtrl.GetSizeTypeConverter() != null)
                dlg.Converter = EditCtrl.GetSizeTypeConverter();

           
            if (EditCtrl.Klassifizierung.Klassenlos)
            {
                // In class-free mode the start and end sizes come from analysing the boundary
                // values themselves, not from list entries.
                Werteklasse kMin = EditCtrl.Klassifizierung.Analyse(EditCtrl.Klassifizierung.KlassenlosMin);
                Werteklasse kMax = EditCtrl.Klassifizierung.Analyse(EditCtrl.Klassifizierung.KlassenlosMax);
                dlg.SizeVon = kMin.Symbolsize;
                dlg.SizeBis = kMax.Symbolsize;
                dlg.ShowKlassenlosTexts();

            }
            else
                if (EditCtrl.Klassifizierung.Count >= 2)
                {
                    dlg.SizeVon = EditCtrl.Klassifizierung[0].Symbolsize;
                    dlg.SizeBis = EditCtrl.Klassifizierung[EditCtrl.Klassifizierung.Count - 1].Symbolsize;
                }
                else
                {
                    dlg.SizeVon = 0.0;
                    dlg.SizeBis = 1.0;
                }

            if (dlg.ShowDialog(EditCtrl) == DialogResult.Cancel)
                return;

            // Explicit sizes are removed before ApplySizes, so every class is resized from the new
            // range.
            EditCtrl.Klassifizierung.RemoveExplicitSizes();
            EditCtrl.Klassifizierung.ApplySizes(dlg.SizeVon, dlg.SizeBis);
            EditCtrl.UpdateKlassen();
            }
        }


    }
}
