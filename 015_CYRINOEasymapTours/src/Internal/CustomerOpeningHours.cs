using System;

namespace CYRINO.Easymap.Tours.Internal
{
    /// <summary>
    /// The opening hours of one weekday (TourPlanSettings.CustomerOpeningHours) evaluated for one
    /// customer row: up to two windows, in seconds since midnight.
    /// </summary>
    internal class CustomerOpeningHours
    {
        public bool Enabled { get; set; }

        public int? From1 { get; set; }
        public int? To1 { get; set; }

        public int? From2 { get; set; }
        public int? To2 { get; set; }

        public static CustomerOpeningHours FromRow(TourDataRow row, DayOfWeek day)
        {
            var settings = row.TourPlanSettings.CustomerOpeningHours[(int)day];
            return new CustomerOpeningHours
            {
                Enabled = settings.Enabled.Eval(row),
                From1 = settings.From1.Eval(row),
                To1 = settings.To1.Eval(row),
                From2 = settings.From2.Eval(row),
                To2 = settings.To2.Eval(row),
            };
        }

        /// <summary>
        /// True when the span from..to (seconds since midnight) lies within one of the windows.
        /// A closed day is never open; an open day without any window is open all day.
        /// </summary>
        public bool IsOpen(int from, int to)
        {
            if (!Enabled)
            {
                return false;
            }

            bool hasWindow1 = From1.HasValue && To1.HasValue;
            bool hasWindow2 = From2.HasValue && To2.HasValue;
            if (!hasWindow1 && !hasWindow2)
            {
                return true;
            }

            if (hasWindow1 && from >= From1.Value && to <= To1.Value)
            {
                return true;
            }
            if (hasWindow2 && from >= From2.Value && to <= To2.Value)
            {
                return true;
            }
            return false;
        }
    }
}
