/*
 * Turns values into display strings for a family of format settings and exposes this through
 * TypeConverter, IXmlSerializable and ICloneable. Subclasses supply the format string, supported
 * types and state. Format and ConvertTo both send each value through InternalFormat, and arrays
 * become a comma-separated list. Clone copies an instance through SaveState and LoadState, so
 * those two must agree.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Xml;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
    public abstract class BaseFormatSetting : TypeConverter, IFormatSetting, IXmlSerializable, ICloneable
    {
        public abstract string Name { get; }
        public abstract Type[] SupportedTypes { get; }
        public abstract bool IsTypeSupported(Type t);
        public abstract Type DefaultType { get; }
        public abstract FormatAllignment FormatAllignment { get; }
        public abstract string FormatString { get; }
        public abstract string SaveState();
        public abstract void LoadState(string val);
        public abstract void Clear();
        public abstract WizardPage SettingsControl { get; }


        /// <summary>
        /// Null yields null. IFormattable values use FormatString with the provider, so 1234.5
        /// under "#,0.00" gives "1,234.50" in the invariant culture.
        /// </summary>
        protected virtual string InternalFormat(object o, IFormatProvider formatProvider)
        {
            if (o == null)
                return null;
            if (o is IFormattable)
                return ((IFormattable)o).ToString(this.FormatString, formatProvider);
            return o.ToString();
        }

        public string Format(object o, IFormatProvider formatProvider)
        {
            // An int[] {1, 2} under "0" gives "1, 2". A null element adds nothing, and no
            // separator is written while the builder is empty, so leading nulls leave no stray
            // comma.
            if (o is Array)
            {
                StringBuilder builder = new StringBuilder();
                foreach (object item in (Array)o)
                {
                    if (builder.Length > 0)
                        builder.Append(", ");
                    builder.Append(this.InternalFormat(item, formatProvider));
                }
                return builder.ToString();
            }
            else
            {
                return this.InternalFormat(o, formatProvider);
            }
        }

        #region TypeConverter
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value == null || value is string)
                return value;
            throw new NotSupportedException();
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        /// <summary>
        /// The culture becomes the format provider. Any destination other than string returns null.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return this.Format(value, culture);
            return null;
        }
        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Subclasses pass base.ReadXml to ReadElements, but here null is passed. WriteXml mirrors
        /// this with WriteBaseClass(null).
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            helper.ReadElements(null);
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(null);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on the runtime type.
        /// The copy holds only what SaveState encodes, and every other field keeps that
        /// constructor's values.
        /// </summary>
        public object Clone()
        {
            string sav = SaveState();
            BaseFormatSetting cl = (BaseFormatSetting)Activator.CreateInstance(this.GetType());
            cl.LoadState(sav);
            return cl;
        }

        #endregion
    }
}
