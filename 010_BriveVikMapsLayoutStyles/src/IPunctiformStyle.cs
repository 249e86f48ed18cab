using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.Renderer;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Abstract base class for punctiform point styles.
    /// </summary>
    /// <remarks>
    /// The centre of a punctiform symbol usually is the geometric position of the
    /// session coordinate pair.
    /// </remarks>
    /// <seealso cref="TrueTypePointStyle"/>
    public interface IPunctiformStyle : IStyle, ICloneable, IXmlSerializable, IServiceProviderSite
    {
        /// <summary>
        /// The current <see cref="IPunctiformStyle"/>'s size, according to
        /// the assigned <seealso cref="IStyle.Unit"/> property.
        /// </summary>
        float Size { get; set; }

        /// <summary>
        /// Returns the renderer that draws the symbol for this style.
        /// </summary>
        IPunctiformStyleRenderer CreateRenderer();
    }
}
