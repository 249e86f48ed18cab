using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI
{
    /// <summary>
    /// Property change undo for a map object wrapper. Wrappers are virtual children that their
    /// layer may create anew at any time, so the undo keeps the layer and the element's key and
    /// sets the property on the wrapper the layer currently hands out for that key.
    /// </summary>
    public class MapObjectWrapperPropertyChangeUndo : PropertyChangeUndo
    {
        private IVirtualChildProvidingLayer m_layer;
        private object m_key;

        public MapObjectWrapperPropertyChangeUndo(object obj, string property, object oldVal, object newVal)
            : base(obj, property, oldVal, newVal)
        {
        }

        public override object Object
        {
            set
            {
                base.Object = value;
                var wrapper = value as MapObjectWrapper;
                m_layer = wrapper?.Parent as IVirtualChildProvidingLayer;
                m_key = wrapper?.Key;
            }
            get
            {
                // Without its layer or key the wrapper given at creation is used.
                if (m_layer != null && m_key != null)
                {
                    var current = m_layer.GetVChild(m_key);
                    if (current != null)
                        return current;
                }
                return base.Object;
            }
        }
    }
}
