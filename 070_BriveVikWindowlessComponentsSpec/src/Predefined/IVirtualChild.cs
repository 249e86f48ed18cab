using System;
using BriveVik.Maps.Providers;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    /// <summary>
    /// A Element that is component of <code>ILayerElement</code>
    /// </summary>
    public interface IVirtualChild : IWindowlessComponent, ILTComponent
    {
        /// <summary>
        /// Key and Index identify this child within the layer that provides it.
        /// </summary>
        object Key { get; }
        int Index { get; }
    }
 }
