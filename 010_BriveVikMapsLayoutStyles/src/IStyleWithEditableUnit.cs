using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// This interface is implemented by style types that have a measurement
	/// unit (<see cref="IStyle.Unit"/> property). The property <see cref="Unit"/>
	/// is read/write for this style type.
	/// </summary>
    public interface IStyleWithEditableUnit : IStyle,
                                              ICloneable,
                                              IXmlSerializable,
                                              INotifyPropertyChanging,
                                              INotifyPropertyChanged, 
                                              IServiceProviderSite
    {
        /// <summary>
        /// Determines if the overwritten <see cref="Unit"/> property
        /// is editable.
        /// </summary>
        /// <returns></returns>
        bool AllowEditUnit();

        /// <summary>
        /// Returns or sets the measurement unit for various settings in the class.
        /// </summary>
        new Units Unit { get; set; }
    }
}
