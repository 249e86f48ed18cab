
/*
 * Which part of a string a substring expression takes: left, middle or right.
 */
namespace BriveVik.Easymap.App.CalculatedData.SubstringExpression {
    public enum SubstringExpressionMode {
        Left = 0,
        Mid = 1,
        Right = 2
    }
}
