/*
 * Holds the minimum-distance setting used when choosing which elements to show, as a scripting
 * expression plus a Unit that defaults to World. CreateElementSelectionOptions evaluates the
 * expression against a given scripting context into a fresh ElementSelectionOptions, so each call
 * can yield a different distance. The XML methods round-trip Unit and the expression, and
 * IsDefault checks the current state against a newly constructed instance. The property-change
 * helpers raise the standard events, and the child variants carry the changed child object in the
 * style-specific argument types.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.PropertyChangeArgs;
using BriveVik.Maps.Layout.Placement;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates
{
  [DebuggerDisplay("Type={GetType()}")]
  [UnitProperty(nameof(Unit))]
  internal class ElementSelectionOptionsTemplate : IXmlSerializable, IScriptingContextProviderProperty
  {
    public Units Unit { get; set; } = Units.World;

    public ScriptingExpression<float> MinDistanceExpressionObject { get; private set; } = new ScriptingExpression<float>();

    public ElementSelectionOptionsTemplate()
    {
    }

    public ElementSelectionOptions CreateElementSelectionOptions(IStyleGeneratorScriptingContext scriptingContext)
    {
      var options = new ElementSelectionOptions();

      options.MinDistance = MinDistanceExpressionObject.EvalOrDefault(scriptingContext);

      return options;
    }

    protected void RaisePropertyChangingEvent(string name)
    {
      var eventArgs = new PropertyChangingEventArgs(name);

      if (PropertyChanging != null)
      {
        PropertyChanging(this, eventArgs);
      }
    }

    protected internal void RaiseChildPropertyChangingEvent(object child,
      string name)
    {
      var eventArgs = new StylePropertyChangingEventArgs(child, name);

      if (PropertyChanging != null)
      {
        PropertyChanging(this, eventArgs);
      }
    }

    public event PropertyChangingEventHandler PropertyChanging;

    protected void RaisePropertyChangedEvent(string name)
    {
      var eventArgs = new PropertyChangedEventArgs(name);

      if (PropertyChanged != null)
      {
        PropertyChanged(this, eventArgs);
      }
    }

    protected internal void RaiseChildPropertyChangedEvent(object child, string name)
    {
      var eventArgs = new StylePropertyChangedEventArgs(child, name);

      if (PropertyChanged != null)
      {
        PropertyChanged(this, eventArgs);
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    #region IXmlSerializable Members

    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      var rh = new LTXmlReaderHelper(reader);

      Unit = rh.GetEnumValue(nameof(Unit), Unit);

      // The expression object is never replaced, because its setter is private and only the
      // initializer assigns it. Its own ReadXml fills the existing instance when the matching
      // element is met, which is why the writer can leave the type attribute off.
      rh.AddCustomHandler(nameof(MinDistanceExpressionObject),
        MinDistanceExpressionObject.ReadXml);

      rh.ReadElements();
    }

    public void WriteXml(XmlWriter writer)
    {
      var wh = new LTXmlWriterHelper(writer);

      wh.WriteEnumValue(nameof(Unit), Unit);

      wh.WriteBaseClass();

      WriteExpression(wh, nameof(MinDistanceExpressionObject), MinDistanceExpressionObject);
    }

    /// <summary>
    /// One shared options instance is used for every expression write, and it leaves the type
    /// attribute off the written element.
    /// </summary>
    private static LTXmlWriterHelper.WriteOptions _opsNoType = new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true };

    protected static void WriteExpression(LTXmlWriterHelper wtr, string name,
      IXmlSerializable xmlSerializable)
    {
      // A null expression is skipped, so no element is written for it.
      if (xmlSerializable == null)
      {
        return;
      }

      wtr.Write(name, xmlSerializable, _opsNoType);
    }

    public bool IsDefault()
    {
      // True when the comparer finds this instance equal to a freshly constructed one, meaning
      // Unit World and a newly created expression, as that comparer judges equality.
      var comparer = new SerializationBasedEqualityComparer<ElementSelectionOptionsTemplate>();
      return comparer.Equals(this, new ElementSelectionOptionsTemplate());
    }
    #endregion

    public IScriptingContextProvider ScriptingContextProvider { get; set; }
  }
}
