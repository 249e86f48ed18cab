using System.Windows.Forms;

namespace BriveVik.PTVConnector.mapserver.special.ui
{
    /// <summary>
    /// Editor page for the line display of a map server street layer: the layer's properties
    /// (street categories with their colours, widths and visibility) in a property grid.
    /// </summary>
    public class StreetsLinestyleEditor : UserControl
    {
        private readonly MapServerStreetLayer m_layer;
        private readonly PropertyGrid m_grid;

        public StreetsLinestyleEditor(MapServerStreetLayer layer)
        {
            m_layer = layer;
            m_grid = new PropertyGrid();
            m_grid.Dock = DockStyle.Fill;
            m_grid.ToolbarVisible = false;
            m_grid.SelectedObject = m_layer;
            Controls.Add(m_grid);
        }
    }
}
