/*
 * Two abstract base classes for objects handed to COM clients. Each one blocks COM queries for
 * IMarshal and IManagedObject through ICustomQueryInterface, reports the runtime type through
 * _BaseObject, and keeps a Disposed flag that Dispose sets. Apart from their base class, the two
 * are identical. BaseObject derives from StandardOleMarshalObject and FreeBaseObject from
 * MarshalByRefObject.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
    #region BaseObject

    [ComDefaultInterface(typeof(_BaseObject)), ClassInterface(ClassInterfaceType.None)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    public abstract class BaseObject : StandardOleMarshalObject, _BaseObject, ICustomQueryInterface
    {
        static readonly Guid IID_IMarshal = new Guid("00000003-0000-0000-C000-000000000046");
        static readonly Guid IID_IManagedObject = new Guid("C3FCC19E-A970-11d2-8B5A-00A0C9B7C9C4");

        internal protected BaseObject()
        {
        }

        /// <summary>
        /// The runtime calls this before its own QueryInterface lookup. Returning Failed makes the
        /// query fail with no interface for the two blocked IIDs. NotHandled lets the runtime
        /// continue with its normal lookup for every other IID.
        /// </summary>
        CustomQueryInterfaceResult ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {            
            // Do not expose standard marshalling interfaces to COM
            if (iid == IID_IMarshal
                || iid == IID_IManagedObject)
            {
                ppv = IntPtr.Zero; // No COM interface available
                return CustomQueryInterfaceResult.Failed;
            }

            ppv = IntPtr.Zero; // Not handled by this callback
            return CustomQueryInterfaceResult.NotHandled;
        }

        /// <summary>
        /// The explicit implementation forwards to Object.GetType, so COM callers see the most
        /// derived type, not BaseObject.
        /// </summary>
        Type _BaseObject.GetType()
        {
            return GetType();
        }

        public bool Disposed { get; private set; }


        /// <summary>
        /// This only sets the flag. An override must call the base method, or Disposed stays false.
        /// </summary>
        public virtual void Dispose()
        {
            Disposed = true;
        }
    }

    #endregion
    #region FreeBaseObject

    /// <summary>
    /// This mirrors BaseObject member for member, but it derives from MarshalByRefObject instead of
    /// StandardOleMarshalObject.
    /// </summary>
    [ComDefaultInterface(typeof(_BaseObject)), ClassInterface(ClassInterfaceType.None)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    public abstract class FreeBaseObject : MarshalByRefObject, _BaseObject, ICustomQueryInterface
    {
        static readonly Guid IID_IMarshal = new Guid("00000003-0000-0000-C000-000000000046");
        static readonly Guid IID_IManagedObject = new Guid("C3FCC19E-A970-11d2-8B5A-00A0C9B7C9C4");

        internal protected FreeBaseObject()
        {
        }

        CustomQueryInterfaceResult ICustomQueryInterface.GetInterface(ref Guid iid, out IntPtr ppv)
        {
            // Do not expose standard marshalling interfaces to COM
            if (iid == IID_IMarshal
                || iid == IID_IManagedObject)
            {
                ppv = IntPtr.Zero; // No COM interface available
                return CustomQueryInterfaceResult.Failed;
            }

            ppv = IntPtr.Zero; // Not handled by this callback
            return CustomQueryInterfaceResult.NotHandled;
        }

        Type _BaseObject.GetType()
        {
            return GetType();
        }

        public bool Disposed { get; private set; }


        public virtual void Dispose()
        {
            Disposed = true;
        }
    }
    #endregion
}
