/*
 * Whether a score adds raw values or value percentages; AddValues is the default.
 */
namespace BriveVik.Easymap.App.CalculatedData.Score {
    public enum ScoreModes {
        AddValues = 0,
        AddValuePercents = 1
    }
}
