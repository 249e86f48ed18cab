namespace BriveVik.Maps.Analysis
{
	/// <summary>
	/// Kennzeichnet eine Analyse. Die Analysen leiten von <see cref="Analysis"/> ab; die
	/// gemeinsamen Operationen stehen als Erweiterungsmethoden neben Analysis.
	/// </summary>
	public interface IAnalysis
	{
	}
}
