using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriveVik.Easymap.App.CalculatedData.UI
{
    /// <summary>
    /// TypeConverter for CalculatedDataSources.
    /// </summary>
    public class DataSourceTypeConverter : StringConverter
    {
        #region Protected Fields

        /// <summary>
        /// Caption for selecting CalculatedDataSources.
        /// </summary>
        protected List<string> sColCaptions = new List<string>();

        /// <summary>
        /// Names for selecting CalculatedDataSources.
        /// </summary>
        protected List<string> sColNames = new List<string>();

        #endregion Protected Fields

        #region Public Methods

        /// <summary>
        /// Initialize data for TypeConverter
        /// </summary>
        /// <param name="manager"></param>
        public void FillValues(DataManager.DataManager manager)
        {
            // With no manager the lists keep their previous contents and are not cleared.
            if (manager == null)
            {
                return;
            }

            sColCaptions.Clear();
            sColNames.Clear();

            // Captions and names are added in pairs, so the same index in both lists refers to the
            // same data source. The conversions depend on this pairing.
            foreach (DataSource calcSource in manager.DataSources)
            {
                sColCaptions.Add(calcSource.Caption);
                sColNames.Add(calcSource.Name);
            }
        }

        #endregion Public Methods

        #region Protected methods

        /// <summary>
        /// Get DataManager from ITypeDescriptorContext
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected DataManager.DataManager GetDataManagerFromContext(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return null;
            }

            Column column = context.Instance as Column;
            if (column != null)
            {
                // The cast throws if the column's DataSource does not implement
                // IDataManagerProperty. A null DataSource makes the DataManager access throw as
                // well.
                return ((IDataManagerProperty)column.DataSource).DataManager;
            }

            return null;
        }

        /// <summary>
        /// Fill values for TypeConverter
        /// </summary>
        /// <param name="context"></param>
        protected void CheckFill(ITypeDescriptorContext context)
        {
            FillValues(GetDataManagerFromContext(context));
        }

        #endregion Protected methods

        #region TypeConverter Members

        /// <summary>
        /// Gets a collection of standard values for the data type that this type converter is designed for when provided with a format context.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The lists are rebuilt on every call, so the values shown follow the data sources of
            // the current context's column.
            CheckFill(context);
            // The standard values are the names; ConvertTo turns them into captions for display.
            return new TypeConverter.StandardValuesCollection(sColNames);
        }

        /// <summary>
        /// Gets a value indicating whether this object supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            CheckFill(context);
            return true;
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            CheckFill(context);
            // The assertion is the only type check here. Any value that is not a string simply
            // matches no caption.
            TraceHelper.Assert(value is string, false);
            // The byte counter wraps at 255 back to 0, so with 256 or more data sources this loop
            // never ends.
            for (byte i = 0; i < sColCaptions.Count; i++)
            {
                // The first matching caption wins, so when two sources share a caption the earlier
                // one is returned.
                if (value.Equals(sColCaptions[i]))
                {
                    return sColNames[i];
                }
            }

            // An unknown caption gives an empty string rather than an error.
            return string.Empty;
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            CheckFill(context);
            string valString = null;
            if (value != null)
            {
                valString = value.ToString();
            }

            // The assertion does not stop the method: a caption string is returned whatever
            // destination type was requested.
            TraceHelper.Assert(destinationType == typeof(string), false);
            for (byte i = 0; i < sColNames.Count; i++)
            {
                if (valString == sColNames[i])
                {
                    return sColCaptions[i];
                }
            }

            // A null value or a name that is not found gives an empty caption.
            return string.Empty;
        }

        #endregion TypeConverter Members
    }
}
