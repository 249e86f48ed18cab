/*
 * Keeps a town layer's symbol and text colours, copies them between the KERNELLib town view and
 * this object, and saves them as XML. Both colours start as Transparent, and the grid shows them
 * only while IsTownLayer holds. SyncFromMapserver reads the view's OLE colour values and converts
 * them. SyncToMapserver converts them back and writes them, and does nothing for a view that is
 * not an ITownView.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Drawing;
using KERNELLib;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.PTVConnector.mapserver.special
{
    [DefaultResourceClass(typeof(Special_Resources))]
    public class MapServerTownLayer : MapServerLayer
    {
        #region ctor

        public MapServerTownLayer()
        {
        }
        public MapServerTownLayer(KERNELLib.ILayerView lv, KERNELLib.IMapControl mapControl)
            : base(lv, mapControl)
        {
        }

        #endregion

        public bool IsTownLayer
        {
            get { return m_layerView != null && m_layerView is ITownView; }
        }
        /// <summary>
        /// Transparent is the start value, and SyncFromMapserver also sets it for a view that is
        /// not a town view.
        /// </summary>
        private Color m_symbolColor = Color.Transparent;
        [CategoryRes("Darstellung")]
        [LTPropertyRes("Symbolfarbe", Condition = "IsTownLayer", Order = 21)]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
        [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public Color SymbolColor
        {
            get { return m_symbolColor; }
            // Each assignment, even of an unchanged colour, marks the layer out of sync, reports
            // the old and new value and redraws the parent.
            set
            {
                Color colBefore = m_symbolColor;
                m_symbolColor = value;
                InvalidateSynchronisation();
                RaisePropertyChanged("SymbolColor", colBefore, value);
                if (Parent != null)
                {
                    Parent.Invalidate();
                }
            }
        }
        private Color m_textColor = Color.Transparent;
        [CategoryRes("Darstellung")]
        [LTPropertyRes("Textfarbe", Condition = "IsTownLayer", Order = 21)]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.ColorRGBTypeConverter))]
        [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public Color TextColor
        {
            get { return m_textColor; }
            set
            {
                Color colBefore = m_textColor;
                m_textColor = value;
                InvalidateSynchronisation();
                RaisePropertyChanged("TextColor", colBefore, value);
                if (Parent != null)
                {
                    Parent.Invalidate();
                }
            }
        }
        public override void SyncFromMapserver()
        {
            base.SyncFromMapserver();

            if (m_layerView == null)
                return;

            uint tmp;

            // A view that is not a town view resets both colours to Transparent instead of keeping
            // the earlier values.
            if (!IsTownLayer)
            {
                SymbolColor = Color.Transparent;
            }
            else
            {
                (m_layerView as ITownView).get_SymbolColor(out tmp);
                // The view returns the colour as an unsigned OLE value, which is cast to int for
                // ColorTranslator.FromOle.
                SymbolColor = ColorTranslator.FromOle((int)tmp);
            }

            if (!IsTownLayer)
            {
                TextColor = Color.Transparent;
            }
            else
            {
                uint tmp2;
                (m_layerView as ITownView).get_SymbolTextColor(out tmp2);
                TextColor = ColorTranslator.FromOle((int)tmp2);
            }
        }
        public override void SyncToMapserver()
        {
            base.SyncToMapserver();

            if (m_layerView == null)
                return;

            if (IsTownLayer)
            {
                // ToOle gives an int, which is cast to uint for the view setter; the same
                // temporary then carries the text colour.
                uint tmp = (uint)ColorTranslator.ToOle(SymbolColor);
                (m_layerView as ITownView).put_SymbolColor(tmp);

                tmp = (uint)ColorTranslator.ToOle(TextColor);
                (m_layerView as ITownView).put_SymbolTextColor(tmp);
            }
        }

        #region xml Writing

        /// <summary>
        /// Writes the base content first, then the two colours as elements.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);

            helper.Write("SymbolColor", SymbolColor);
            helper.Write("TextColor", TextColor);
        }
        /// <summary>
        /// The colour callbacks are registered before ReadElements runs with base.ReadXml, so
        /// matching elements can be handed to them. A missing element leaves the colour at its
        /// current value, which is Transparent on a new layer.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            helper.ReadDelayed("SymbolColor", c => this.SymbolColor = c);
            helper.ReadDelayed("TextColor", c => this.TextColor = c);

            helper.ReadElements(base.ReadXml);
        }
        #endregion
    }
}
