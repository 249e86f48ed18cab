using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.List
{
    /// <summary>
    /// Handler signature for row-filter events that carry a FilterRowEventArgs.
    /// </summary>
    public delegate void FilterRowEventHandler(object sender, FilterRowEventArgs e);

    /// <summary>
    /// Wird von Objekten implementiert, die einen PropertyDescriptor bereitstellen,
    /// der intern auf einen verknüpften PropertyDescriptor zugreift,
    /// der dann den realen Wert bereitstellt.
    /// </summary>
    public interface IBasePropertyDescriptor
    {
        /// <summary>
        /// Gibt den PropertyDescriptor, der für den Datenzugriff verwendet wird, an.
        /// </summary>
        PropertyDescriptor BasePropertyDescriptor { get; }

    }
}
