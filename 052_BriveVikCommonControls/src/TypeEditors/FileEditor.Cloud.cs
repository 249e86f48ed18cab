/*
 * Constructors that configure a FileEditor not to use the standard dialog, optionally with a
 * filter, default extension and initial directory. The editing itself is done in FileEditor.
 */
using BriveVik.Common.Controls.TypeEditors.Controls;
using System.Windows.Forms.Design;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Common.Controls.TypeEditors
{
  public class CloudFileEditor : FileEditor
  {
    public CloudFileEditor(string filter, string defaultext)
    {
      this.m_Filter = filter;
      this.m_DefaultExt = defaultext;
      this.m_UseStandardDialog = false;
    }
    public CloudFileEditor(string filter, string defaultext, string initialDirectory)
    {
      this.m_Filter = filter;
      this.m_DefaultExt = defaultext;
      this.m_initialDirectory = initialDirectory;
      this.m_UseStandardDialog = false;
    }
    /// <summary>
    /// Leaves filter, extension and directory at FileEditor's defaults.
    /// </summary>
    public CloudFileEditor()
    {
      m_UseStandardDialog = false;
    }
  }
}
