/*
 * Holds the column names that the result tables of tour planning use: one set for the employee
 * (tour) table, one for the visit table and one for the unplanned-visit table. The visit tables
 * refer to employees through employeeId, which matches the employee table's id column.
 */
namespace CYRINO.Easymap.Tours
{
    /// <summary>Spaltennamen einer Mitarbeiter-Tabelle</summary>
    internal static class EmployeeColumns
    {
        /// <summary>Spalte an der in beiden Tabellen der Mitarbeiter erkannt wird.</summary>
        public const string id = "id";      //Mitarbeiter-Tabelle 
        public const string name = "name";
        public const string serviceTime = "serviceTime";
        public const string travelTime = "travelTime";
        public const string workingTime = "workingTime";
        public const string utilization = "utilization";
        public const string tours = "tours";
        public const string visits = "visits";
        public const string plannedCustomers = "plannedCustomers";
        public const string unplannedCustomers = "unplannedCustomers";
        public const string unplannedVisits = "unplannedVisits";
        /// <summary>
        /// Added to an existing tour table when the worker's result has it and the table does not.
        /// </summary>
        public const string sumTravelDistance = "sumTravelDistance";
    }

    /// <summary>Spaltennamen der Besuchs-Tabelle</summary>
    internal static class VisitColumns
    {
        /// <summary>Spalte an der in beiden Tabellen der Mitarbeiter erkannt wird.</summary>
        public const string id = "id";       // Visit-Tabelle
        /// <summary>
        /// Holds the id of the employee the visit belongs to.
        /// </summary>
        public const string employeeId = "employeeId"; // Mitarbeiter-Tabelle 
        public const string customerId = "customerId";
        public const string customerName = "customerName";
        public const string start = "start";
        public const string end = "end";
        public const string visitDate = "visitDate";
        public const string startTime = "startTime";
        public const string endTime = "endTime";
        public const string travelTime = "travelTime";
        public const string serviceTime = "serviceTime";
        public const string week = "week";
        public const string order = "order";
        public const string visit = "visit";
        public const string overnightStay = "overnightStay";
        /// <summary>
        /// Added to an existing visit table when the worker's result has it and the table does not.
        /// </summary>
        public const string travelDistance = "travelDistance";
    }

    /// <summary>
    /// Column names of the unplanned-visit table, a subset of the visit columns without times or
    /// order.
    /// </summary>
    internal static class UnplannedVisitColumns
    {
        /// <summary>Spalte an der in beiden Tabellen der Mitarbeiter erkannt wird.</summary>
        public const string id = "id";       // Unplanned Visit-Tabelle
        public const string employeeId = "employeeId"; // Mitarbeiter-Tabelle 
        public const string customerId = "customerId";
        public const string customerName = "customerName";
        public const string week = "week";
    }
}
