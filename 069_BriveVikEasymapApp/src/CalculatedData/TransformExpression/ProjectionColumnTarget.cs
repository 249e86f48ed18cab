/*
 * Output of a projection column: the X or Y coordinate, or WGS84.
 */
namespace BriveVik.Easymap.App.CalculatedData.TransformExpression {

    public enum ProjectionColumnTarget {
        X = 0,
        Y = 1,
        WGS84 = 2
    }
}
