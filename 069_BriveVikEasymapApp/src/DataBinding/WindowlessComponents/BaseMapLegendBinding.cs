/*
 * Makes a windowless component the legend provider of a LegendComponent, taking the legend from
 * BindTo and the provider from BindFrom. The IContentComponentBinding queries compare against the
 * fields set by Bind, so they return false until Bind has run. UnBind clears the provider link so
 * the legend no longer refers to the master. The BoundToContentComponent flag controls both
 * queries and is the only value this binding adds to the XML.
 */
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.DataBinding.WindowlessComponents
{
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.forceDeletion)]
    class BaseMapLegendBinding : BaseDataBinder, IContentComponentBinding
    {
        LegendComponent _Legend;
        BriveVik.WindowlessComponents.WindowlessComponent _Master;

        public BaseMapLegendBinding()
            : base()
        {
        }

        public override void Bind()
        {
            // Both casts throw if the named components have other types; missing components throw
            // ObjectBindingException, the legend being checked first.
            _Legend = (LegendComponent)Document.NodeManager.FindComponentByName(BindTo);
            _Master = (BriveVik.WindowlessComponents.WindowlessComponent)Document.NodeManager.FindComponentByName(BindFrom);
            if (_Legend == null)
            {
                throw new ObjectBindingException(BindTo, "Legend");
            }
            if (_Master == null)
            {
                throw new ObjectBindingException(BindFrom, "Master");
            }
            _Legend.LegendProvider = _Master;
        }

        public override void UnBind()
        {
            if (_Legend != null)
            {
                _Legend.LegendProvider = null;
                _Legend = null;
            }
            _Master = null;
        }

        public override void Dispose()
        {
            UnBind();
            base.Dispose();
        }

        /// <summary>
        /// True only when the flag is set and the component is the resolved master; IsMasterOf
        /// checks the legend the same way.
        /// </summary>
        bool IContentComponentBinding.IsComponentOf(ILTComponent component)
        {
            return BoundToContentComponent && _Master == component;
        }

        bool IContentComponentBinding.IsMasterOf(ILTComponent component)
        {
            return BoundToContentComponent && _Legend == component;
        }

        public bool BoundToContentComponent { get; set; }

        #region XMl

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xrh = new LTXmlReaderHelper(reader);
            // A missing attribute keeps the current flag value.
            BoundToContentComponent = xrh.GetAttribute("BoundToContentComponent", BoundToContentComponent);
            xrh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xwh = new LTXmlWriterHelper(writer);
            xwh.WriteAttributeString("BoundToContentComponent", BoundToContentComponent);
            xwh.WriteBaseClass(base.WriteXml);
        }

        #endregion
    }
}
