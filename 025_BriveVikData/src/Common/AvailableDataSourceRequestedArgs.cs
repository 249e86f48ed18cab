/*
 * Event arguments that hold an optional context object, set only through the constructor, and a
 * settable collection of available data sources.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Data.Common
{
    public class AvailableDataSourceRequestedArgs : EventArgs
    {
        public AvailableDataSourceRequestedArgs()
        {
        }

        public AvailableDataSourceRequestedArgs(object context)
        {
            Context = context;
        }

        public object Context { get; private set; }

        public IEnumerable<object> AvailableDataSources { get; set; }
    }
}
