/*
 * Holds the settings with which one report of a map is published: a caption override, the upload
 * and visibility flags, a permission-set caption and a zoom area. The setters of Caption, Upload
 * and Visible report changes through NotifyChanged. NotifyChanged passes them to the WorkbookInfo
 * of the owning View, and only once View and its WorkbookInfo are set.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.Publisher.Model.Attributes;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;

namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    /// <summary>
    /// Tree model of a report (EMReportWindowlessComponent) of a map.
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    public class ReportModel : IBaseModel, ICaption, IMaster, IUpload, INotifyChanged
    {
        /// <summary>
        /// Registers the type with the descriptor provider once, before any report model exists.
        /// </summary>
        static ReportModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ReportModel));
        }

        /// <summary>
        /// Null makes Caption fall back to the master's caption. Reports start as uploaded and
        /// visible.
        /// </summary>
        private string _Caption;
        private bool _Upload = true;
        private bool _Visible = true;
        
        public ReportModel()
        {
        }

        [LTContextMenu]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseCaption", Condition = "ShowCaption", Order = 0)]
        public string Caption
        {
            // The getter tries the own caption, then an ILTComponent master's caption, then "". A
            // stored "" is not null, so it hides the master's caption.
            get { return _Caption ?? (Master as ILTComponent)?.Caption ?? ""; }
            set
            {
                // Trimmed on the way in; null stays null and brings back the fallback.
                _Caption = value?.Trim();
                NotifyChanged("Caption");
            }
        }

        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseName", Condition = "ShowName", Order = 1)]
        public string Name => (Master as ILTComponent)?.Name ?? "";

        public int ShowCaption => 1;

        public int ShowName => Management != null && Management.IsDebugMode ? 1 : 0;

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
        /// Caption of the report permission set, or Report.ReportPermissionDoNotUse.
        /// </summary>
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("ReportPermissionSet", Condition = "ShowReportPermissionSet", Order = 4)]
        public string ReportPermissionSet { get; set; }

        /// <summary>
        /// The permission-set entry depends on Upload.
        /// </summary>
        public int ShowReportPermissionSet => Upload ? 1 : 0;

        public bool ShouldSerializeReportPermissionSet()
        {
            return false;
        }

        /// <summary>
        /// Has no grid attributes and no change notification, unlike the properties above.
        /// </summary>
        public string ZoomArea { get; set; }

        #region IUpload

        /// <summary>
        /// RefreshProperties.All makes the grid read all properties again after a change, so
        /// ShowVisible and ShowReportPermissionSet follow the new value.
        /// </summary>
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseUpload", Order = 2, Condition = "ShowUpload")]
        public bool Upload
        {
            get { return _Upload; }
            set
            {
                _Upload = value;
                NotifyChanged("Upload");
            }
        }

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseVisible", Condition = "ShowVisible", Order = 3)]
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                NotifyChanged("Visible");
            }
        }

        /// <summary>
        /// A constant 1, unlike LegendModel, where the value depends on Enabled.
        /// </summary>
        public int ShowUpload => 1;

        /// <summary>
        /// Gives 2 while uploaded and 0 otherwise.
        /// </summary>
        public int ShowVisible => Upload ? 2 : 0;

        public bool ShouldSerializeUpload()
        {
            return false;
        }

        public bool ShouldSerializeVisible()
        {
            return false;
        }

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
        /// Does nothing until View and its WorkbookInfo are set.
        /// </summary>
        public void NotifyChanged(string propertyName)
        {
            if (View == null || View.WorkbookInfo == null)
            {
                return;
            }
            View.WorkbookInfo.NotifyPropertyChanged(this, propertyName);
        }
    }
}
