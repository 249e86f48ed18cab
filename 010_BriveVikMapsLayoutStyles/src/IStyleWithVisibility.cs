using System.ComponentModel;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Implemented by style types that can be made visible/invisible.
	/// </summary>
    public interface IStyleWithVisibility : IStyle,
                                            IXmlSerializable,
                                            INotifyPropertyChanging,
                                            INotifyPropertyChanged, 
                                            IServiceProviderSite
    {
        /// <summary>
        /// Switches the style on or off.
        /// </summary>
        bool Visible { get; set; }
    }
}
