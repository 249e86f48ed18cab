// Stand-in for the native members of CtrlOpenFile (C++/CLI): running, placing and finally closing
// the native open-file panel (COpenFilePanel). The panel itself is native product code that is not
// available, so no panel is created and m_pFileDialog stays null.

namespace BriveVik
{
  namespace Printing
  {
    namespace UI
    {
      public partial class CtrlOpenFile
      {
        /// <summary>
        /// Thread body that created the native open-file panel in this control and ran its dialog
        /// until it closed. Without the native panel no dialog is created.
        /// </summary>
        private void RunFileOpen()
        {
        }

        /// <summary>
        /// Placed the panel's dialog window over the control. Without the native panel there is
        /// no dialog window to place.
        /// </summary>
        private void AdaptLocation()
        {
        }

        /// <summary>
        /// Cleanup on finalization: the dialog is closed like on disposing.
        /// </summary>
        private void aof()
        {
          this.CloseFileDialog();
        }
      }
    }
  }
}
