/*
 * Forwards each Changed event of an Analysis to the layer's RaiseColoredElementChanged. The
 * Analyse setter moves the subscription from the old analysis to the new one. Dispose clears both
 * references and drops the subscription.
 */
using BriveVik.Common.ComponentModel;
using System;

namespace BriveVik.Maps.Analysis.Layers
{
    internal class ColoredElementChangedEventRaiser : IDisposable
    {
        private AnalysisGeographicLayer m_analyseLayer = null;
        private Analysis m_analyse = null;

        public ColoredElementChangedEventRaiser(AnalysisGeographicLayer analyseLayer)
        {
            m_analyseLayer = analyseLayer;
        }

        public Analysis Analyse
        {
            get
            {
                return m_analyse;
            }
            set
            {
                // Unsubscribing before the field is replaced keeps the old analysis from still
                // calling into this layer.
                if (m_analyse != null)
                {
                    ((LTComponent)m_analyse).Changed -= new LTComponentChangedEventHandler(m_analyse_Changed);
                }

                m_analyse = value;

                if (m_analyse != null)
                {
                    ((LTComponent)m_analyse).Changed += new LTComponentChangedEventHandler(m_analyse_Changed);
                }
            }
        }

        private void m_analyse_Changed(object sender, LTComponentChangedEventArgs e)
        {
            if (m_analyseLayer != null)
            {
                m_analyseLayer.RaiseColoredElementChanged();
            }
        }

        public void Dispose()
        {
            // Going through the setter detaches the handler; assigning only the field would leave
            // the subscription in place.
            Analyse = null;
            m_analyseLayer = null;
        }
    }
}
