using System;

namespace BriveVik.Common.Xml
{
    /// <summary>
    /// Every deserialized object is passed to externally registered parties.
    /// This delegate gets the name of the xml element and the new object.
    /// </summary>
    /// <param name="name">Name of the xml element.</param>
    /// <param name="newObject">New object.</param>
    public delegate void NewObjectHandlerDelegate(System.String name, Object newObject);
}
