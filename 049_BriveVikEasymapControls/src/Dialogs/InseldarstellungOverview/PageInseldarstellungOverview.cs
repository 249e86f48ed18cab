/*
 * A wizard page that lists the map's own mask and the masks of its child components in a ListView.
 * Each distinct mask polygon appears once, numbered in the order it is found. Its row is coloured
 * by that number through GetColor. The number-to-polygon table is internal, so other code can look
 * up a polygon's number and draw it in the same colour. Assigning Map rebuilds the list and table.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Dialogs.InseldarstellungOverview
{
    /// <summary>
    /// Listet die Masken (Inseldarstellungen) einer Karte und ihrer Ebenen auf; jede Maske bekommt
    /// eine Farbe, in der sie auch die MaskLayer zeichnet.
    /// </summary>
    public class PageInseldarstellungOverview : WizardPage
    {
        static readonly System.Drawing.Color[] s_colors =
        {
            System.Drawing.Color.Red, System.Drawing.Color.Blue, System.Drawing.Color.Green,
            System.Drawing.Color.Orange, System.Drawing.Color.Purple, System.Drawing.Color.Teal,
            System.Drawing.Color.Brown, System.Drawing.Color.Magenta,
        };

        /// <summary>
        /// Index equals insertion order: the first mask added gets 0, the next 1, and so on.
        /// </summary>
        internal readonly Dictionary<PolyPolygonF, int> m_MaskToMaskIndex = new Dictionary<PolyPolygonF, int>();

        GeographicArea m_map;
        ListView m_list;

        public PageInseldarstellungOverview()
        {
            m_list = new ListView();
            m_list.Dock = DockStyle.Fill;
            m_list.View = View.Details;
            m_list.FullRowSelect = true;
            // Both columns have empty headers; the first holds the caption, the second the mask
            // description.
            m_list.Columns.Add("", 200);
            m_list.Columns.Add("", 300);
            Controls.Add(m_list);
        }

        public GeographicArea Map
        {
            get { return m_map; }
            set
            {
                m_map = value;
                // Every assignment rebuilds the list, even with the same map.
                FillList();
            }
        }

        public System.Drawing.Color GetColor(int index)
        {
            // The eight colours repeat: index 9 gives Blue, since 9 % 8 = 1.
            return s_colors[index % s_colors.Length];
        }

        void FillList()
        {
            // Both are cleared together so numbering restarts at 0 and rows match indices.
            m_MaskToMaskIndex.Clear();
            m_list.Items.Clear();
            if (m_map == null)
                return;

            // The map's own mask comes first and so gets index 0, Red.
            AddMask(m_map.Caption, m_map.Mask);
            foreach (WindowlessComponent c in m_map.Childs)
            {
                // Children whose MaskMode is not Default are left out.
                if (c is IMaskableEx imx && imx.MaskMode == MaskMode.Default)
                    AddMask(c.Caption, imx.Mask);
            }
        }

        void AddMask(string caption, IMask mask)
        {
            // A polygon already shared with the map or an earlier child is not listed again and
            // keeps the first caption.
            if (mask == null || mask.Mask == null || m_MaskToMaskIndex.ContainsKey(mask.Mask))
                return;

            int index = m_MaskToMaskIndex.Count;
            m_MaskToMaskIndex.Add(mask.Mask, index);

            var item = new ListViewItem(caption);
            // Without a description, DefinedBy is shown.
            item.SubItems.Add(mask.Description ?? mask.DefinedBy);
            item.ForeColor = GetColor(index);
            m_list.Items.Add(item);
        }
    }
}
