/*
 * Adapts the symbol editor's pages so the classification edits fonts instead of graphic symbols.
 * Each classification page gets a SizelessFont tag type, font column headers, a "Schrift" title
 * and its own size converter. Each labelling page is retitled and has its properties hidden.
 */
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Classify;
using  BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Common;
using System.Collections.Generic;

namespace BriveVik.Maps.Analysis.Recordbased.Editors{
    public class UnivariateTextuelleSymbolanalyseEditor:UnivariateSymbolanalyseEditor{

        private UnivariateTextuelleSymbolanalyse m_tsa;

        public UnivariateTextuelleSymbolanalyseEditor(UnivariateTextuelleSymbolanalyse tsa):base(tsa){
            this.m_tsa=tsa;
        }

        public override List<UserControl> GetPropertyPages(BriveVik.Maps.Analysis.PropertyPages.IAnalysisEditingController oNav){
            List<UserControl> coll=base.GetPropertyPages(oNav);

            // Visits every page from last to first. A page is checked against both types
            // independently, and no page is added or removed.
            for(int lcv=coll.Count-1;lcv>=0;lcv--){

                PageKlassifizierung pk=coll[lcv] as PageKlassifizierung;
                if(pk!=null){
                    pk.EditCtrl.CustomTagType=typeof(SizelessFont);
                    SetPropertyPageText(pk,RecordbasedAnalysisEditors_Resources.Schrift);

                    pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.SymbolFont,RecordbasedAnalysisEditors_Resources.Schriftart);
                    pk.EditCtrl.SetFeatureColumnHeader(EditedFeature.SymbolFontSize,RecordbasedAnalysisEditors_Resources.Schriftgroesse);
                    pk.EditCtrl.SetSizeTypeConverter(new BriveVik.Common.TypeConverter.SizeDoubleConverterCmButShowPt());
                }

                PageLabelling pl=coll[lcv] as PageLabelling;
                if(pl!=null){
                    SetPropertyPageText(pl,RecordbasedAnalysisEditors_Resources.Text);
                    pl.HideProperties();
                }
            }

            return coll;
        }

        /// <summary>
        /// Returns the text-specific explanation instead of the symbol one that the base editor
        /// returns.
        /// </summary>
        protected override string GetLabellingErlaeuterung(){
            return RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Texte;
        }
    }
}
