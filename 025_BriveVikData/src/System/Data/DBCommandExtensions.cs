/*
 * Extension methods for IDbCommand parameters: AddParam declares a named, typed parameter without
 * a value, and SetParamValue later fills in a value by name. Living in the System.Data namespace,
 * they are available wherever that namespace is imported.
 */
using System.Data;
using System.Data.Common;

namespace System.Data
{
    public static class DBCommandExtensions
    {
        public static bool SetParamValue(this IDbCommand command, string paramName, object value)
        {
            // Returns false, and changes nothing, when no parameter has this name or the parameter
            // found is not an IDbDataParameter.
            IDbDataParameter param = command.Parameters.Contains(paramName)
                ? command.Parameters[paramName] as IDbDataParameter
                : null;

            if (param != null)
            {
                param.Value = value;
            }

            return param != null;
        }

        public static void AddParam(this IDbCommand command, string paramName, DbType paramType)
        {
            IDbDataParameter p1 = command.CreateParameter();
            p1.ParameterName = paramName;
            p1.DbType = paramType;

            command.Parameters.Add(p1);
        }
    }

}
