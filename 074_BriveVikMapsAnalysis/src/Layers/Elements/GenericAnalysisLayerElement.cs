using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Layers.Elements
{
    /// <summary>
    /// Virtual child for one object of an analysis layer that has no special element class: it
    /// takes its location from the host layer and is identified by the object key.
    /// </summary>
    [DefaultResourceClass(typeof(Elements_Resources))]
    public class GenericAnalysisLayerElement : VirtualChildComponent
    {
        private readonly IGenericAnalysisLayerElementHost m_host;
        private readonly object m_key;

        public GenericAnalysisLayerElement(IGenericAnalysisLayerElementHost host, object key)
        {
            m_host = host;
            m_key = key;
            Name = string.Format("{0}.{1}", host?.Name, key);
            Caption = string.Format("{0} {1}", host?.GetChildEntityName(), key);
            if (host != null)
                Location = host.GetLocation(key);
        }

        public IGenericAnalysisLayerElementHost Host
        {
            get { return m_host; }
        }

        protected override object GetVirtualChildKey()
        {
            return m_key;
        }

        protected override int GetVirtualChildIndex()
        {
            return m_host == null ? -1 : m_host.KeyToIndex(m_key);
        }
    }
}
