/*
 * Holds a customer's opening-hours settings as scripting expressions: an on/off flag and two
 * from/to windows whose results may be null. The settings are saved and loaded as one XML child
 * element per property. By default the flag is true, the first window runs from 0 to 86340, and
 * the second window has no default expression text.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Winforms;

namespace CYRINO.Easymap.Tours
{
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////
    public class TourPlanCustomerOpeningHours : IXmlSerializable
    {
        /// <summary>
        /// Every expression here sets PreferInterpretation. Enabled defaults to the expression
        /// "true".
        /// </summary>
        public ScriptingExpression<bool> Enabled { get; } =
            new ScriptingExpression<bool>() { PreferInterpretation = true, DefaultExpression = "true" };

        /// <summary>
        /// The int? result type lets a window bound evaluate to no value, unlike the int fields of
        /// the work-day settings.
        /// </summary>
        public ScriptingExpression<int?> From1 { get; } =
            new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "0" };

        public ScriptingExpression<int?> To1 { get; } =
            new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "86340" };


        /////////////////////////////////////////////////////////////////////////
        public ScriptingExpression<int?> From2 { get; } =
            new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "" };

        public ScriptingExpression<int?> To2 { get; } =
            new ScriptingExpression<int?>() { PreferInterpretation = true, DefaultExpression = "" };

        /////////////////////////////////////////////////////////////////////////
        public TourPlanCustomerOpeningHours()
        {
        }

        /////////////////////////////////////////////////////////////////////////
        public TourPlanCustomerOpeningHours(bool enabled)
            : this()
        {
            // Only the disabled case changes anything. Both the default and the current expression
            // text are set to "false", so the instance starts out disabled.
            if (!enabled)
            {
                Enabled.DefaultExpression = "false";
                Enabled.Expression = "false";
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public XmlSchema GetSchema()
        {
            // No schema is supplied; returning null is the usual IXmlSerializable answer.
            return null;
        }

        /////////////////////////////////////////////////////////////////////////
        public void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);

            // Each element name is bound to its expression object, and ReadElements then routes
            // matching child elements to them. These names must match the ones WriteXml uses, or
            // the saved values will not be read back.
            helper.AddCustomHandler("Enabled", Enabled);
            helper.AddCustomHandler("From1", From1);
            helper.AddCustomHandler("To1", To1);
            helper.AddCustomHandler("From2", From2);
            helper.AddCustomHandler("To2", To2);
            helper.ReadElements();
        }

        /////////////////////////////////////////////////////////////////////////
        public void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            // The type attribute is left out because on reading the target type comes from the
            // bound property, not from the XML.
            var writeOptions = new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true };
            helper.Write("Enabled", Enabled, writeOptions);
            helper.Write("From1", From1, writeOptions);
            helper.Write("To1", To1, writeOptions);
            helper.Write("From2", From2, writeOptions);
            helper.Write("To2", To2, writeOptions);
        }

        /////////////////////////////////////////////////////////////////////////
    }
}
