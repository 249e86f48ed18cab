using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.ComponentModel
{
    /// <summary>
    /// Data of the events before and after components of a document are deleted.
    /// </summary>
    public class DeleteObjectEventArgs : EventArgs
    {
        public DeleteObjectEventArgs(IEnumerable<ILTComponent> objects)
        {
            Objects = objects?.ToArray() ?? new ILTComponent[0];
        }

        /// <summary>
        /// The components being deleted.
        /// </summary>
        public ILTComponent[] Objects { get; private set; }
    }
}
