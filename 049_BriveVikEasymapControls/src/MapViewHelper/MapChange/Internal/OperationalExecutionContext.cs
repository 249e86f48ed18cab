/*
 * Wraps an outer execution context and forwards every request to it. The one exception is the NoUI
 * behaviour, which hides the calling window so commands run through it cannot open dialogs.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using System;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal
{
    // (V12.0)
    internal class OperationalExecutionContext : BriveVik.Common.CommandSupport.IExecutionContext
    {
        /// <summary>
        /// A value of 0 means no restriction, so the wrapper then passes everything through
        /// unchanged.
        /// </summary>
        [Flags]
        public enum Bahaviours
        {
            // verhindert, dass über .GetCallingWindow() ein Dialog angezeigt wird.
            NoUI = 0x01
        }

        public OperationalExecutionContext(IExecutionContext outerExecutionContext, Bahaviours bahaviour)
        {
            if (outerExecutionContext == null)
            {
                throw new ArgumentNullException(nameof(outerExecutionContext));
            }

            this.Bahaviour = bahaviour;
            this._innerContext = outerExecutionContext;
        }

        public Bahaviours Bahaviour { get; private set; }

        public IWindow GetCallingWindow()
        {
            if (this.Bahaviour.HasFlag(Bahaviours.NoUI))
            {
                return null;
            }
            else
            {
                return this._innerContext.GetCallingWindow();
            }
        }

        /// <summary>
        /// Under NoUI a request for IWindow yields null, matching GetCallingWindow. Any other
        /// service type is still fetched from the inner context.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (this.Bahaviour.HasFlag(Bahaviours.NoUI))
            {
                if (serviceType == typeof(IWindow))
                {
                    return null;
                }
            }

            return ((IServiceProvider)this._innerContext).GetService(serviceType);
        }

        IExecutionContext _innerContext;
    }

}
