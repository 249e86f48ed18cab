using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// This class stores a linear style. Linear styles are usually used to
    /// represent line features in cartography (lines, roads, borders, rivers
    /// etc.)
    /// </summary>
    /// <remarks>
    /// Like all other style types linear styles allow animations for any
    /// visual property. At the core of animations with linear styles the
    /// <see cref="Animation.LinearStyleAnimation"/> class provides animations for
    /// a complete instance of <see cref="LinearStyle"/>.
    /// </remarks>
    public interface ILinearStyle : IStyle, ICloneable, IXmlSerializable, IServiceProviderSite
    {
        BriveVik.Drawing.Pen Pen { get; }

        /// <summary>
        /// Returns the renderer that draws the lines for this style.
        /// </summary>
        BriveVik.Maps.Layout.Styles.Renderer.ILinearStyleRenderer CreateRenderer();

    }
}
