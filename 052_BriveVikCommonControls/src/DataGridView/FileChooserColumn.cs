using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.DataGridView.Internal;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Column whose cells are FileChooserCell; the filter and choose handler set here are copied to
    /// the editing control each time a cell starts editing.
    /// </summary>
    public class FileChooserColumn : System.Windows.Forms.DataGridViewColumn
    {
        #region Class Properties

        /// <summary>
        /// Represents a DataGridView column whose cells <br/>
        /// let the user choose a file.
        /// </summary>
        public FileChooserColumn() : base(new FileChooserCell()) { }


        /// <summary>
        /// Gets or sets the template assoicated with this column.
        /// </summary>
        /// <value>The <see cref="T:System.Windows.Forms.DataGridViewCell"></see>The template cell that other cells in the column clone as needed.</value>
        /// <exception cref="T:System.InvalidCastException">The cell assigned to this property is not a <see cref="FileChooserCell"></see>.</exception>
        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                // IsAssignableFrom is checked from the assigned type, so only FileChooserCell
                // itself or one of its base types passes, not a subclass of FileChooserCell.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(FileChooserCell)))
                {
                    throw new InvalidCastException("Must be a FileChooserCell");

                }
                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// Possible File Filter eg. "All Files (*.*)|*.*|CSV Files (*.csv)|*.csv|Database-Files (*.accdb)|*.accdb"
        /// </summary>
        public string FileFilter
        {
            get { return m_filefilter; }
            set { m_filefilter = value; }
        }

        private string m_filefilter = string.Empty;

        /// <summary>
        /// Returns true when the user picked a file; newFile then holds the new name.
        /// </summary>
        public delegate bool FileChooseHandler(string currentFile, out string newFile);

        public FileChooseHandler OnChooseFile
        {
            get { return m_fileChooseHandler; }
            set { m_fileChooseHandler = value; }
        }

        private FileChooseHandler m_fileChooseHandler;

        #endregion Class Properties
    }
}
