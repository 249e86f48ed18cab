/*
 * Area-text element that carries the area element with the same index from a companion area layer
 * and exposes that element's name, base color and area as its own properties. The pairing is fixed
 * when the object is built, since the area element is fetched once in the constructor. The
 * attributes give these properties their category and display order.
 */
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Easymap.Melrania.Customizing.Properties;
using Resources = BriveVik.Easymap.Melrania.Customizing.Properties.Resources;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using System.ComponentModel;
using BriveVik.Common.TypeConverter;
using BriveVik.Common;
using System.Drawing.Design;

namespace BriveVik.Easymap.Melrania.Customizing
{
    [DefaultResourceClass(typeof(Resources))]
    internal class ExtendedAreatextElement : MelraniaAreatextElement
    {
        private MelraniaAreaLayer m_layer2;
        private MelraniaAreaElement m_areaElement;

        public ExtendedAreatextElement(uint index, MelraniaAreatextLayer layer, MelraniaAreaLayer layer2)
            : base(index, layer)
        {
            m_layer2 = layer2;
            m_areaElement = (MelraniaAreaElement)m_layer2[m_index];
        }  
        
        #region Eigenschaften

        /// <summary>
        /// Read-only; the text comes from the paired area element's Name, not from the area-text
        /// element.
        /// </summary>
        [LTPropertyRes("Gebietsname", Order = 2)]
        [CategoryRes("Gebiet", 0)]
        public string Tabellentext
        {
            get
            {
                return m_areaElement.Name;
            }
        }

        [LTPropertyRes("Farbe", Order = 4)]
        [TypeConverter(typeof(EditableBrushRGBTypeConverter))]
        [CategoryRes("Darstellung", 0)]
        [Editor(typeof(EditableBrushEditor), typeof(UITypeEditor))]
        public EditableBrush BaseColor
        {
            get
            {
                return m_areaElement.BaseColor;
            }
            set
            {
                m_areaElement.BaseColor = value;
            }
        }

        [LTPropertyRes("Flaeche", Order = 3)]
        [CategoryRes("Statistik")]
        [BriveVik.Maps.Providers.SpecialSupports.InitialTableVisibility(BriveVik.Maps.Providers.SpecialSupports.InitialTableVisibilityFlags.Active)]
        public double Area
        {
            get
            {
                return m_areaElement.Area;
            }
        }
        #endregion
    }
}
