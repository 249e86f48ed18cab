using System.Collections.Generic;

namespace CYRINO.Easymap.Tours.Internal
{
    /// <summary>
    /// Contains the tour plan calculation result. The properties don't contain 
    /// a specific localization. They must be converted to localized strings.
    /// </summary>
    internal class TourResult
    {
        /// <summary>
        /// Both lists start empty and are only filled, never replaced.
        /// </summary>
        public List<ResultWeek> Weeks { get; } = new();

        /// <summary>
        /// These are the ids of visit orders that could not be placed in any week.
        /// </summary>
        public List<string> VisitOrderIdsNotPlanned { get; } = new();
    }
}
