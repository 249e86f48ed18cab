using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Elements
{
    /// <summary>
    /// AggregationMasterElement is the base class for aggregated elements with ISelectable support.
    /// Provides common selection functionality for aggregated map elements.
    /// </summary>
    /// <param name="layer">The aggregation layer this element belongs to.</param>
    /// <param name="key">The unique key identifier for this element.</param>
    [DefaultResourceClass(typeof(Elements_Resources))]
    public class AggregationMasterElement : AggregationLayerBaseElement, ISelectable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AggregationMasterElement class.
        /// </summary>
        public AggregationMasterElement(AggregationBaseLayer layer, object key)
            : base(layer, key)
        {
        }

        #endregion Constructor

        #region methods

        /// <summary>
        /// Disposes this element and clears the SelectionStateChanged event.
        /// </summary>
        public override void Dispose()
        {
            // Clearing the handlers before disposing lets subscribers be collected and stops any
            // further notification from this element.
            SelectionStateChanged = null;
            base.Dispose();
        }

        /// <summary>
        /// Selects this element and raises the SelectionStateChanged event.
        /// </summary>
        public bool Select()
        {
            // The selection state is held by the layer under the key, so every element object with
            // the same key sees the same state.
            m_layer.SetSelected(base.Key, true);
            // The event is raised even when the state did not change.
            if (SelectionStateChanged != null)
            {
                SelectionStateChanged(this, EventArgs.Empty);
            }

            // Returns the state the layer reports, so true means the layer accepted the selection.
            return Selected;
        }

        /// <summary>
        /// Deselects this element and raises the SelectionStateChanged event.
        /// </summary>
        public bool UnSelect()
        {
            // Mirrors Select; the result is true once the layer reports the key as unselected.
            m_layer.SetSelected(base.Key, false);
            if (SelectionStateChanged != null)
            {
                SelectionStateChanged(this, EventArgs.Empty);
            }

            return !Selected;
        }

        #endregion methods

        #region events

        /// <summary>
        /// Event raised when the selection state of this element changes.
        /// </summary>
        public event EventHandler SelectionStateChanged;
        #endregion events

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this element is currently selected.
        /// </summary>
        public bool Selected => m_layer.GetSelected(base.Key);

        /// <summary>
        /// Gets or sets the name of this element.
        /// Overridden to make the Name property writable for aggregated elements.
        /// </summary>
        [ReadOnly(false)]
        public override string Name
        {
            get
            {
                // Behaviour is unchanged; the override exists only to carry ReadOnly(false) so the
                // property grid allows editing.
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion Properties

        #region Notification

        /// <summary>
        /// Raises the Invalidated event for the specified rectangular region.
        /// </summary>
        /// <param name="obj">The object that raised the invalidation event.</param>
        /// <param name="frt">The rectangular region to invalidate.</param>
        /// <remarks>
        /// <para>
        /// Passes the rectangular region through GetNormalized before raising the event to ensure the coordinates are in a consistent format.
        /// </para>
        /// </remarks>
        protected void RaiseInvalidated(object obj, RectangleF frt)
        {
            // Normalizing first means a rectangle with negative width or height still covers the
            // intended region.
            frt = frt.GetNormalized();

            // The layer is passed as the sender, so listeners see a layer-level invalidation
            // rather than an element event.
            if (m_layer != null)
            {
                m_layer.RaiseInvalidated(m_layer, frt);
            }
        }

        /// <summary>
        /// Raises the ChildComponentPropertyChanged event.
        /// </summary>
        /// <param name="child">The child layer element that changed.</param>
        /// <param name="property">The name of the property that changed.</param>
        /// <param name="oldVal">The old value of the property.</param>
        /// <param name="newVal">The new value of the property.</param>
        /// <remarks>
        /// <para>
        /// Passes the notification through to the underlying layer's 
        /// RaiseChildComponentPropertyChanged method to propagate it up
        /// the component hierarchy.
        /// </para>
        /// </remarks>
        public void RaiseComponentPropertyChanged(object child, string property, object oldVal, object newVal)
        {
            // Without a layer the notification is dropped silently.
            if (m_layer != null)
            {
                m_layer.RaiseChildComponentPropertyChanged(child, property, oldVal, newVal);
            }
        }

        #endregion Notification
    }
}
