/*
 * Carries which kind of analysis change happened, alongside the change category that is passed to
 * the base event args; IsDataChange treats the change type as a set of bits.
 */
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Analysis
{
    /// <summary>
    /// Beschreibt den Typ einer Aenderung an einer Analyse
    /// </summary>
    public class AnalysisEventArgs : LTComponentChangedEventArgs
    {
        private AnalysisChangeType m_act;

        public AnalysisEventArgs(AnalysisChangeType act, ChangeCategory category)
            : base(category)
        {
            m_act = act;
        }

        public AnalysisChangeType ChangeType
        {
            get { return m_act; }
        }

        /// <summary>
        /// True whenever every DataChanged bit is set, even if other change flags are combined with
        /// it.
        /// </summary>
        public bool IsDataChange
        {
            get { return (this.ChangeType & AnalysisChangeType.DataChanged) == AnalysisChangeType.DataChanged; }
        }
    }
}
