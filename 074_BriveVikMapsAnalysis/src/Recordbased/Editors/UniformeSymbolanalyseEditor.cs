/*
 * Edits a uniform-symbol analysis through one symbol definition page that mirrors class 0 of the
 * analysis's first classification. Every change on that page is written back into that class.
 * GetPropertyPages builds the page list between BeginInit and EndInit. It seeds the page from
 * class 0 before subscribing to its PropertyChanged event, then appends the detail, labelling and
 * tooltip pages. Dispose removes the subscription held in the page field.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Classify;
using BriveVik.Common.Graphics.TransparentImage;

namespace BriveVik.Maps.Analysis.Recordbased.Editors{
    public class UniformeSymbolanalyseEditor:UnivariateSymbolanalyseEditor{
        private PageUniformeSymbole m_pageUs;

        public UniformeSymbolanalyseEditor(UniformeSymbolanalyse usa):base(usa){
        }

        /// <summary>
        /// Detaches the handler only if GetPropertyPages has already created a page.
        /// </summary>
        public override void Dispose(){
            if(this.m_pageUs!=null){
                this.m_pageUs.PropertyChanged-=new PropertyChangedEventHandler(pus_PropertyChanged);
            }
            base.Dispose();
        }


        /// <summary>
        /// Reads the classification of implementation 0 anew on every access. With no
        /// implementation it throws instead of returning null, so all the page setup and write-back
        /// below requires at least one implementation.
        /// </summary>
        private BriveVik.Classify.Klassifizierung Klassifizierung{
            get{
                if(((IKlassifizierteAnalyseImplementationProvider)this.m_analysis).AnalysisImplementation.Count<1){
                    throw new System.Exception(RecordbasedAnalysisEditors_Resources.UngueltigeAnalyse);
                }
                return ((IKlassifizierteAnalyseImplementationProvider)this.m_analysis).AnalysisImplementation.GetKlassifizierung(0);
            }
        }

        public override List<UserControl> GetPropertyPages(BriveVik.Maps.Analysis.PropertyPages.IAnalysisEditingController oNav){
            List<UserControl> ret=new List<UserControl>();
            this.BeginInit();

            if(this.m_analysis.Caption==null && this.UpdateCaptions){
                this.m_analysis.Caption=RecordbasedAnalysisEditors_Resources.EinheitlicheSymbole;
            }

            m_pageUs=this.CreatePage<PageUniformeSymbole>(null);

            // A classless or empty classification would leave index 0 undefined for the page reads
            // below, so it is regenerated with GenAequidistant(1,0.0,1.0) before they run.
            if(this.Klassifizierung.Klassenlos || this.Klassifizierung.Count<1){
                //es macht wenig Sinn diese Analyse zu betrachten, wenn klassenlos oder gar leer
                this.Klassifizierung.GenAequidistant(1,0.0,1.0);
            }
            this.SetPropertyPageText(m_pageUs,RecordbasedAnalysisEditors_Resources.Symboldefinition);
            // The page shows only class 0; any further classes are neither shown nor edited here.
            m_pageUs.Brush=this.Klassifizierung[0].farbe;
            m_pageUs.Symbolgröße=this.Klassifizierung[0].Symbolsize;
            m_pageUs.Form=this.Klassifizierung[0].Tag as TransparentImage;

            ret.Add(m_pageUs);
            // Subscribing after the three assignments above keeps the page's initial values from
            // being echoed back into the classification.
            m_pageUs.PropertyChanged+=new PropertyChangedEventHandler(pus_PropertyChanged);

            this.InsertGenericPropertyPage(ret,m_analysis,RecordbasedAnalysisEditors_Resources.Details);

            this.InsertLabellingPage(ret,RecordbasedAnalysisEditors_Resources.Symboltext,RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole);
            this.InsertTooltipPage(ret,RecordbasedAnalysisEditors_Resources.Tooltipps,null);

            this.EndInit();

            return ret;
        }

        /// <summary>
        /// Copies the page's brush, size and shape into class 0. The cast expects a
        /// PageUniformeSymbole sender, and m_pageUs is the only page subscribed here.
        /// </summary>
        private void pus_PropertyChanged(object sender,PropertyChangedEventArgs e){
            PageUniformeSymbole pus=sender as PageUniformeSymbole;

            this.Klassifizierung[0].farbe=pus.Brush;
            this.Klassifizierung[0].Symbolsize=pus.Symbolgröße;
            this.Klassifizierung[0].Tag=pus.Form;
        }

        protected override string GetLabellingErlaeuterung(){
            return RecordbasedAnalysisEditors_Resources.BenutzerDefBeschriftung_Symbole;
        }
    }
}
