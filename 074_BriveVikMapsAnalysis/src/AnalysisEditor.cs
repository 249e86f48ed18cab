using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.WindowlessComponents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Data.Enumerators;

namespace BriveVik.Maps.Analysis
{
    /// <summary>
    /// Base for analysis editor wizards. Subclasses supply the pages, validation and classification
    /// data. Init calls nest through a counter, and performance sections nest through a stack.
    /// </summary>
    public abstract class AnalysisEditor : IDisposable, IPerformanceMonitorSourceProperty
    {
        private int m_nEditMode;
        private bool m_bUpdateCaptions;
        private IAnalyseEditorPageFactory m_pageFactory;

        /// <summary>Soll der Name einer Eigenschaftsseite ebenfalls auf deren Beschriftung gesetzt werden?</summary>
        public static bool UseNamePropertyForPropertyPageCaption = true;

        /// <summary>Wird nach dem erzeugen des PageKlassifizierung aufgerufen</summary>
        /// <param name="pkl">Die Seite</param>
        protected virtual void OnPageKlassifizierungCreated(PageKlassifizierung pkl, EditedFeature ef)
        {
        }

        /// <summary>Gib eine Seite mit Klassifizierungseditor vom entsprechenden Typ zurück.</summary>
        /// <param name="ef">Typ der Analyse</param>
        protected virtual PageKlassifizierung CreatePageKlassifizierung(EditedFeature ef)
        {
            // Each Begin must be matched by exactly one End, which is why the End sits in the
            // finally block below.
            BeginPerformanceMonitorSection(string.Format("Erzeugen einer Seite vom Typ PageKlassifizierung ({0})", ef));

            PageKlassifizierung pkl = null;
            try
            {
                if (m_pageFactory != null)
                {
                    pkl = m_pageFactory.CreatePageKlassifizierung(ef);
                    // A factory must return a page already bound to the requested feature. Only
                    // the fallback path sets the feature itself.
                    TraceHelper.Assert(pkl.EditCtrl.EditedFeature == ef);
                }
                else
                {
                    pkl = new PageKlassifizierung();
                    pkl.EditCtrl.EditedFeature = ef;
                }

                // The hook runs after the feature is set on either path, so overrides can rely on
                // EditedFeature.
                OnPageKlassifizierungCreated(pkl, ef);
                return pkl;
            }
            finally
            {
                EndPerformanceMonitorSection();
            }
        }

        /// <summary>Setze die Beschreibung des Klassifizierungseditors einer Seite.</summary>
        protected void SetEditCtrlDescription(PageKlassifizierung pkl, Analysis a)
        {
            if (pkl == null || pkl.EditCtrl == null || pkl.EditCtrl.Klassifizierung == null)
                return;

            SetEditCtrlDescription(pkl.EditCtrl, a, pkl.EditCtrl.EditedFeature);
        }

        /// <summary>Setze die Beschreibung eines Klassifizierungseditors anhand der Analyse und des bearbeiteten Merkmals.</summary>
        protected void SetEditCtrlDescription(IKlassifizierungEditCtrl editCtrl, Analysis a, EditedFeature ef)
        {
            if (editCtrl == null || a == null)
                return;

            if (ef == EditedFeature.All)
            {
                editCtrl.Description = a.Caption;
                return;
            }

            // For a single feature, for example a caption of "Population" and one feature, the
            // result is "Population-" followed by the feature's converted name.
            editCtrl.Description = string.Format("{0}-{1}", a.Caption, EditedFeatureConverter.Instance.ConvertToString(ef));
        }

        /// <summary>Gebe eine Liste von Seiten des Analyseeditieres zurück.</summary>
        /// <remarks>Die Eigenschaftsseiten werden automatisch in ihre vorliegende Reihenfolge angezeigt</remarks>
        public abstract List<UserControl> GetPropertyPages(IAnalysisEditingController oNav);

        /// <summary>Gebe an, ob die angegebene Seite die Startseite ist</summary>
        /// <param name="page">Die gefragte Seite...</param>
        public abstract bool IsStartPage(UserControl page);

        /// <summary>Gebe an, ob die im Editor zusammengestellten Eigenschaften gültig sind.</summary>
        protected abstract bool IsValid();

