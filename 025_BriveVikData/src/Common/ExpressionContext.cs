/*
 * Carries an expression's result, with HasValue marking whether Value was set.
 */
using System;
namespace BriveVik.Data.Common
{
    public class ExpressionContext
    {
        public Object Value;
        public Boolean HasValue;

        public ExpressionContext()
        {
        }
    }
}
