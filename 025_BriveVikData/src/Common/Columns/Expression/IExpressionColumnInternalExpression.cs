/*
 * Gives read and write access to a column's internal expression text.
 */
namespace BriveVik.Data.Common.Columns.Expression
{
    public interface IExpressionColumnInternalExpression
    {
        string InternalExpression { get; set; }
    }
}
