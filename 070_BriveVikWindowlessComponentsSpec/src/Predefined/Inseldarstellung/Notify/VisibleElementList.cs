/*
 * Watches one GeographicLayer and raises VisibleElementKeysChanged whenever the set of visible
 * element keys may have changed. That happens when the layer's physical map changes, when the
 * layer gets a different mask, or when the current mask reports a change through a weak listener.
 * Setting Layer unsubscribes from the old layer and its mask, then subscribes to the new ones;
 * Dispose does this by setting Layer to null. VisibleElementKeys is computed anew on each
 * enumeration.
 */
using System;
using System.Collections.Generic;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Notify
{
    class VisibleElementList: IDisposable
    {
        private GeographicLayer m_layer;
        /// <summary>
        /// A single listener is reused for every mask; ListenToMask moves it from the old mask to
        /// the new one.
        /// </summary>
        private MaskChangeWeakListener m_maskListener = new MaskChangeWeakListener();

        #region Initialisierung

        public VisibleElementList()
        {
            // Subscribed once in the constructor; this listener forwards changes of whichever mask
            // it is attached to at the time.
            m_maskListener.MaskChanged += new EventHandler<EventArgs>(m_maskListener_MaskChanged);
        }

        public void Dispose()
        {
            Layer = null;
        }

        #endregion

        public GeographicLayer Layer
        {
            get { return m_layer; }
            set
            {
                // Setting the same layer again returns early, so handlers are never added twice to
                // one layer.
                if (m_layer == value) return;

                // Detaching must use the old m_layer, so it has to run before the field is
                // replaced.
                DetachLayer();

                m_layer = value;

                AttachLayer();
            }
        }

        private void AttachLayer()
        {
            if (m_layer == null) return;
            m_layer.PhysicalMapChanged += m_layer_MapContenChanged;
            m_layer.MaskChanged += m_layer_MaskChanged;

            // Starts listening to the layer's current mask; a null mask attaches nothing.
            ListenToMask(null, m_layer.Mask);
        }

        private void DetachLayer()
        {
            if (m_layer == null) return;
            m_layer.PhysicalMapChanged -= m_layer_MapContenChanged;
            m_layer.MaskChanged -= m_layer_MaskChanged;

            // Stops listening to the mask the layer has now; masks swapped earlier were already
            // detached in m_layer_MaskChanged.
            ListenToMask(m_layer.Mask, null);
        }

        /// <summary>
        /// Lazy: each enumeration reads the elements again and yields the key of every non-null,
        /// partially visible element. Without a layer or logical layer the sequence is empty.
        /// </summary>
        private IEnumerable<object> VisibleElementKeys
        {
            get
            {
                if (Layer?.LogicalLayer == null )
                    yield break;

                var eles = Layer.LogicalLayer.Elements;

                foreach (ILayerElement item in eles)
                {
                    if ( item is null 
                         || !item.PartiallyVisible )
                    {
                        continue;
                    }

                    yield return item.Key;
                }
            }
        }

        #region Events

        public event EventHandler VisibleElementKeysChanged;

        private void RaiseVisibleElementKeysChanged()
        {
            if (VisibleElementKeysChanged is not null)
                VisibleElementKeysChanged(this, EventArgs.Empty);
        }

        #endregion

        void m_layer_MapContenChanged(object sender, EventArgs e)
        {
            RaiseVisibleElementKeysChanged();
        }

        #region Auf Maskenänderungen reagieren

        private void ListenToMask(IMask oldMask, IMask newMask)
        {
            if (oldMask is not null)
                m_maskListener.Detach(oldMask);
            if (newMask is not null)
                m_maskListener.Attach(newMask);
        }

        void m_layer_MaskChanged(object sender, MaskChangedEventArgs e)
        {
            // Moves the listener from the replaced mask to the new one before notifying, so later
            // edits to the new mask are also reported.
            ListenToMask(e.OldMask, e.CurrentMask);
            RaiseVisibleElementKeysChanged();
        }

        /// <summary>
        /// Fires for changes inside the current mask, which do not raise the layer's MaskChanged.
        /// </summary>
        void m_maskListener_MaskChanged(object sender, EventArgs e)
        {
            RaiseVisibleElementKeysChanged();
        }

        #endregion
    }
}
