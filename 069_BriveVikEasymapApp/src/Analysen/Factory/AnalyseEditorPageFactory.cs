/*
 * Builds classification pages for an analysis editor. CreatePageKlassifizierung gets a page from
 * InternalCreatePage, hands the edited feature to its edit control, then adds a data-basis pseudo
 * property carrying the factory's Analyse and Doc. Both are read only when a page is built, so
 * changing them later affects only pages built afterwards.
 */
using System;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Classify;
using BriveVik.Classify.WinForms.TabbedEditCtrl;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;

namespace BriveVik.Easymap.App.Analysen.Factory
{
    public class AnalyseEditorPageFactory : IAnalyseEditorPageFactory
    {
        private EMDocument m_doc;
        private Analysis m_analyse;

        public AnalyseEditorPageFactory(EMDocument doc, Analysis analyse)
        {
            m_doc = doc;
            m_analyse = analyse;
        }

        public EMDocument Doc
        {
            get { return m_doc; }
            set { m_doc = value; }
        }

        public Analysis Analyse
        {
            get { return m_analyse; }
            set { m_analyse = value; }
        }

        public PageKlassifizierung CreatePageKlassifizierung(EditedFeature ef)
        {
            PageKlassifizierung ret = InternalCreatePage(ef);
            if (ret != null)
            {
                ret.EditCtrl.EditedFeature = ef;
                InsertPseudoPropertyDatengrundlage(ret);
            }
            return ret;
        }

        private PageKlassifizierung InternalCreatePage(EditedFeature ef)
        {
            // Value gets a page from the parameterless constructor; any other feature gets a
            // tabbed edit control with the uniform view hidden and the new-style uniform control
            // enabled.
            if (ef == EditedFeature.Value)
                return new PageKlassifizierung();
            else
            {
                TabbedEditCtrl klCtrl = new TabbedEditCtrl(ef);
                klCtrl.ShowUniform = false;
                klCtrl.UseNewStyleUniformKlassifizierungCtrl = true;
                PageKlassifizierung ret = new PageKlassifizierung(klCtrl);
                return ret;
            }
        }

        private void InsertPseudoPropertyDatengrundlage(PageKlassifizierung pkl)
        {
            // Null is rejected before the property-view check, so it throws even when the view is
            // off; with the view off the page gets no data-basis entry.
            if (pkl == null)
                throw new ArgumentNullException("pkl");
            if (!EMCommandEditProperties.UsePropertyView)
                return;
            DatengrundlagePseudoPropertyDescriptor pd = new DatengrundlagePseudoPropertyDescriptor();
            pd.Analysis = Analyse;
            pd.Document = Doc;
            pkl.AddProperty(Analyse, pd, 1);
        }
    }
}
