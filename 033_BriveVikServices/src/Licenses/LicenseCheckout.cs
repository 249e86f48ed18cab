/*
 * Abstract base for a license checkout. The constructor rejects a null item or null arguments,
 * stores both, and then calls the subclass's Initialize hook. Update and Dispose do nothing unless
 * overridden.
 */
using BriveVik.Services.Licenses.Exceptions;
using BriveVik.Services.Licenses.Model;
using System;

namespace BriveVik.Services.Licenses
{
    public abstract class LicenseCheckout : IDisposable 
    {
        protected LicenseCheckoutArgs Args { get; private set; }
        public int NumUsed { get; protected set; }
    
        public LicenseItem LicenseItem { get; private set; }

        protected abstract void Initialize();

        internal LicenseCheckout(LicenseItem licItem, LicenseCheckoutArgs args)
        {
            if (licItem == null)
            {
                throw new ArgumentNullException(nameof(licItem));
            }

            if (args == null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            LicenseItem = licItem;
            Args = args;

            // This call runs inside the base constructor, so a subclass's Initialize sees
            // LicenseItem and Args already set but runs before the subclass constructor body.
            Initialize();
        }

        public virtual void Update()
        {
            // Nothing to do
        }

        public virtual void Dispose()
        {
            // No code (virtual yet)
        }
    }
}
