/*
 * Hosts a ZoomSlider inside a ToolStrip or StatusStrip as a ToolStripItem. The constructor creates
 * a ToolStripZoomSliderControl for the base host and then hands it a back-reference to this item,
 * which the control uses to find its ToolStrip and renderer. The public properties and events pass
 * straight through to the inner slider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Boxes
{
    /// <summary>
    /// Adapter for the <see cref="ZoomSlider"/> control that allows you to add it to a <see cref="StatusStrip"/> and other <see cref="ToolStrip"/>s.
    /// </summary>
    [DesignTimeVisible(true)]
    public class ToolStripZoomSlider : ToolStripControlHost
    {
        /// <summary>
        /// The control must be built in a static helper because a base-constructor argument cannot
        /// use the instance. Owner can only be assigned after base() returns, once this host
        /// exists.
        /// </summary>
        public ToolStripZoomSlider()
            : base(CreateControlInstance()) { 
            ((ToolStripZoomSliderControl)this.Control).Owner = this;
        }

        public ToolStripZoomSlider(string name) : this()
        {
            this.Name = name;
        }

        private static Control CreateControlInstance()
        {
            var result = new ToolStripZoomSliderControl();
            return result;
        }

        /// <summary>
        /// Access to the underlying <see cref="ZoomSlider"/> control.
        /// </summary>
        public ZoomSlider ZoomSlider{
            // The hosted control is always a ToolStripZoomSliderControl, which derives from
            // ZoomSlider, so this cast succeeds.
            get { return this.Control as ZoomSlider; }
        }

        #region ------------------------ Specialized Access ------------------------

        public int Minimum
        {
            get { return this.ZoomSlider.Minimum; }
            set { this.ZoomSlider.Minimum = value; }
        }

        [DefaultValue(100)]
        public int Maximum
        {
            get { return this.ZoomSlider.Maximum; }
            set { this.ZoomSlider.Maximum = value; }
        }


        public int Value
        {
            get { return this.ZoomSlider.Value; }
            set
            {
                // Equal values return early, so the slider's Value setter is never called for
                // them.
                if (this.ZoomSlider.Value == value)
                    return;
                this.ZoomSlider.Value = value;
            }
        }

        [DefaultValue(10)]
        public int Increment
        {
            get { return this.ZoomSlider.Increment; }
            set { this.ZoomSlider.Increment = value; }
        }

        /// <summary>
        /// Handlers are added to and removed from the inner slider directly, and the host keeps no
        /// list of its own.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add { this.ZoomSlider.ValueChanged += value; }
            remove { this.ZoomSlider.ValueChanged -= value; }
        }

        public event LargeZoomEventHandler LargeZoom
        {
            add { this.ZoomSlider.LargeZoom += value; }
            remove { this.ZoomSlider.LargeZoom -= value; }
        }


        #endregion
    }
}
