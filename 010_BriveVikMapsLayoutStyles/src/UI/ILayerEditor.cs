/*
 * A cloneable, XML-serializable, change-notifying layer style sited on a service provider, with
 * flags for text, line, area, background and symbol, a source layer and visibility.
 */
using BriveVik.Common.ComponentModel;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.UI
{
    public interface ILayerEditor : IStyle, ICloneable, IXmlSerializable, INotifyPropertyChanging, INotifyPropertyChanged, IServiceProviderSite
    {
        bool HasText { get; }

        bool IsLine { get; }

        bool IsArea { get; }

        bool IsBackground { get; }

        bool IsSymbol { get; }

        string SourceLayer { get; }

        bool IsVisible { get; set; }
    }
}
