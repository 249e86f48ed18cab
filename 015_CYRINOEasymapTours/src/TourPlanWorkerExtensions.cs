using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CYRINO.XServer.Client;
using CYRINO.Easymap.Tours.Internal;
using CYRINO.Easymap.Tours.Properties;

namespace CYRINO.Easymap.Tours {
    /// <summary>
    /// Provides extension methods for working with the <see cref="TourPlanWorker"/> class.
    /// </summary>
    internal static class TourPlanWorkerExtensions {
        #region DayOfWeek Setter / Getter

        /// <summary>
        /// Calculates the number of days in a given week's configuration.
        /// </summary>
        /// <param name="week">The week configuration</param>
        /// <returns>The number of days</returns>
        public static int NumDays(this Week week) => (week.Monday ?? false ? 1 : 0) +
                                                     (week.Tuesday ?? false ? 1 : 0) +
                                                     (week.Wednesday ?? false ? 1 : 0) +
                                                     (week.Thursday ?? false ? 1 : 0) +
                                                     (week.Friday ?? false ? 1 : 0) +
                                                     (week.Saturday ?? false ? 1 : 0) +
                                                     (week.Sunday ?? false ? 1 : 0);

        /// <summary>
        /// Lists the days in a given week's configuration.
        /// </summary>
        /// <param name="week">The week configuration</param>
        /// <returns>A collection of all days set true in the week</returns>
        public static List<DayOfWeek> ListDays(this Week week) {
            List<DayOfWeek> list = new List<DayOfWeek>();
            if (week.Monday==true)
                list.Add(DayOfWeek.Monday);
            if (week.Tuesday == true)
                list.Add(DayOfWeek.Tuesday);
            if (week.Wednesday == true)
                list.Add(DayOfWeek.Wednesday);
            if (week.Thursday == true)
                list.Add(DayOfWeek.Thursday);
            if (week.Friday == true)
                list.Add(DayOfWeek.Friday);
            if (week.Saturday == true)
                list.Add(DayOfWeek.Saturday);
            if (week.Sunday == true)
                list.Add(DayOfWeek.Sunday);
            return list;
        }

        /// <summary>
        /// Sets the specific day of the week on true or false.
        /// </summary>
        /// <param name="week">The week configuration</param>
        /// <param name="day">The day to convert</param>
        /// <param name="value">Set to true or false</param>
        public static void SetDay(this Week week, DayOfWeek day, bool value) {
            switch (day) {
            case DayOfWeek.Monday:
                week.Monday = value;
                break;
            case DayOfWeek.Tuesday:
                week.Tuesday = value;
                break;
            case DayOfWeek.Wednesday:
                week.Wednesday = value;
                break;
            case DayOfWeek.Thursday:
                week.Thursday = value;
                break;
            case DayOfWeek.Friday:
                week.Friday = value;
                break;
            case DayOfWeek.Saturday:
                week.Saturday = value;
                break;
            case DayOfWeek.Sunday:
                week.Sunday = value;
                break;
            }
        }

        /// <summary>
        /// Gets the value for a day
        /// </summary>
        /// <param name="week">The <see cref="Week"/> instance</param>
        /// <param name="day">The <see cref="DayOfWeek"/></param>
        /// <returns>True if the day is the week is "active"</returns>
        public static bool GetDay(this Week week, DayOfWeek day) {
            switch (day) {
            case DayOfWeek.Monday: return week.Monday ?? false;
            case DayOfWeek.Tuesday: return week.Tuesday ?? false;
            case DayOfWeek.Wednesday: return week.Wednesday ?? false;
            case DayOfWeek.Thursday: return week.Thursday ?? false;
            case DayOfWeek.Friday: return week.Friday ?? false;
            case DayOfWeek.Saturday: return week.Saturday ?? false;
            case DayOfWeek.Sunday: return week.Sunday ?? false;
            default: return false;
            }
        }

        /// <summary>
        /// Removes a day from the <see cref="Week"/> object
        /// </summary>
        /// <param name="workloadByDay">Referenced <see cref="WorkloadByDay"/> collection</param>
        /// <param name="week">The <see cref="Week"/> instance</param>
        /// <param name="day">The <see cref="DayOfWeek"/></param>
        public static void Remove(this ICollection<WorkloadByDay> workloadByDay, Week week, DayOfWeek day) {
            // Counts active days up to and including the given day; that count minus one is the
            // position of that day's entry in workloadByDay, which holds one entry per active day
            // in Monday-first order.
            int remainingWorkingDays = 0;

            for (int i = 0; i < 7; i++) {
                DayOfWeek dayOfWeek = ToDayOfWeekStartsMonday(i);
                if (week.GetDay(dayOfWeek)) {
                    remainingWorkingDays++;
                }

                // Example: Monday, Wednesday and Friday active, day is Friday; the count reaches
                // 3, so the third workload entry is removed and Friday is cleared.
                if (dayOfWeek == day) {
                    // When the collection holds fewer entries than this position, nothing is
                    // changed, neither the week nor the collection.
                    if (workloadByDay.Count < remainingWorkingDays) {
                        break;
                    }

                    // An inactive day has no entry of its own, so nothing is changed for it.
                    if (!week.GetDay(day)) {
                        break;
                    }

                    week.SetDay(day, false);
                    workloadByDay.Remove(workloadByDay.ElementAt(remainingWorkingDays - 1));
                    break;
                }
            }
        }


