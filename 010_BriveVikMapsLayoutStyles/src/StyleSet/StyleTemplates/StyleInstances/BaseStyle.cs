/*
 * Holds the evaluated values that every style instance shares: unit, filter result, scale range,
 * name, id and a two-part draw priority. The constructor stores the template as the service
 * provider and then calls the virtual Eval, so derived overrides run before their own constructor
 * bodies and can already use GetService. Eval turns template expressions into fixed values once
 * through the scripting context, and nothing here evaluates them again. Only Unit and InFilter go
 * to and from XML.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.StyleInstances
{
    [DebuggerDisplay("Name={Name}, Template={Template}, Type={GetType()}")]
    class BaseStyle : IStyleWithVisibility, IServiceProviderSite, IScaleDependentStyle, IHasPriority
    {
        private IServiceProvider _sp;
        private bool _supportsPriority;
        private Priority _priority = Priority.Default;

        public BaseStyle(BaseStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
        {
            if (template == null)
            {
                // A null template fails here, before the service provider or Eval are touched.
                throw new ArgumentNullException("template");
            }
            TraceHelper.Assert(scriptingContext != null);
            // Assigned before Eval so that service lookups made during evaluation already resolve
            // against the template.
            _sp = template;
            Eval(template, scriptingContext);
        }

        protected virtual void Eval(BaseStyleTemplate template, IStyleGeneratorScriptingContext scriptingContext)
        {
            Unit = template.Unit;
            // The filter expression is evaluated once, and InFilter keeps the resulting bool for
            // the life of the instance.
            InFilter = template.FilterExpressionObject.Eval(scriptingContext);
            ScaleDenominatorMin = template.ScaleDenominatorMin;
            ScaleDenominatorMax = template.ScaleDenominatorMax;
            Name = template.Name;
            Guid = template.Guid;

            // Recorded separately because a priority value is produced either way;
            // SupportsPriority reports whether the template actually defined a priority
            // expression.
            _supportsPriority = template.PriorityExpressionObject != null;
            var minorPriority = template.PriorityExpressionObject.EvalOrDefault(scriptingContext, BaseStyleTemplate.DefaultPriority);

            // The template's InverseRank gives the major part, and the evaluated expression or
            // BaseStyleTemplate.DefaultPriority gives the minor part. For example, InverseRank 3
            // with an expression yielding 5 gives MajorPriority 3 and MinorPriority 5.
            _priority = new Priority {MajorPriority = template.InverseRank, MinorPriority = minorPriority};
        }

        #region IBaseStyle Members

        public bool InFilter { get; private set; }

        public int ScaleDenominatorMin { get; set; }

        public int ScaleDenominatorMax { get; set; }

        public bool Visible { get; set; }

        public string Name { get; set; }

        public Guid Guid { get; private set; }

        public void Scale(float fakX, float fakY)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region ISelectableStyleOptions Members

        public Units Unit { get; private set; }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            var result = SerializationBasedClone.CloneBySerialization(this);
            return result;
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Reads only the Unit and InFilter attributes, passing the current values as the
            // defaults, and then reads the child elements.
            var xr = new LTXmlReaderHelper(reader);
            Unit = xr.GetEnumValue("Unit", Unit);
            InFilter = xr.GetAttribute("InFilter", InFilter);
            xr.ReadElements();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes the same two values that ReadXml reads, so no other property is carried in
            // the XML.
            var xw = new LTXmlWriterHelper(writer);
            xw.WriteEnumValue("Unit", Unit);
            xw.WriteAttributeString("InFilter", InFilter);
            xw.WriteBaseClass();
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChangingEvent(string name)
        {
            var e = new PropertyChangingEventArgs(name);
            // The event args are created even with no subscriber; the handler is invoked only if
            // one is attached.
            if (PropertyChanging != null)
                PropertyChanging(this, e);
        }

        protected void RaisePropertyChangedEvent(string name)
        {
            var e = new PropertyChangedEventArgs(name);
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        #endregion

        #region IServiceProviderSite Members

        IServiceProvider IServiceProviderSite.ServiceProvider
        {
            get { return _sp; }
            // Setting this replaces the template as the source that GetService asks.
            set { _sp = value; }
        }

        protected object GetService(Type type)
        {
            // Returns null when no provider is set.
            return _sp?.GetService(type);
        }

        #endregion

        #region IHasPriority Members

        public bool SupportsPriority()
        {
            // False when the template had no priority expression; GetPriority still returns a
            // value in that case.
            return _supportsPriority;
        }

        public Priority GetPriority()
        {
            return _priority;
        }

        #endregion
    }
}
