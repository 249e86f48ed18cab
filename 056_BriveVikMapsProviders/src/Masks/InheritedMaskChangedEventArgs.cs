using System;
namespace BriveVik.Maps.Providers.Masks
{

    /// <summary>
    /// event args class to be used by classes that inherit the mask from others.
    /// Also see <see cref="MaskChangedEventArgs"/>
    /// </summary>
    public class InheritedMaskChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the previously inherited mask and the kind of change. The current mask is not
        /// included and has to be read from the sender.
        /// </summary>
        public InheritedMaskChangedEventArgs(IMask oldMask, MaskChangeTypes maskChangeType)
        {
            this.OldMask = oldMask;
            this.MaskChangeType = maskChangeType;
        }

        /// <summary>
        /// the mask that was mirrored/inherited by the sender
        /// </summary>
        public IMask OldMask
        {
            get;
            private set;
        }

        /// <summary>
        /// changetype
        /// </summary>
        public MaskChangeTypes MaskChangeType
        {
            get;
            private set;
        }
    }
}
