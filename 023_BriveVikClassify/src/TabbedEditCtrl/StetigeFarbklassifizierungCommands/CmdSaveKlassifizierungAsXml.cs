/*
 * Saves the continuous classification to an XML file by passing a wrapping control to the inner
 * save command. GetWrappingControl fills that control with the description, the data and a copy of
 * the current classification, regenerated into 50 equidistant classes and colored from the current
 * gradient. That copy is what the inner command receives, and the edited control is not changed.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdSaveKlassifizierungAsXml : StetigeFarbKlassifizierungCommand
    {
        public CmdSaveKlassifizierungAsXml(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdSaveKlassifizierungAsXml(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameKlassifizierungInDateiSpeichernStetig;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.Speichern;
            }
        }
        #endregion

        protected override void DoCommand()
        {
            //Instanziieren eines Wrappers und übergeben an die Command-Klasse
            using (EditCtrl wrappingEditCtrl = GetWrappingControl())
            {
                BriveVik.Classify.UI.EditCtrlCommands.CmdSaveKlassifizierungAsXml command = new BriveVik.Classify.UI.EditCtrlCommands.CmdSaveKlassifizierungAsXml(wrappingEditCtrl);
                command.Execute(EditCtrl);
            }
        }
    }
}
