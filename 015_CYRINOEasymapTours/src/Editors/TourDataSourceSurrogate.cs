/*
 * Shows a TourDataSource's tour-plan settings as read-only properties in a property grid. Table
 * and column properties turn the names stored in the settings into captions by finding the table
 * in the document and, for columns, its column by name; when anything is missing they return null.
 * Calculation properties turn the stored expression strings into display text with a number,
 * minute or date converter. A static constructor registers the type with the property-spec type
 * description provider, and resource-named attributes set each property's label and category. No
 * property has a setter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using CYRINO.Easymap.Tours.Data;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.DataManager.FormatSettings;



namespace CYRINO.Easymap.Tours.Editors
{
    /// <summary>
    /// Surrogate class for administering the TourDataSource properties. This class adds the property attribute 
    /// to the properties of the <see cref="TourDataSource"/> class and subscribes the events of the source class.
    /// </summary>
    [DefaultResourceClass("CYRINO.Easymap.Tours.Editors.Resources")]
    internal class TourDataSourceSurrogate
    {
        /// <summary>
        /// Every getter reaches the settings through this field, so the data source and its
        /// TourPlanSettings must not be null while the grid reads properties.
        /// </summary>
        private TourDataSource _dataSource;

        public TourDataSourceSurrogate(TourDataSource dataSource)
        {
            this._dataSource = dataSource;
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so the type
        /// is registered before a grid inspects it.
        /// </summary>
        static TourDataSourceSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TourDataSourceSurrogate));
        }

        #region Basis

        /// <summary>
        /// Passed through as stored; null stays null.
        /// </summary>
        [LTPropertyRes("LastRun")]
        [CategoryRes("CatAllgemein", 10)]
        public DateTime? LastRun
        {
            get
            {
                return _dataSource.TourPlanSettings.LastRun;
            }
        }

        #endregion

        #region Mitarbeiter

        /// <summary>
        /// Shows the caption of the employee table found by its stored name, or null when the
        /// document has no object with that name.
        /// </summary>
        [LTPropertyRes("EmployeeTable")]
        [CategoryRes("CatEmployee", 10)]
        public string EmployeeTableName
        {
            get
            {
                var ds = _dataSource.Document.FindObjectByName(_dataSource.TourPlanSettings.EmployeeTableName);

                return (ds != null ? ds.Caption : null);
            }
        }

        /// <summary>
        /// Takes three lookups: the table by name, its IDataSource form, then the key column by
        /// name; null from any of them gives null instead of an exception.
        /// </summary>
        [LTPropertyRes("EmployeeTableKeyColumn")]
        [CategoryRes("CatEmployee", 10)]
        public string EmployeeTableKeyColumn
        {
            get
            {
                var ds = _dataSource.Document.FindObjectByName(_dataSource.TourPlanSettings.EmployeeTableName);

                IDataSource dataSource = ViewHelper.ToIDataSource(ds);
                // Columns is read with ?., so a source without a column collection also leads to
                // null.
                var c = (dataSource == null ? null : dataSource.Columns?.FindLocal(_dataSource.TourPlanSettings.EmployeeKeyColumnName));

                return (c != null ? c.Caption : null);
            }
        }

        /// <summary>
        /// Same lookup chain as the key column, using the name column setting.
        /// </summary>
        [LTPropertyRes("EmployeeTableNameColumn")]
        [CategoryRes("CatEmployee", 10)]
        public string EmployeeTableNameColumn
        {
            get
            {
                var ds = _dataSource.Document.FindObjectByName(_dataSource.TourPlanSettings.EmployeeTableName);

                IDataSource dataSource = ViewHelper.ToIDataSource(ds);
                var c = (dataSource == null ? null : dataSource.Columns?.FindLocal(_dataSource.TourPlanSettings.EmployeeNameColumnName));

                return (c != null ? c.Caption : null);
            }
        }

        #endregion

        #region Kunden

        /// <summary>
        /// Customer properties rank 9, after the employee ones at 10; the number is the category
        /// order argument.
        /// </summary>
        [LTPropertyRes("CustomerTable")]
        [CategoryRes("CatCustomer", 9)]
        public string CustomerTableName
        {
            get
            {
                var ds = _dataSource.Document.FindObjectByName(_dataSource.TourPlanSettings.CustomerTableName);

                return (ds != null ? ds.Caption : null);
            }
        }

        /// <summary>
        /// Same chain as the employee columns, applied to the customer table and its key column.
        /// </summary>
        [LTPropertyRes("CustomerTableKeyColumn")]
        [CategoryRes("CatCustomer", 9)]
        public string CustomerTableKeyColumn
        {
            get
            {
                var ds = _dataSource.Document.FindObjectByName(_dataSource.TourPlanSettings.CustomerTableName);
                IDataSource dataSource = ViewHelper.ToIDataSource(ds);

                var c = (dataSource == null ? null : dataSource.Columns?.FindLocal(_dataSource.TourPlanSettings.CustomerKeyColumnName));

                return (c != null ? c.Caption : null);
            }
        }

        /// <summary>
        /// Looks up the name column within the customer table.
        /// </summary>
        [LTPropertyRes("CustomerTableNameColumn")]
        [CategoryRes("CatCustomer", 9)]
        public string CustomerTableNameColumn
        {
            get
            {
                var ds = _dataSource.Document.FindObjectByName(_dataSource.TourPlanSettings.CustomerTableName);

                IDataSource dataSource = ViewHelper.ToIDataSource(ds);
                var c = (dataSource == null ? null : dataSource.Columns?.FindLocal(_dataSource.TourPlanSettings.CustomerNameColumnName));

                return (c != null ? c.Caption : null);
            }
        }

        /// <summary>
        /// Looks up the column that TourWorkerDataSource uses to join customers to employees.
        /// </summary>
        [LTPropertyRes("CustomerTableReferenceColumn")]
        [CategoryRes("CatCustomer", 9)]
        public string CustomerTableReferenceColumn
        {
            get
            {
                var ds = _dataSource.Document.FindObjectByName(_dataSource.TourPlanSettings.CustomerTableName);

                IDataSource dataSource = ViewHelper.ToIDataSource(ds);
                var c = (dataSource == null ? null : dataSource.Columns?.FindLocal(_dataSource.TourPlanSettings.CustomerReferenceColumnName));

                return (c != null ? c.Caption : null);
            }
        }

        #endregion

        #region Tourenplanung
        
        /// <summary>
        /// The settings already hold a caption for the route profile, so it is shown unchanged.
        /// </summary>
        [LTPropertyRes("RouteProfile")]
        [CategoryRes("CatSettings", 8)]
        public string RouteProfile
        {
            get { return _dataSource.TourPlanSettings.RouteProfileCaption; }
        }

        /// <summary>
        /// The d format string gives the short date pattern of the current culture.
        /// </summary>
        [LTPropertyRes("StartDate")]
        [CategoryRes("CatSettings", 8)]
        public string StartDate
        {
            get { return _dataSource.TourPlanSettings.StartDate.ToString("d"); }
        }

        #endregion

        #region Mitarbeiter Berechnung

        /// <summary>
        /// The week count may be a formula or a literal; GetExpressionText handles both, here with
        /// a number format.
        /// </summary>
        [LTPropertyRes("PlanningPeriod")]
        [CategoryRes("CatEmployeeSettings", 7)]
        public string PlanningPeriod
        {
            get { return GetExpressionText(_dataSource.TourPlanSettings.NumberOfWeeks.Expression, new EMZahlFormatSetting()); }
        }

        [LTPropertyRes("OvernightStays")]
        [CategoryRes("CatEmployeeSettings", 7)]
        public string OvernightStays
        {
            // Formatted as a number by the same rules.
            get { return GetExpressionText(_dataSource.TourPlanSettings.MaximumOvernightStaysPerWeek.Expression, new EMZahlFormatSetting()); }
        }

        #endregion

        #region Kunden Berechnung

        [LTPropertyRes("VisitRhytm")]
        [CategoryRes("CatCustomerSettings", 6)]
        public string VisitRhytm
        {
            // Formatted as a number by the same rules.
            get { return GetExpressionText(_dataSource.TourPlanSettings.VisitRhythmInWeeks.Expression, new EMZahlFormatSetting()); }
        }

        [LTPropertyRes("NumberVisitsPerWeek")]
        [CategoryRes("CatCustomerSettings", 6)]
        public string NumberVisitsPerWeek
        {
            // Formatted as a number by the same rules.
            get { return GetExpressionText(_dataSource.TourPlanSettings.NumberOfVisitsPerWeek.Expression, new EMZahlFormatSetting()); }
        }

        [LTPropertyRes("ServiceTime")]
        [CategoryRes("CatCustomerSettings", 6)]
        public string ServiceTime
        {
            // Uses the Minute special format, so a literal value is shown as a duration in
            // minutes.
            get { return GetExpressionText(_dataSource.TourPlanSettings.ServiceTime.Expression, new EMZahlFormatSetting(BriveVik.Data.FormatSettings.SonderformatType.Minute)); }
        }

        [LTPropertyRes("LastVisit")]
        [CategoryRes("CatCustomerSettings", 6)]
        public string LastVisit
        {
            // Uses a date-time format, so a literal is parsed and shown as a date.
            get { return GetExpressionText(_dataSource.TourPlanSettings.LastVisit.Expression, new EMDateTimeFormatSetting()); }
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Null or empty gives an empty string. Text that starts with = after trimming is a formula
        /// and becomes a display expression. Anything else is parsed invariantly with the converter
        /// and formatted again. If parsing throws or gives null or DBNull, the untrimmed text is
        /// returned as is. Example: with a number converter, text that is not a number throws in
        /// ConvertFromInvariantString, and the empty catch returns the text unchanged.
        /// </summary>
        private static string GetExpressionText(string expression, TypeConverter converter)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                if (expression.Trim().StartsWith("="))
                {
                    // The trimmed form is passed on, so leading spaces before = do not reach the
                    // parser.
                    expression = BriveVik.Data.Common.Scripting.ScriptingTagParser.ToDisplayExpression(expression.Trim());
                    return expression;
                }
                else
                {
                    string text = expression;

                    try
                    {
                        // The literal is parsed with the invariant culture because that is how it
                        // is stored.
                        object o = converter.ConvertFromInvariantString(expression);
                        // A null or DBNull result keeps the raw text instead of formatting an
                        // empty value.
                        if ((o != null) && (o != DBNull.Value))
                            text = converter.ConvertToString(o);
                    }
                    catch
                    {
                    }

                    return text;
                }
            }
            else
            {
                // Empty settings show as blank instead of null.
                return string.Empty;
            }
        }


        #endregion
    }
}
