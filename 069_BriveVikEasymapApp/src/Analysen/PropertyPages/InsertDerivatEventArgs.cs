using System;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
    /// <summary>
    /// Asks whether an analysis type (derivative) is offered on a page: the handler sets whether
    /// it is shown at all and whether it can be chosen. Both default to true.
    /// </summary>
    public class InsertDerivatEventArgs : EventArgs
    {
        public InsertDerivatEventArgs(AnalyseDerivat analyseDerivat)
        {
            AnalyseDerivat = analyseDerivat;
        }

        public AnalyseDerivat AnalyseDerivat { get; private set; }

        public bool ShouldInsert { get; set; } = true;

        public bool ShouldEnable { get; set; } = true;
    }
}