        /// <summary>
        /// Converts an index starting at a monday to a <see cref="DayOfWeek"/> enum
        /// </summary>
        public static DayOfWeek ToDayOfWeekStartsMonday(int iDay) {
            // Index 0 is Monday, unlike the DayOfWeek enum where Sunday is 0; only 0 to 6 are
            // accepted.
            switch (iDay) {
            case 0:
                return DayOfWeek.Monday;
            case 1:
                return DayOfWeek.Tuesday;
            case 2:
                return DayOfWeek.Wednesday;
            case 3:
                return DayOfWeek.Thursday;
            case 4:
                return DayOfWeek.Friday;
            case 5:
                return DayOfWeek.Saturday;
            case 6:
                return DayOfWeek.Sunday;
            default:
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Creates a copy of a week configuration
        /// </summary>
        /// <param name="week">The week to copy.</param>
        /// <returns>A new week configuration.</returns>
        public static Week Copy(this Week week) => new Week {
            Monday = week.Monday,
            Tuesday = week.Tuesday,
            Wednesday = week.Wednesday,
            Thursday = week.Thursday,
            Friday = week.Friday,
            Saturday = week.Saturday,
            Sunday = week.Sunday,
        };
        #endregion

        /// <summary>
        /// Known profile names map to localized texts, "default" is shown as car, any other profile
        /// keeps its server display name.
        /// </summary>
        public static string TranslateProfileDisplayName(this ProfileDescription profile) {
            switch (profile.Name) {
            case "car":
            case "default": return Resources.profileCar;
            case "van": return Resources.profileVan;
            case "electric_car": return Resources.profileElectricCar;
            case "bicycle": return Resources.profileBicycle;
            case "truck40t": return Resources.profileTruck40t;
            case "pedestrian": return Resources.profilePedestrian;
            default:
                return profile.DisplayName;
            }
        }

        /// <summary>
        /// Returns the short localized day name; values outside the enum fall back to Monday.
        /// </summary>
        public static string FormatString(this DayOfWeek dayOfWeek) {
            switch (dayOfWeek) {
            case DayOfWeek.Sunday:
                return Resources.So;
            case DayOfWeek.Tuesday:
                return Resources.Di;
            case DayOfWeek.Wednesday:
                return Resources.Mi;
            case DayOfWeek.Thursday:
                return Resources.Do;
            case DayOfWeek.Friday:
                return Resources.Fr;
            case DayOfWeek.Saturday:
                return Resources.Sa;
            case DayOfWeek.Monday:
            default:
                return Resources.Mo;
            }
        }

        public static bool IsEventType(this TourEvent tourEvent, TourEventType type) {
            if (tourEvent == null) {
                return false;
            }
            // A null event counts as not matching; EventTypes itself must not be null.
            return tourEvent.EventTypes.Contains(type);
        }

        public static double CalcWorkTime(this ResultDay resultDay,TourDataPart part, List<DateTimeOffset> additionalVacationDates = null) =>
            CalcWorkTime(resultDay.VisitDay.VisitDate!.Value, part, additionalVacationDates);

        /// <summary>
        /// Returns the weekly workload spread evenly over the active workdays, or 0 on non-working
        /// or vacation days. Example: 40 hours over 5 days gives 8 per day.
        /// </summary>
        public static double CalcWorkTime(this DateTimeOffset date, TourDataPart part,
            List<DateTimeOffset> additionalVacationDates = null) {
            if (!IsValidDay(date, part, additionalVacationDates)) {
                return 0d;
            }

            // If no workday is active, days is 0 but IsValidDay has already returned false, so the
            // division is never reached with 0.
            int days = part.WorkDays.NumDays();
            double weeklyWorkload = part.MaximumWeeklyWorkload;
            double time = weeklyWorkload / days;
            return time;
        }

        /// <summary>
        /// A date is valid only on an active weekday that is in neither the part's vacation dates
        /// nor the optional extra list; dates are compared by DateEqualityComparer.
        /// </summary>
        public static bool IsValidDay(this DateTimeOffset date, TourDataPart part,
            List<DateTimeOffset> additionalVacationDates = null) {
            DayOfWeek day = date.DayOfWeek;
            List<DayOfWeek> workDay = part.WorkDays.ListDays();

            if (!workDay.Contains(day)) {
                return false;
            }

            if (part.VacationDates.Contains(date, DateEqualityComparer.Instance)) {
                return false;
            }

            if (additionalVacationDates != null && additionalVacationDates.Contains(date, DateEqualityComparer.Instance)) {
                return false;
            }

            return true;
        }
    }
}
