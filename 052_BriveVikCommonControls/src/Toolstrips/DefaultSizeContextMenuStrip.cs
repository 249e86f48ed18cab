using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Toolstrips
{
    /// <summary>
    /// Context menu whose item paddings follow the preferred border width of
    /// <see cref="DefaultSizeMenuStrip"/> (wider with finger input); set each time it opens.
    /// </summary>
    public class DefaultSizeContextMenuStrip : ContextMenuStrip
    {
        public DefaultSizeContextMenuStrip()
        {
        }

        public DefaultSizeContextMenuStrip(IContainer container)
            : base(container)
        {
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);
            DefaultSizeMenuStrip.SetMenuPaddingsRecursive(Items, DefaultSizeMenuStrip.PreferredBorderWidth);
        }
    }
}
