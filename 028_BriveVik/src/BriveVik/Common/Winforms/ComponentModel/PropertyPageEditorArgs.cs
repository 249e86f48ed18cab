using System;
using System.Collections.Generic;

namespace BriveVik.Common.Winforms.ComponentModel
{
    /// <summary>
    /// The objects whose property pages are asked for, and the service provider the pages are
    /// created with.
    /// </summary>
    public class PropertyPageEditorArgs : EventArgs
    {
        public PropertyPageEditorArgs(IEnumerable<object> instances, IServiceProvider serviceProvider)
        {
            Instances = instances ?? new object[0];
            ServiceProvider = serviceProvider;
        }

        public IEnumerable<object> Instances { get; private set; }

        public IServiceProvider ServiceProvider { get; private set; }
    }
}
