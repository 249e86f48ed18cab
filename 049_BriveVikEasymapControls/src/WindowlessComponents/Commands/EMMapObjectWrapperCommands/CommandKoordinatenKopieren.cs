/*
 * Copies the vertices of the largest polygon of an area element to the clipboard as one flat
 * comma-separated list x1,y1,x2,y2 and so on. The command's visibility, the null checks and the
 * choice of polygon all lead up to that single clipboard write; holes and other parts are left
 * out.
 */
using System.Linq;
using System.Text;

using BriveVik.Geometry;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.EMMapObjectWrapperCommands
{
    /// <summary>Kopiert die Stützpunkte des größten Teilpolygons eines Gebiets als kommagetrennte Liste in die
    /// Zwischenablage.</summary>
    internal class CommandKoordinatenKopieren: Common.CommandSupport.XamlCommand
    {
        public static string CommandName = "MapObjectWrapper.CopyContour";

        private MapObjectWrapper m_mow;

        private static string GetCommandCaption(MapObjectWrapper mow)
        {
            return string.Format("{0}\\{1}\\{2}", "Koordinaten", mow.ToString(), "Stützpunkte kopieren");
        }

        public CommandKoordinatenKopieren(MapObjectWrapper mow)
            : base(CommandName, GetCommandCaption(mow))
        {
            m_mow = mow;
        }

        /// <summary>Gibt die Kartenaustragungsdaten zurück</summary>
        public ILayerElement Element
        {
            get { return m_mow.Element; }
        }


        protected override void OnUpdate(Common.CommandSupport.CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Only area elements qualify; unlike the command that shows coordinates, this one is
            // not offered for borders.
            Visible = m_mow != null && m_mow.Control != null && (Element is IElementArea);
            Enabled = Visible;
        }

        protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs executeArgs)
        {
            if (m_mow?.Control == null)
                return;

            if (Element == null)
                return;

            var area = Element as IElementArea;
            if (area == null)
                return;

            var polypoly = area.Shape;

            // Only this one ring of the shape is copied.
            var polygon2copy = polypoly.BiggestPolygon;
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < polygon2copy.PointCount; i++)
            {
                if (i > 0)
                    text.Append(",");
                // XmlConvert writes culture-independent numbers with '.' as the decimal point, so
                // commas only separate values. For example, the points (1.5, 2) and (3, 4) become
                // 1.5,2,3,4.
                text.Append(XmlConvert.ToString(polygon2copy.Points[i].X));
                text.Append(",");
                text.Append(XmlConvert.ToString(polygon2copy.Points[i].Y));
            }
            // Replaces the whole clipboard content with the text.
            Clipboard.SetText(text.ToString());
        }
    }
}
