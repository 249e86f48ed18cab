/*
 * Three interfaces through which a component offers its menu strip, its status strip or its tool
 * strips. Each interface adds a flag that says whether they should be embedded.
 */
namespace BriveVik.Common.ComponentModel {
    public interface ILTMenuStripSupport {
        bool EmbedMenuStrip
        {
            get;
        }

        System.Windows.Forms.MenuStrip MenuStrip
        {
            get;
        }
    }

    public interface ILTStatusStripSupport {
        bool EmbedStatusStrip
        {
            get;
        }

        System.Windows.Forms.StatusStrip StatusStrip
        {
            get;
        }
    }

    public interface ILTToolStripSupport {
        bool EmbedToolStrips
        {
            get;
        }

        System.Windows.Forms.ToolStrip[] ToolStrips
        {
            get;
        }
    }
}
