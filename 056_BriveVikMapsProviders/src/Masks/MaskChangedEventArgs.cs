using System;
namespace BriveVik.Maps.Providers.Masks
{
    /// <summary>
    /// arg class for an event in IMaskable.
    /// Also see <see cref="InheritedMaskChangedEventArgs "/>
    /// </summary>
    public class MaskChangedEventArgs : EventArgs
    {
        /// <summary>
        /// new mask
        /// </summary>
        public IMask CurrentMask;

        /// <summary>
        /// old (deprecated) mask
        /// </summary>
        public IMask OldMask;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="currentMask"></param>
        /// <param name="oldMask"></param>
        public MaskChangedEventArgs(IMask currentMask, IMask oldMask)
        {
            // Neither mask is checked, so handlers must allow null for both. The fields stay
            // writable after construction.
            this.CurrentMask = currentMask;
            this.OldMask = oldMask;
        }
    }
}
