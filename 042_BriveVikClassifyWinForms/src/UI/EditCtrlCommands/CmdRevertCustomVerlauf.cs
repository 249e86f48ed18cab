/*
 * Reverses the order of the class tags in the edit control's classification. The command is
 * visible only while the control edits a custom gradient.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    class CmdRevertCustomVerlauf : EditCtrlCommand
    {
        /// <summary>
        /// Default description used until CustomTypeDescription is set.
        /// </summary>
        string m_customTypeDescripotion = "Symbol";
        public CmdRevertCustomVerlauf(EditCtrl editCtrl) :
            base(editCtrl) { }
        public CmdRevertCustomVerlauf(IContainer c) :
            base(c) { }

        public string CustomTypeDescription
        {
            get => m_customTypeDescripotion;
            set
            {
                m_customTypeDescripotion = value;
                // Text is reassigned from CommandText on every set.
                Text = CommandText;
            }
        }
        protected override string CommandText => Command_Resources.CmdRevertCustomVerlauf;


        protected override string GetXamlImageContent() =>
            Common.Resources.Umdrehen;


        protected override Task OnExecuteAsync(IExecutionContext executionContext)
        {
            // The tags are first copied into a reversed array, so writing them back never reads a
            // tag already overwritten. For example, tags A, B, C become C, B, A. The Restklasse
            // tag is not touched.
            var aTags = EditCtrl.Klassifizierung.Klassen.Select(_wk => _wk.Tag).Reverse().ToArray();
            for (int i = 0; i < EditCtrl.Klassifizierung.Klassen.Count; i++)
                EditCtrl.Klassifizierung.Klassen[i].Tag = aTags[i];
            EditCtrl.UpdateKlassen();
            return Task.CompletedTask;
        }

        protected override bool CalcVisible()
        {
            if (!base.CalcVisible())
                return false;

            // Hidden unless the CustomGradient flag is set in EditedFeature.
            return (EditCtrl.EditedFeature&EditedFeature.CustomGradient)!=0;
        }
    }
}
