using System;

namespace BriveVik.Common.Controls.Boxes
{
    #region ------------- large zoom -------------

    /// <summary>
    /// What type of action should the <see cref="ZoomSlider"/> perform, when he has to increment or decrement his <see cref="ZoomSlider.Value"/>?
    /// </summary>
    public enum LargeZoomActions
    {
        /// <summary>
        /// Zoom in.
        /// </summary>
        ZoomIn,

        /// <summary>
        /// Zoom out.
        /// </summary>
        ZoomOut,

        /// <summary>
        /// Same as ZoomOut: a large step toward smaller values.
        /// </summary>
        OnLargeSmaller = ZoomOut,

        /// <summary>
        /// Same as ZoomIn: a large step toward bigger values.
        /// </summary>
        OnLargeBigger = ZoomIn,
    }

    /// <summary>
    /// Event arguments for the <see cref="LargeZoomEventHandler"/> delegate.
    /// </summary>
    public class LargeZoomEventArgs : System.ComponentModel.CancelEventArgs
    {
        internal LargeZoomEventArgs(LargeZoomActions action, int currentValue, int newValue)
        {
            // Handlers set Cancel to true to veto the step; it starts false so an unhandled event
            // lets the zoom proceed.
            this.Cancel = false;

            // The three values are fixed at construction; handlers can read them but only Cancel
            // is writable, so NewValue cannot be redirected.
            this.Action = action;
            this.CurrentValue = currentValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Type of action that should (or will) cause the <see cref="ZoomSlider"/> to increment or decrement the current <see cref="ZoomSlider.Value"/>.
        /// </summary>
        public LargeZoomActions Action { get; private set; }

        /// <summary>
        /// Current value of the slider.
        /// </summary>
        public int CurrentValue { get; private set; }

        /// <summary>
        /// Slider's new value after applying the new <see cref="Action"/>.
        /// </summary>
        public int NewValue { get; private set; }
    }

    /// <summary>
    /// Called when the <see cref="ZoomSlider"/> performs a large zoom step; can be canceled.
    /// </summary>
    public delegate void LargeZoomEventHandler(object sender, LargeZoomEventArgs e);

    #endregion
}
