/*
 * Area element that also fetches the area-text element with the same index from a companion text
 * layer, once at construction, and keeps it alongside the area data.
 */
using BriveVik.Maps.Providers.MELRANIA.Element;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;
using System.Drawing.Design;
using BriveVik.Maps.Providers.MELRANIA.Layer;

namespace BriveVik.Easymap.Melrania.Customizing
{
    internal class ExtendedAreaElement : MelraniaAreaElement
    {
        private MelraniaAreatextLayer m_layer2;
        private MelraniaAreatextElement m_areatextElement;

        public ExtendedAreaElement(uint index, MelraniaAreatextLayer layer2, MelraniaAreaLayer layer)
            : base(index, layer)
        {
            m_layer2 = layer2;
            // Uses the inherited m_index, read after the base constructor has run with the same
            // index.
            m_areatextElement = (MelraniaAreatextElement)m_layer2[m_index];
        }
    }
}
