/*
 * Decorators for filter delegates. Each returns a new function that calls the wrapped one and adds
 * error context, timing or input logging, so they can be chained around a compiled filter.
 */
using BriveVik.Common.PropertyGrid;
using Newtonsoft.Json.Linq;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using ErrorType = System.ValueTuple<string, string, string[]>;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle
{
    public static class StyleGeneratorHelper
    {
        public static Func<FilterData, bool> AddInfo(this Func<FilterData, bool> inner, ErrorType info)
        {
            Func<FilterData, bool> result = (FilterData f) =>
            {
                try
                {
                    var executionResult = inner(f);
                    return executionResult;
                }
                catch (Exception e)
                {
                    // The original exception stays as the inner exception, and the info tuple is
                    // embedded in the message text.
                    throw new Exception($"Error in filter {info}", e);
                }
            };

            return result;
        }

        public static Func<T, bool> AddTimeMeasurementInfo<T>(this Func<T, bool> inner, Action<long> measured)
        {
            Func<T, bool> result = (T f) =>
            {
                    // Measures wall-clock ticks of 100 ns; measured is called only when inner
                    // returns normally.
                    long start = DateTime.Now.Ticks;
                    var innerresult = inner(f);
                    long time = DateTime.Now.Ticks - start;

                    measured(time);

                    return innerresult;
            };

            return result;
        }

        public static Func<T, bool> AddParameterLogging<T>(this Func<T, bool> inner, Action<(T, bool)> parameterAction)
        {
            Func<T, bool> result = delegate (T f)
            {
                {
                    bool innerresult = inner(f);

                    (T, bool) tuple = (f, innerresult);
                    // Logging happens after evaluation and only when inner does not throw, pairing
                    // the input with its result.
                    parameterAction(tuple);
                    return innerresult;
                }
            };

            return result;
        }
    }
}
