/*
 * Small internal extensions: one reads the text form of an expression tree, and the other turns a
 * JSON record into FilterData.
 */
using BriveVik.Common;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
    internal static class Helpers
    {
        public static string GetDebugView(this Expression exp)
        {
            if (exp == null)
            {
                return null;
            }

            // DebugView is non-public, so it is reached through reflection; a null expression
            // returns null.
            PropertyInfo propertyInfo = typeof(Expression).GetProperty("DebugView", BindingFlags.NonPublic | BindingFlags.Instance);
            return propertyInfo.GetValue(exp) as string;
        }

        public static FilterData ToFilterData(this JToken token)
        {
            FilterData filterData = default;
            filterData.Parameters = new Dictionary<string, object>();

            JToken parameters = token["Parameters"];

            foreach (JProperty prop in parameters)
            {
                // Each parameter value must be a JValue, or the cast throws; nested objects and
                // arrays are not accepted.
                filterData.Parameters[prop.Name] = ConvertMapLibreToFunc.Unwrap((JValue)prop.Value);
            }

            filterData.GeometryType = (string)token["GeometryType"];

            return filterData;
        }
    }
}
