/*
 * Base for label-placement option templates. It keeps the Unit setting, which defaults to World,
 * raises property-change events, and provides virtual XML reading and writing. Derived templates
 * extend that XML handling by adding their own values and delegating the Unit part here. Scale is
 * a virtual hook that does nothing at this level, so scaling has an effect only where a derived
 * class overrides it. The ScriptingContextProvider property is only stored here.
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

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates
{
  [DebuggerDisplay("Type={GetType()}")]
  [UnitProperty(nameof(Unit))]
  internal class LabelPlacementOptionsBaseTemplate : IXmlSerializable, IScriptingContextProviderProperty
  {
    public Units Unit { get; set; } = Units.World;

    public LabelPlacementOptionsBaseTemplate()
    {
    }

    public virtual void Scale(float fakX, float fakY)
    {
    }

    protected internal void RaisePropertyChangingEvent(string name)
    {
      var eventArgs = new PropertyChangingEventArgs(name);

      if (PropertyChanging != null)
      {
        PropertyChanging(this, eventArgs);
      }
    }

    /// <summary>
    /// Raises PropertyChanging with StylePropertyChangingEventArgs, so listeners learn which child
    /// object changed and not just the property name.
    /// </summary>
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

    public virtual void ReadXml(XmlReader reader)
    {
      var rh = new LTXmlReaderHelper(reader);

      // Unit is read before ReadElements runs, matching WriteXml, which writes Unit before the
      // base-class content.
      Unit = rh.GetEnumValue(nameof(Unit), Unit);

      rh.ReadElements();
    }

    public virtual void WriteXml(XmlWriter writer)
    {
      var wh = new LTXmlWriterHelper(writer);

      wh.WriteEnumValue(nameof(Unit), Unit);

      // This is written after Unit. A derived override such as the areal template calls this
      // method last, so its own values come before both.
      wh.WriteBaseClass();
    }
    #endregion

    public IScriptingContextProvider ScriptingContextProvider { get; set; }
  }

}
