/*
 * Carries a property bag for UI-freeze handlers: FreezeUIContext creates the bag once in its
 * constructor, and FreezeUIEventArgs wraps one context.
 */
using System;
using BriveVik.Common.Collections;
namespace BriveVik.Easymap.App.Doc
{
    public class FreezeUIContext
    {
        public FreezeUIContext()
        {
            Properties = new PropertyBag();
        }
        public PropertyBag Properties { get; private set; }
    }
    class FreezeUIEventArgs : EventArgs
    {
        internal FreezeUIEventArgs(FreezeUIContext context)
        {
            Context = context;
        }
        public FreezeUIContext Context { get; private set; }
    }
}
