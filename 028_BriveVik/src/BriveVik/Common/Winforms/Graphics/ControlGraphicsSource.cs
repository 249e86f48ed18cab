using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Winforms.Graphics
{
    /// <summary>
    /// Mess-Graphics eines Controls: Texte und Größen werden mit der Auflösung des Fensters
    /// gemessen, in dem sie später erscheinen.
    /// </summary>
    public class ControlGraphicsSource : IMeasurementGraphicsSource
    {
        private readonly Control m_control;

        public ControlGraphicsSource(Control control)
        {
            m_control = control;
        }

        public IGraphics CreateGraphics()
        {
            return m_control.CreateGraphics().FromGDI();
        }

        public void ReleaseGraphics(IGraphics g)
        {
            g?.Dispose();
        }
    }
}
