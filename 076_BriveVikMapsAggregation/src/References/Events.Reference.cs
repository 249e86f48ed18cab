using System;
using System.Windows.Forms;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Common.Internal;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Maps.Aggregation.References
{
    /// <summary>
    /// Die Ausnahme, die ausgelöst wird, wenn bei der Verarbeitung eines Events
    /// Daten nachträglich modifiziert würden.
    /// </summary>
    public class InvalidDataModificationException : InvalidOperationException
    {
        /// <summary>
        /// Raised when an event handler changes the data during event processing. Deriving from
        /// InvalidOperationException lets handlers for that type catch it as well.
        /// </summary>
        public InvalidDataModificationException()
            : base( "Bei der Verarbeitung durch einen Event-Handler wurden die Daten modifiziert." )
        {

        }
    }
}
