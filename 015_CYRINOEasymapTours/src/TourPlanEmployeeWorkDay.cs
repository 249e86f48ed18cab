/*
 * Holds one weekday's settings for an employee as scripting expressions: whether the day is
 * worked, its start time, a desired workload and a maximum workload. The settings are saved and
 * loaded as one XML child element per property, in the same way as the opening-hours settings. The
 * defaults are enabled, start 28800, desired 28800 and maximum 36000.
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
    /// <summary>
    /// Unlike the opening hours, the times and workloads are non-nullable int, so each must
    /// evaluate to a number.
    /// </summary>
    public class TourPlanEmployeeWorkDay : IXmlSerializable
    {
        /////////////////////////////////////////////////////////////////////////
        public ScriptingExpression<bool> Enabled { get; } =
            new ScriptingExpression<bool>() { PreferInterpretation = true, DefaultExpression = "true" };

        /////////////////////////////////////////////////////////////////////////
        public ScriptingExpression<int> StartTime { get; } =
            new ScriptingExpression<int>() { PreferInterpretation = true, DefaultExpression = "28800" };

        /////////////////////////////////////////////////////////////////////////
        public ScriptingExpression<int> MaxWorkload { get; } =
            new ScriptingExpression<int>() { PreferInterpretation = true, DefaultExpression = "36000" };

        /////////////////////////////////////////////////////////////////////////
        public ScriptingExpression<int> DesiredWorkload { get; } =
            new ScriptingExpression<int>() { PreferInterpretation = true, DefaultExpression = "28800" };

        /////////////////////////////////////////////////////////////////////////
        public TourPlanEmployeeWorkDay()
        {
        }

        /////////////////////////////////////////////////////////////////////////
        public TourPlanEmployeeWorkDay(bool enabled)
            : this()
        {
            // Only the disabled case changes anything. Both the default and the current expression
            // text become "false".
            if (!enabled)
            {
                Enabled.DefaultExpression = "false";
                Enabled.Expression = "false";
            }
        }

        /////////////////////////////////////////////////////////////////////////
        public XmlSchema GetSchema()
        {
            return null;
        }

        /////////////////////////////////////////////////////////////////////////
        public void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);

            // Element names must match those in WriteXml. ReadElements then routes each matching
            // child element to its bound expression.
            helper.AddCustomHandler("Enabled", Enabled);
            helper.AddCustomHandler("StartTime", StartTime);
            helper.AddCustomHandler("DesiredWorkload", DesiredWorkload);
            helper.AddCustomHandler("MaxWorkload", MaxWorkload);
            helper.ReadElements();
        }

        /////////////////////////////////////////////////////////////////////////
        public void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            // The type attribute is left out because the target type on reading comes from the
            // bound property.
            var writeOptions = new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true };
            helper.Write("Enabled", Enabled, writeOptions);
            helper.Write("StartTime", StartTime, writeOptions);
            helper.Write("DesiredWorkload", DesiredWorkload, writeOptions);
            helper.Write("MaxWorkload", MaxWorkload, writeOptions);
        }
    }
}
