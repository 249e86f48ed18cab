/*
 * Supplies a histogram legend component with the classification and data column that a
 * record-based analysis uses for one edited feature. On each analysis change, OnAnalyseChanged
 * first casts the analysis to IKlassifizierteAnalyseImplementationProvider, throwing if a non-null
 * analysis lacks it, and then sets Klassifizierung and Daten. The lookups form a chain.
 * EditedFeatureIndex picks the first implementation slot whose feature flags overlap
 * GetEditedFeature. DataColumnIndex maps that slot to a column name and then to its ordinal in the
 * selected table, and GetDaten returns that column.
 */
using System;
using BriveVik.Common;
using System.Collections;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Recordbased
{
    public abstract class RecordBasedClassifiedAnalysisHistogramm : TypedHistogrammComponent<RecordbasedAnalysis>
    {
        /// <summary>
        /// Set only by InitNewAnalysis and null until an analysis implementing the provider is
        /// bound. While it is null, KlassifizierteAnalyseImplementation returns null and
        /// EditedFeatureIndex returns -1.
        /// </summary>
        private IKlassifizierteAnalyseImplementationProvider m_kaip = null;

        protected IKlassifizierteAnalyseImplementation KlassifizierteAnalyseImplementation
        {
            get
            {
                if (m_kaip == null)
                    return null;
                return m_kaip.AnalysisImplementation;
            }
        }

        private void InitNewAnalysis()
        {
            m_kaip = m_analyse as IKlassifizierteAnalyseImplementationProvider;
            if (m_analyse != null && m_kaip == null)
                throw new ArgumentException("Analyse muss IKlassifizierteAnalyseImplementationProvider implementieren");
        }

        /// <summary>
        /// gibt den Index zu dieser Klasse zurück (in der Analyse) oder -1
        /// </summary>
        protected int EditedFeatureIndex
        {
            get
            {
                if (m_kaip == null)
                    return -1;

                for (int i = 0; i < KlassifizierteAnalyseImplementation.Count; i++)
                {
                    // Flags are compared bitwise, so a slot for Size|Color matches a histogram
                    // asking for Color. When no slot overlaps, the loop ends and slot 0 is
                    // returned.
                    if ((KlassifizierteAnalyseImplementation.GetEditedFeature(i) & GetEditedFeature()) != 0)
                        return i;
                }

                return 0;
            }
        }

        protected int DataColumnIndex
        {
            get
            {
                // Rejects an index outside DataColumnNames, for example -1, or 2 when only two
                // names exist.
                if (EditedFeatureIndex >= m_analyse.DataColumnNames.Count || EditedFeatureIndex < 0)
                    return -1;
                string sColumn = m_analyse.DataColumnNames[EditedFeatureIndex];
                Column c = m_analyse.GeoReferencableSelectedTable.Columns[sColumn];
                if (c == null)
                    return -1;
                return c.Ordinal();
            }
        }

        protected virtual EditedFeature GetEditedFeature()
        {
            return EditedFeature.Color;
        }

        protected virtual int FirstDataColumn
        {
            get { return 0; }
        }


        protected virtual IEnumerable GetDaten()
        {
            if (m_analyse == null)
                return null;

            int iColumn = DataColumnIndex;
            if (m_analyse.DataColumnNames.Count > 0 && iColumn >= 0)
                return m_analyse.GeoReferencableSelectedTable.Columns[iColumn];
            else
                return null;
        }

        protected override void OnAnalyseChanged()
        {
            base.OnAnalyseChanged();

            InitNewAnalysis();

            if (m_analyse == null)
                return;

            // The implementation is non-null here, because InitNewAnalysis has already thrown for
            // an analysis without a provider.
            Klassifizierung = KlassifizierteAnalyseImplementation.GetKlassifizierung(EditedFeatureIndex);
            Daten = GetDaten();
            // Runs the base handling again, now that Klassifizierung and Daten belong to the new
            // analysis.
            base.OnAnalyseChanged();
        }
        
    }
}
