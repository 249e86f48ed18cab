/*
 * Reads an employee's vacation days from a named table in the document and turns them into day
 * dates inside a planning period. The enabled flag and the table and column names are stored as
 * XML attributes. Initialize must run first: it resolves the table and columns by name and throws
 * ErrInvalidSettings if they cannot be found. GetVacationDates then finds the rows for a part's
 * key and expands each from–to range into single days. It keeps the days that fall inside the
 * period on an enabled weekday, and both stores the list on the part and returns it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using CYRINO.Easymap.Tours.Internal;
using CYRINO.Easymap.Tours.Properties;
using CYRINO.XServer.Client;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using Resources = CYRINO.Easymap.Tours.Properties.Resources;

namespace CYRINO.Easymap.Tours
{
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    public class TourPlanEmployeeVacation : IXmlSerializable
    {
        public bool Enabled { get; set; }
        public string TableName { get; set; }
        public string KeyColumnName { get; set; }
        public string DateColumnName { get; set; }
        public string DateToColumnName { get; set; }

        /// <summary>
        /// These are set only by Initialize. They stay null when the feature is disabled, which
        /// sends GetVacationDates down its empty-result path.
        /// </summary>
        private ILTComponent DataSource { get; set; }
        private Column KeyColumn { get; set; }
        private Column DateColumn { get; set; }
        private Column DateToColumn { get; set; }

        /////////////////////////////////////////////////////////////////////////
        public void Initialize(EMDocument doc)
        {
            if (!Enabled)
            {
                return;
            }
            DataSource = doc.FindObjectByName(TableName);
            // The null-conditional covers a name that finds no object as well as an object with no
            // data source; both end in the settings exception.
            var ds = (DataSource as ILTComponent)?.ToDataSource();
            if (ds == null)
            {
                throw new Exception(Resources.ErrInvalidSettings);
            }
            KeyColumn = ds.Columns.FindLocal(KeyColumnName);
            DateColumn = ds.Columns.FindLocal(DateColumnName);
            // DateToColumn is optional and not checked below, so a table with only a start-date
            // column yields single-day entries.
            DateToColumn = ds.Columns.FindLocal(DateToColumnName);

            if (KeyColumn == null || DateColumn == null)
            {
                throw new Exception(Resources.ErrInvalidSettings);
            }
        }

        /////////////////////////////////////////////////////////////////////////
        internal List<DateTimeOffset> GetVacationDates(TourDataPart part, PlanningPeriod planningPeriod)
        {
            var result = new List<DateTimeOffset>();
            // Every return path assigns part.VacationDates, so the part never keeps a list from an
            // earlier call.
            if (!Enabled || DataSource == null || KeyColumn == null || DateColumn == null)
            {
                part.VacationDates = result;
                return result;
            }
            var startDate = planningPeriod.StartDate.Date;
            // endDate is exclusive. With two weeks, days 0 through 13 after the start date qualify
            // and day 14 does not.
            var endDate = planningPeriod.StartDate.Date.AddDays(planningPeriod.NumberOfWeeks * 7);

            var ds = DataSource.ToDataSource();
            // Looks up, through a key-comparer index, the row indexes whose key column matches
            // part.Key; null means the employee has no rows.
            var list = ds.FindAny(KeyColumn, typeof(BriveVik.Data.Common.Indexing.LTKeyComparerIndex), part.Key);
            if (list == null)
            {
                part.VacationDates = result;
                return result;
            }
            foreach (int index in list.Values)
            {
                var row = ds[index];
                var dateFromValue = DateColumn.PropertyDescriptor.GetValue(row);
                // When the end column is missing, the value becomes DBNull, which matches neither
                // branch below, so dateTo stays null.
                var dateToValue = DateToColumn?.PropertyDescriptor?.GetValue(row) ?? DBNull.Value;
                DateTime? dateFrom = null;
                if (dateFromValue is DateTime)
                {
                    dateFrom = (DateTime)dateFromValue;
                }
                else
                {
                    // Strings are parsed with the current culture. An unparsable start leaves
                    // dateFrom null, and the whole row is skipped.
                    if (dateFromValue is string s && DateTime.TryParse(s, out var date1))
                    {
                        dateFrom = date1;
                    }
                }
                DateTime? dateTo = null;
                if (dateToValue is DateTime)
                {
                    dateTo = (DateTime)dateToValue;
                }
                else
                {
                    if (dateToValue is string s1 && DateTime.TryParse(s1, out var date2))
                    {
                        dateTo = date2;
                    }
                }
                // A row with no usable end date counts as a single day on its start date.
                if (dateTo == null)
                {
                    dateTo = dateFrom;
                }
                // Rows without a start are ignored even when they have a valid end date.
                if (dateFrom != null)
                {
                    // swap?
                    if (dateFrom.Value > dateTo.Value)
                    {
                        DateTime? swap = dateFrom;
                        dateFrom = dateTo;
                        dateTo = swap;
                    }
                    // Time of day is removed, so a range ending at midday still includes its last
                    // day.
                    var dt = dateFrom.Value.Date;
                    while (dt <= dateTo.Value.Date)
                    {
                        // Only the overlap is kept. A range from two days before the period start
                        // to period day 1 adds just days 0 and 1.
                        if (dt >= startDate && dt < endDate)
                        {
                            // Indexed by DayOfWeek, with Sunday=0 through Saturday=6, so
                            // EmployeeWorkDays needs seven entries in that order. Vacation on a
                            // day the employee doesn't work is not counted.
                            if (part.EmployeeWorkDays[(int)dt.DayOfWeek].Enabled)
                            {
                                // Days from overlapping rows are added once per row that covers
                                // them.
                                result.Add(dt);
                            }
                        }
                        dt = dt.AddDays(1);
                    }
                }
            }
            part.VacationDates = result;
            return result;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /////////////////////////////////////////////////////////////////////////
        public void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);

            // The current property values act as defaults when an attribute is absent.
            Enabled = helper.GetAttribute("Enabled", Enabled);
            TableName = helper.GetAttribute("TableName", TableName);
            KeyColumnName = helper.GetAttribute("KeyColumnName", KeyColumnName);
            DateColumnName = helper.GetAttribute("DateColumnName", DateColumnName);
            DateToColumnName = helper.GetAttribute("DateToColumnName", DateToColumnName);

            helper.ReadElements();
        }

        /////////////////////////////////////////////////////////////////////////
        public void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            // Everything is written as attributes, using the same names ReadXml looks for.
            helper.WriteAttributeString("Enabled", Enabled);
            helper.WriteAttributeString("TableName", TableName);
            helper.WriteAttributeString("KeyColumnName", KeyColumnName);
            helper.WriteAttributeString("DateColumnName", DateColumnName);
            helper.WriteAttributeString("DateToColumnName", DateToColumnName);
        }
    }
}
