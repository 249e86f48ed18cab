namespace BriveVik.Maps.Analysis.PropertyPages
{
    /// <summary>
    /// Diese Schnittstelle sollte von PropertyPages implementiert werden,
    /// die XXXAnalysis-spezifischen PropertyPages darstellen.
    /// 
    /// Implementieren Sie eine Controller, der von AnalysisEditingController erbt und
    /// zusätzliche Funktionalitäten für Ihre Page bereitstellt und geben Sie diesen bei GetSpecializedObjectNavigator zurück.
    /// </summary>
    public interface ISpecializedAnalysisEditingControllerProvider
    {
        /// <summary>
        /// Gibt die XXXAnalysis-spezifische Controller zurück.
        /// Muss von AnalysisEditingController erben.
        /// </summary>
        IAnalysisEditingController GetSpecializedObjectNavigator(
            IAnalysisEditingController baseController);
    }
}
