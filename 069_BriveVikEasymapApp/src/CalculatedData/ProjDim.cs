/*
 * Selects the X or Y coordinate of a projection; X is the default.
 */
using BriveVik.Easymap.App.CalculatedData.TransformExpression;
using BriveVik.Easymap.App.Doc;

#nullable enable

namespace BriveVik.Easymap.App.CalculatedData {
    public enum ProjDim { X, Y }
}
