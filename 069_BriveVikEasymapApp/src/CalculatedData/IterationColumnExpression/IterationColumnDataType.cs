/*
 * Value type of an iteration column: string, double or bool, with string as the default.
 */
using BriveVik.Data.Common;
using BriveVik.Data.Common.Extensions;
using BriveVik.Common.Winforms;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.CalculatedData.IterationColumnExpression {
    public enum IterationColumnDataType {
        tString = 0,
        tDouble = 1,
        tBool = 2
    }   

}
