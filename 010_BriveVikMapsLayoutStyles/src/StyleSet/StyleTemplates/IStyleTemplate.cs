/*
 * A serializable, change-notifying template that builds an IStyle from a scripting context and
 * reports its style type, layer name, unit and MultiMatchBehaviour.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
	public interface IStyleTemplate : IXmlSerializable, INotifyPropertyChanging, INotifyPropertyChanged
    {
        IStyle CreateStyle(IStyleGeneratorScriptingContext scriptingContext);

        StyleTypes GetStyleType();

        string LayerName { get; }

        MultiMatchBehaviour MultiMatchBehaviour { get; }

        Units Unit { get; }
    }
}
