/*
 * Holds the publish settings of one table column. Its caption and name fall back to the
 * Data.Common.Column wrapped in Master. It also carries the upload and visibility switches and the
 * display formatting for cells and header. Nothing here validates values; the alignments start at
 * Automatic, and Upload and Visible start at true.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using EasyView.WorkbookInfo.Layers;

namespace BriveVik.Easymap.Publisher.Model.Treeview.DataColumns
{
    /// <summary>
    /// One column of a published table (Master is the BriveVik.Data.Common.Column), with the
    /// format it is shown with in the data view, filter and search.
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    public class DataColumnModel : IBaseModel, ICaption, IMaster, IUpload
    {
        private string _Caption;
        private string _Name;
        private bool _Upload = true;
        private bool _Visible = true;

        public DataColumnModel()
        {
            DisplayCaption = true;
            FormatAlignment = ColumnFormatAlignment.Automatic;
            HeaderFormatAlignment = ColumnFormatAlignment.Automatic;
        }

        /// <summary>
        /// Null whenever Master is not a Column, which sends Caption and Name on to their later
        /// fallbacks.
        /// </summary>
        private BriveVik.Data.Common.Column Column => Master as BriveVik.Data.Common.Column;

        public string Caption
        {
            // An explicit caption wins, then the column's caption, then Name, so a caption is
            // shown even for a column that has none.
            get { return _Caption ?? Column?.Caption ?? Name; }
            set { _Caption = value; }
        }

        public string Name
        {
            // Falls back to the column's name and finally to an empty string, so Name, and through
            // it Caption, is never null.
            get { return _Name ?? Column?.Name ?? ""; }
            set { _Name = value; }
        }

        public int ShowCaption => 1;

        public int ShowName => 0;

        /// <summary>
        /// Always false: by the ShouldSerialize pattern, TypeDescriptor-based tools never persist
        /// Caption; every ShouldSerialize method here answers the same way.
        /// </summary>
        public bool ShouldSerializeCaption()
        {
            return false;
        }

        public bool ShouldSerializeName()
        {
            return false;
        }

        public object Master { get; set; }

        public Management Management { get; set; }

        public ViewModel View { get; set; }

        /// <summary>
        /// Position of the column in the table.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Name of the .NET type of the column's values (for example "System.String").
        /// </summary>
        public string DataType => Column?.DataType?.FullName;

        public bool DisplayCaption { get; set; }

        public ColumnFormatAlignment FormatAlignment { get; set; }

        public ColumnFormatAlignment HeaderFormatAlignment { get; set; }

        public string ForeColor { get; set; }

        public string FontStyle { get; set; }

        public string HeaderForeColor { get; set; }

        public string HeaderFontStyle { get; set; }

        /// <summary>
        /// Column width in pixels; 0 lets the web view choose.
        /// </summary>
        public int Width { get; set; }

        public DataColumnSeparatorTypeEnum SeparatorType { get; set; }

        #region IUpload

        public bool Upload
        {
            get { return _Upload; }
            set { _Upload = value; }
        }

        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        public int ShowUpload => 1;

        public int ShowVisible => 0;

        public bool ShouldSerializeUpload()
        {
            return false;
        }

        public bool ShouldSerializeVisible()
        {
            return false;
        }

        /// <summary>
        /// Restores the field's initial value true; ResetVisible does the same for Visible.
        /// </summary>
        public void ResetUpload()
        {
            Upload = true;
        }

        public void ResetVisible()
        {
            Visible = true;
        }

        #endregion

        /// <summary>
        /// A shallow copy: Master, Management and View are shared with the original, not copied.
        /// </summary>
        public DataColumnModel Clone()
        {
            return (DataColumnModel)MemberwiseClone();
        }
    }
}
