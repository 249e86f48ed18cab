/*
 * COM-visible views over a format object held in the wrapper's Object. DisplayFormat reads the
 * format string and alignment when Object implements IFormatSetting; otherwise it falls back to an
 * empty string and Left. It converts values by treating Object as a TypeConverter.
 * KeyDisplayFormat and NumberDisplayFormat redeclare FormatSetting with a hard cast to a concrete
 * setting type and forward their properties to it.
 */
using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Data.DisplayFormat
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDisplayFormat))]
    public class DisplayFormat : Wrapper, IDisplayFormat
    {
        internal DisplayFormat() { }

        /// <summary>
        /// This is a hard cast, so ConvertToString throws InvalidCastException unless Object is a
        /// TypeConverter.
        /// </summary>
        internal System.ComponentModel.TypeConverter TypeConverter
        {
            get { return (System.ComponentModel.TypeConverter)this.Object; }
        }

        internal BriveVik.Data.IFormatSetting FormatSetting
        {
            // The 'as' cast yields null for any other object type, which drives the fallbacks in
            // FormatString and Alignment.
            get { return this.Object as BriveVik.Data.IFormatSetting; }
        }

        public string FormatString
        {
            get
            {
                var type = FormatSetting;
                if (type == null) return string.Empty;
                return type.FormatString;
            }
        }

        public DisplayFormatAlignment Alignment
        {
            get
            {
                if (FormatSetting == null) return DisplayFormatAlignment.Left;
                // The cast maps by numeric value, so both alignment enumerations must keep
                // matching numbers.
                return (DisplayFormatAlignment)FormatSetting.FormatAlignment;
            }
        }

        public string ConvertToString(object value)
        {
            return TypeConverter.ConvertToString(value);
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IKeyDisplayFormat))]
    public class KeyDisplayFormat : DisplayFormat, IKeyDisplayFormat
    {
        internal KeyDisplayFormat() { }

        /// <summary>
        /// 'new' hides the base property only when the member is reached through KeyDisplayFormat.
        /// The inherited FormatString and Alignment still use the base 'as' lookup. This cast
        /// throws if Object is not a KeyFormatSetting.
        /// </summary>
        internal new BriveVik.Data.FormatSettings.KeyFormatSetting FormatSetting
        {
            get { return (BriveVik.Data.FormatSettings.KeyFormatSetting)Object; }
        }

        public int PlacesCount
        {
            get { return FormatSetting.Stellen; }
            set { FormatSetting.Stellen = value; }
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(INumberDisplayFormat))]
    public class NumberDisplayFormat : DisplayFormat, INumberDisplayFormat
    {
        internal NumberDisplayFormat() { }

        /// <summary>
        /// This is a hard cast like the one in KeyDisplayFormat, so each of the three properties
        /// below throws if Object is not an EMZahlFormatSetting.
        /// </summary>
        internal new BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting FormatSetting
        {
            get { return (BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting)Object; }
        }

        public int DecimalPlaces
        {
            get { return FormatSetting.Dezimalstellen; }
            set { FormatSetting.Dezimalstellen = value; }
        }

        public string Appendix
        {
            get { return FormatSetting.AditionalText; }
            set { FormatSetting.AditionalText = value; }
        }

        public bool ThousandsSeparator
        {
            get { return FormatSetting.Tausendertrennzeichen; }
            set { FormatSetting.Tausendertrennzeichen = value; }
        }
    }
}
