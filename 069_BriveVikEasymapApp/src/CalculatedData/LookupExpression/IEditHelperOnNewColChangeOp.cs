/*
 * Callback that an edit helper receives when the new column changes.
 */
namespace BriveVik.Easymap.App.CalculatedData.LookupExpression {
    internal interface IEditHelperOnNewColChangeOp {

        void OnNewColumnChanged();
    }
}
