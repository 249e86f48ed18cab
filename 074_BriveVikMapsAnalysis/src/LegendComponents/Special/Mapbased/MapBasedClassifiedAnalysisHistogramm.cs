using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Classify;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.LegendComponents.Special.Common;
using BriveVik.Data.Common;
using System.Collections;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Mapbased
{
    /// <summary>
    /// Componente, die die Verteilung der Klassen innerhalb 
    /// der Analyse anzeigt.
    /// </summary>
    public abstract class MapBasedClassifiedAnalysisHistogramm
        : TypedHistogrammComponent<MapBasedAnalysis>,IClassifiedAnalysisLegend
    {
        /// <summary>
        /// Die Standardimplentation der Klassifizierung -> im Allgemeinen die Werteklassen.
        /// </summary>
        private IKlassifizierteAnalyseImplementationProvider m_kaip;

        /// <summary>
        /// Liefert die Eigentliche Kernimplementation, falls die Analyse eine Klassifizierte
        /// Analyse hält, ansonsten wird null geliefert.
        /// </summary>
        protected IKlassifizierteAnalyseImplementation KlassifizierteAnalyseImplementation 
        {
            get { return m_kaip==null?null:m_kaip.AnalysisImplementation; }
        }

        /// <summary>
        /// A null analysis is accepted and leaves m_kaip null. A non-null analysis that is not an
        /// IKlassifizierteAnalyseImplementationProvider throws ArgumentException.
        /// </summary>
        private void InitNewAnalysis()
        {
            m_kaip=m_analyse as IKlassifizierteAnalyseImplementationProvider;
            if(m_analyse!=null && m_kaip==null)
                throw new System.ArgumentException("Analyse muss IKlassifizierteAnalyseImplementationProvider implementieren");
        }

        /// <summary>
        /// Der Index der Datenspalte bzw. -1 wenn nicht bekannt, welche Spalte gezeichnet werden soll.
        /// </summary>
        public int DataColumnIndex 
        { 
            get 
            { 
                // Returns the first implementation column whose flags overlap GetEditedFeature()
                // in a bitwise AND. For example, if column 0 has Size and column 1 has FillColor,
                // FillColor yields 1. The result is -1 with no provider or no match.
                if(m_kaip==null) return -1; 
                EditedFeature ef=GetEditedFeature();
                for(int i=0;i<KlassifizierteAnalyseImplementation.Count;i++)
                {
                    // das Flag dieser Spalte ist im gesuchten Flag enthalten
                    if((KlassifizierteAnalyseImplementation.GetEditedFeature(i)&ef)!=0)
                        return i;
                }

                return -1; 
            } 
        }

        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        /// <returns>Das Flag</returns>
        protected virtual EditedFeature GetEditedFeature()
        {
            return EditedFeature.FillColor;
        }

        /// <summary>
        /// Liefert das Flag über die Art/Attribut der dargestellten Daten.
        /// </summary>
        public EditedFeature EditedFeature {  get { return GetEditedFeature(); } }

        /// <summary>
        /// Liefert den Index der ersten Datenspalte immer 1, falls die Analyse historische Daten hat, 
        /// muss ggf. die Property entsprechend überschrieben werden.
        /// </summary>
        protected virtual int FirstDataColumn
        {
            // Table columns are offset by this value, so data column i is read from table column
            // i+1.
            get { return 1; }
        }

        /// <summary>
        /// Liefert die aufzulistenden Daten.
        /// </summary>
        /// <returns>Die Enumerable der aufzulistenden Daten.</returns>
        protected virtual IEnumerable GetDaten()
        {
            // The result is null when the computed column lies past the end. For example, index 2
            // with offset 1 needs at least 4 columns.
            if(DataColumnIndex<0 || m_analyse.GeoSelectedTable.Columns.Count<=DataColumnIndex+FirstDataColumn)
                return null;
            return m_analyse.GeoSelectedTable.Columns[DataColumnIndex+FirstDataColumn];
        }

        /// <summary>
        /// Wird innerhalb von OnAnalyseChanged aufgerufen.
        /// </summary>
        protected override void OnAnalyseChanged()
        {
            // The base is called twice. The second call comes after Klassifizierung and Daten are
            // assigned, so it sees the new values.
            base.OnAnalyseChanged();

            InitNewAnalysis();
            // With no analysis, the previous Klassifizierung and Daten remain as they are.
            if(m_analyse==null)
                return;

            Klassifizierung=KlassifizierteAnalyseImplementation.GetKlassifizierung(DataColumnIndex);
            Daten=GetDaten();
            base.OnAnalyseChanged();
        }

        #region IClassifiedAnalysisLegend Member

        Analysis IClassifiedAnalysisLegend.Analyse
        {
            get { return Analyse; }
        }

        string  IClassifiedAnalysisLegend.DataColumnCaption
        {
            get 
            {
                // A caption exists only when GetDaten returns a Column. An out-of-range column
                // gives null.
                Column c=GetDaten() as Column;
                if(c!=null)
                    return c.InnerMostColumnCaption;
                return null;
            }
        }
        #endregion
    }
}