        /// <summary>Besorge die aktuellen Daten für die Klassifizierung mit dem angegebenen Index.</summary>
        protected abstract TypedData InternalGetCurrentDataForKlassifizierung(int i);

        /// <summary>Beginne die Initialisierung des Editors.</summary>
        public void BeginInit()
        {
            // This is a counter, not a flag, so nested BeginInit/EndInit pairs work. Initializing
            // stays true until the outermost EndInit, and every BeginInit needs a matching
            // EndInit.
            m_nEditMode++;
        }

        /// <summary>Beende die Initialisierung des Editors.</summary>
        public void EndInit()
        {
            m_nEditMode--;
        }

        /// <summary>Gebe an, ob der Editor gerade initialisiert wird.</summary>
        protected bool Initializing
        {
            get { return m_nEditMode > 0; }
        }

        /// <summary>Initialisiere den Editor für eine neue Analyse.</summary>
        public virtual void InitializeNew(IAnalysisEditingController oNav)
        {
        }

        /// <summary>Gebe an, ob die im Editor zusammengestellten Eigenschaften gültig sind.</summary>
        public bool Valid
        {
            get { return IsValid(); }
        }

        /// <summary>Löse eine Ausnahme aus, wenn die Eigenschaften des Editors ungültig sind.</summary>
        protected void ThrowIfInvalid()
        {
            if (!Valid)
                throw new EditorSetupException("775437504: Die im Analyse-Editor zusammengestellten Eigenschaften sind ungültig.");
        }

        /// <summary>Erzeuge eine Seite des angegebenen Typs und setze ihre Beschriftung, wenn eine angegeben ist.</summary>
        protected T CreatePage<T>(string name) where T : UserControl, new()
        {
            T page = new T();
            if (name != null)
                SetPropertyPageText(page, name);
            return page;
        }

        protected void SetPropertyPageText(Control c, string s)
        {
            c.Text = s;

            // The Name is set as well as the Text, because pages are identified by Name.
            if (UseNamePropertyForPropertyPageCaption)
                c.Name = s; // bei Datenschnittstellenvorlage ist der Name der Datenschnittstelle entscheidend!
        }

        /// <summary>Gebe an, ob den Analyse-Editor anhand der Einstellungen die Caption der Analyse ändern soll.</summary>
        [Description("Soll der Editor anhand der Einstellungen die Caption der Analyse ändern?")]
        public bool UpdateCaptions
        {
            get { return m_bUpdateCaptions; }
            set { m_bUpdateCaptions = value; }
        }

        /// <summary>Fabrik, mit der die Seiten des Editors erzeugt werden.</summary>
        public IAnalyseEditorPageFactory PageFactory
        {
            get { return m_pageFactory; }
            set { m_pageFactory = value; }
        }

        /// <summary>Besorge die aktuellen Daten für die Klassifizierung mit dem angegebenen Index.</summary>
        public TypedData GetCurrentDataForKlassifizierung(int i)
        {
            return InternalGetCurrentDataForKlassifizierung(i);
        }

        /// <summary>Gebe die Ressourcen frei.</summary>
        public virtual void Dispose()
        {
        }

        private Stack<string> _PerformanceMonitorActions = new Stack<string>();

        /// <summary>
        /// Besorge einen PerformanceMonitor
        /// </summary>
        public IPerformanceMonitorSource PerformanceMonitorSource
        {
            get;
            set;
        }

        /// <summary>
        /// Beginne eine Aktion des Performancemonitor
        /// </summary>
        /// <param name="action"></param>
        protected void BeginPerformanceMonitorSection(string action)
        {
            // The monitor is optional. The action name is still pushed so that the matching End
            // can pop it.
            var monitor = this.PerformanceMonitorSource?.GetPerformanceMonitor();
            monitor?.BeginAction(action);
            _PerformanceMonitorActions.Push(action);
        }

        /// <summary>
        /// Beende eine Aktion des Performancemonitor
        /// </summary>
        protected void EndPerformanceMonitorSection()
        {
            // Pop throws if there is no open section, so End must never be called more often than
            // Begin.
            string action = _PerformanceMonitorActions.Pop();
            var monitor = this.PerformanceMonitorSource?.GetPerformanceMonitor();
            monitor?.EndAction(action);
        }
    }
}
