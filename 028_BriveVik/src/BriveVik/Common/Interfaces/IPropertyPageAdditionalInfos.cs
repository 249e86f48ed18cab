using System.Windows.Forms;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Ermöglicht es zusätzliche Kontrols zu liefern
    /// </summary>
    public interface IPropertyPageAdditionalInfos
    {
        /// <summary>
        /// Liefert für ein CreateDataPage ein Kontrol als Header.
        /// </summary>
        Control GetHeader();
        /// <summary>
        /// Returns a control shown as footer, the counterpart to the header.
        /// </summary>
        Control GetFooter();
    }
}
