using System;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Layout.Styles.Renderer;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// This is an abstract base interface for area styles.
    /// </summary>
    /// <seealso cref="CircleAreaStyle"/>
    /// <seealso cref="RectangleAreaStyle"/>
    public interface IArealStyle : IStyle, ICloneable, IXmlSerializable, IServiceProviderSite
    {
        BriveVik.Drawing.Brush Brush { get; }
        BriveVik.Drawing.Pen Pen { get; }

        /// <summary>
        /// Returns a renderer that draws this style's interior.
        /// </summary>
        IArealStyleRenderer CreateRenderer();
    }
}
