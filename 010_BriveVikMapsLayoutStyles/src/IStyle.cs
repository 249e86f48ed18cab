using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Base class for all style types (point, line, area, text).
	/// </summary>
    public interface IStyle : ICloneable, 
                              IXmlSerializable,
                              INotifyPropertyChanging, 
                              INotifyPropertyChanged,
                              IServiceProviderSite
    {
        /// <summary>
        /// Gets/sets an informational name used in class GUIDs.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Returns the unique class GUID for this style.
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Scales the style by separate factors in x and y.
        /// </summary>
        void Scale(float fakX, float fakY);

        /// <summary>
        /// Read-only here; IStyleWithEditableUnit makes it writable.
        /// </summary>
        Units Unit { get; }
	}
}
