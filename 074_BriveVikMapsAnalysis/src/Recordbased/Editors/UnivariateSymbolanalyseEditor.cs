/*
 * Editor for single-column symbol analyses, built on the classified-analysis editor. It retitles
 * the classification page of the inherited page list and adds load and save symbol-set commands to
 * the classification editor's command set.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using  BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Classify;
using  BriveVik.Maps.Analysis.Common.SymbolSets;
using  BriveVik.Classify.WinForms.UI;
using  BriveVik.Classify.WinForms.UI.EditCtrlCommands;

namespace BriveVik.Maps.Analysis.Recordbased.Editors{
    public class UnivariateSymbolanalyseEditor:ClassifiedAnalysisEditor{
        public UnivariateSymbolanalyseEditor(UnivariateSymbolanalyse sa):base(sa){

        }

        public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav){
            List<UserControl> ret=base.GetPropertyPages(oNav);
            PageKlassifizierung pkl=null;
            // The first page is treated as the classification page only when the list holds more
            // than one page. With one page, or a first page of another type, nothing is retitled.
            if(ret.Count>1){
                pkl=ret[0] as PageKlassifizierung;
            }
            if(pkl!=null){
                SetPropertyPageText(pkl,RecordbasedAnalysisEditors_Resources.Symboldefinition);
            }
            return ret;
        }

        protected override string GetLabellingErlaeuterung(){
            return RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole;
        }

        protected override void OnAddCustomClassifyCommands(ISupportsExternalCommands suppExtCmds){
            base.OnAddCustomClassifyCommands(suppExtCmds);
            // The symbol-set commands are registered after the base commands.
            EditCtrlCommandLoadSymbolSet.AddToEditorCommands(suppExtCmds);
            EditCtrlCommandSaveSymbolSet.AddToEditorCommands(suppExtCmds);
        }

    }
}
