using System;
using BriveVik.Data.Common.Linq;

namespace BriveVik.Data.Common
{
    public static class ExtendedBindingListExtensions
    {
        /// <summary>
        /// Evaluates, if an expression is valid for a FilterDynamicExpression
        /// </summary>
        /// <param name="ds">List to evaluate the expression on</param>
        /// <param name="expression">Expression to check</param>
        /// <returns>null, if everything is ok, else the error message</returns>
        public static string GetFilterError(this IExtendedBindingList ds, string expression)
        {
            if (ds == null)
            {
                throw new ArgumentNullException();
            }

            // The filter row is disposed whether parsing succeeds or fails.
            using (var filterRow = ds.CreateFilterRow())
            {
                try
                {
                    // Only parsing matters here; any parse failure becomes the returned message
                    // instead of an exception.
                    var ex = FilterDynamicExpression.ParseLambda(filterRow, typeof(bool), expression, false);

                    return null;
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
        }
    }
}
