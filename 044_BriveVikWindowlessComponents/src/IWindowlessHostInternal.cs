/*
 * Declares the callbacks a host provides so that components can report property changes, structure
 * or visibility changes, and their own deletion.
 */
namespace BriveVik.WindowlessComponents
{
    interface IWindowlessHostInternal
    {
        // events callable from created components
        void RaiseComponentPropertyChanged(object sender, string property, object oldVal, object newVal);

        void RaiseStructurChangedEvent(object sender);
        void RaiseVisibleStateChangedEvent(object sender);
        void RaiseComponentDeletedEvent(object sender);
   }
}
