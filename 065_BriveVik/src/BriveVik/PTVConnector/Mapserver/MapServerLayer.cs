using System.Collections.Generic;
using System.Xml;

using BriveVik.Common.Xml;
using BriveVik.PTVConnector.mapserver.special;
using BriveVik.WindowlessComponents;
using KERNELLib;

namespace BriveVik.PTVConnector.mapserver
{
    /// <summary>
    /// Virtual child of the map server raster layer standing for one layer view of the PTV map
    /// control. The layer keeps its settings itself (visibility, detail level and what the
    /// specific layers add) and writes them to the view with SyncToMapserver or reads them from
    /// it with SyncFromMapserver. A layer is matched to its view again through the invariant
    /// name of the view's layer model.
    /// </summary>
    public class MapServerLayer : WindowlessComponent
    {
        protected ILayerView m_layerView;
        private IMapControl m_mapControl;
        private string m_invariantName;
        private int m_relativeDetailLevel;
        private int m_inSync;

        #region ctor

        public MapServerLayer()
        {
        }

        public MapServerLayer(ILayerView lv, IMapControl mapControl)
        {
            m_mapControl = mapControl;
            LayerView = lv;
            if (lv != null)
            {
                Caption = GetVisibleName(lv) ?? m_invariantName;
            }
        }

        #endregion

        #region static helpers

        /// <summary>
        /// All layer views of the map control; empty without a control.
        /// </summary>
        public static ILayerView[] GetViews(IMapControl mapControl)
        {
            List<ILayerView> views = new List<ILayerView>();
            if (mapControl == null || mapControl.Layers == null)
            {
                return views.ToArray();
            }

            foreach (object o in mapControl.Layers)
            {
                ILayerView view = o as ILayerView;
                if (view != null)
                {
                    views.Add(view);
                }
            }
            return views.ToArray();
        }

        /// <summary>
        /// The name of the layer model behind the view, which stays the same whatever the view
        /// shows as its caption; null when the view has no layer model.
        /// </summary>
        public static string GetInvariantName(ILayerView view)
        {
            ILayerViewManager manager = view as ILayerViewManager;
            if (manager == null)
            {
                return null;
            }

            ILayerModel model;
            manager.get_LayerModel(out model);
            if (model == null)
            {
                return null;
            }

            string name;
            model.get_Name(out name);
            return name;
        }

        /// <summary>
        /// The caption the map control shows for the view; null when the view does not offer one.
        /// </summary>
        public static string GetVisibleName(ILayerView view)
        {
            ILayerView3 view3 = view as ILayerView3;
            if (view3 == null)
            {
                return null;
            }

            string name;
            view3.get_VisibleName(out name);
            return name;
        }

        /// <summary>
        /// Views without a layer model can not be found again by name, so no layer is made for
        /// them.
        /// </summary>
        public static bool IsSpecialLayer(ILayerView view)
        {
            return string.IsNullOrEmpty(GetInvariantName(view));
        }

        /// <summary>
        /// Creates the layer class that fits the kind of the view (town, street or polyline
        /// view); other views get a plain MapServerLayer.
        /// </summary>
        public static MapServerLayer CreateSpecificLayer(ILayerView view, IMapControl mapControl)
        {
            if (view == null)
            {
                return null;
            }
            if (view is ITownView)
            {
                return new MapServerTownLayer(view, mapControl);
            }
            if (view is IStreetView)
            {
                return new MapServerStreetLayer(view, mapControl);
            }
            if (view is IPolylineView)
            {
                return new MapServerPolylineLayer(view, mapControl);
            }
            return new MapServerLayer(view, mapControl);
        }

        #endregion

        public IMapControl MapControl
        {
            get { return m_mapControl; }
            set { m_mapControl = value; }
        }

        public ILayerView LayerView
        {
            get { return m_layerView; }
            set
            {
                if (m_layerView == value)
                {
                    return;
                }
                m_layerView = value;
                if (m_layerView != null)
                {
                    m_invariantName = GetInvariantName(m_layerView);
                }
                OnLayerViewChanged();
            }
        }

        /// <summary>
        /// Name of the layer model behind the view (kept in the document).
        /// </summary>
        public string InvariantName
        {
            get { return m_invariantName; }
        }

        /// <summary>
        /// Detail level of the layer view.
        /// </summary>
        public int RelativeDetailLevel
        {
            get { return m_relativeDetailLevel; }
            set
            {
                int before = m_relativeDetailLevel;
                m_relativeDetailLevel = value;
                InvalidateSynchronisation();
                RaisePropertyChanged("RelativeDetailLevel", before, value);
            }
        }

        public bool EqualsLayerView(ILayerView view)
        {
            return view != null && m_invariantName != null && GetInvariantName(view) == m_invariantName;
        }

        protected virtual void OnLayerViewChanged()
        {
        }

        /// <summary>
        /// Called once after a new layer was read from its view. The base does nothing.
        /// </summary>
        public virtual void AfterInitNewLayer()
        {
        }

        /// <summary>
        /// A setting of the layer changed: it is written to the view at once. Changes made while
        /// reading from the view are not written back.
        /// </summary>
        protected void InvalidateSynchronisation()
        {
            if (m_inSync > 0 || m_layerView == null)
            {
                return;
            }
            SyncToMapserver();
        }

        public virtual void SyncFromMapserver()
        {
            if (m_layerView == null)
            {
                return;
            }

            m_inSync++;
            try
            {
                sbyte visState;
                m_layerView.get_State(ELayerState.lsVISIBLE, out visState);
                Visible = visState != 0;

                int level;
                m_layerView.get_Level(out level);
                RelativeDetailLevel = level;
            }
            finally
            {
                m_inSync--;
            }
        }

        public virtual void SyncToMapserver()
        {
            if (m_layerView == null)
            {
                return;
            }

            m_inSync++;
            try
            {
                m_layerView.put_State(ELayerState.lsVISIBLE, (sbyte)(Visible ? 1 : 0));
                m_layerView.put_Level(m_relativeDetailLevel);
            }
            finally
            {
                m_inSync--;
            }
        }

        #region xml

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("InvariantName", m_invariantName);
            helper.WriteAttributeString("RelativeDetailLevel", m_relativeDetailLevel);
            helper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            m_invariantName = helper.GetAttribute("InvariantName", (string)null);
            m_relativeDetailLevel = helper.GetAttribute("RelativeDetailLevel", 0);
            helper.ReadElements(base.ReadXml);
        }

        #endregion
    }
}
