/*
 * Defines three period choices: day, week and month.
 */
namespace EasyView.Api.V1.Stat
{
    public enum LogAggregationMode
    {
        /// <summary>
        /// Underlying value 0, so this is the enum's default.
        /// </summary>
        Day,
        Week,
        Month
    }
}
