/*
 * Distinguishes no content, an expression and plain text.
 */
namespace BriveVik.Data.Common.Scripting
{
    public enum ExpressionContentTypes
    {
        None,
        Expression,
        Text,
    }
}
