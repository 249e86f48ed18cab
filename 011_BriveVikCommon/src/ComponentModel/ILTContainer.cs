/*
 * A disposable container that serializes itself through IXmlSerializable and exposes its children
 * as an LTComponentCollection.
 */
using System;

using System.Xml.Serialization;

using BriveVik.Common.EventHandlers;

namespace BriveVik.Common.ComponentModel
{
    /// <summary>
    /// ILTContainer
    /// </summary>
    public interface ILTContainer: IXmlSerializable, IDisposable
    {
        LTComponentCollection Items { get; }
    }
}
