/*
 * Holds the settings with which one legend of a map is published: a caption override, the upload
 * and visibility flags, the display mode and the order. The setters of Caption, DisplayMode,
 * Upload and Visible call NotifyChanged. NotifyChanged forwards to the WorkbookInfo of View and
 * does nothing until View and its WorkbookInfo are set. Layer ties the legend to its layer model,
 * and Enabled picks the condition value of ShowUpload.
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
    /// Tree model of a legend that belongs to a published layer (<see cref="Layer"/>).
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    public class LegendModel : IBaseModel, ICaption, IMaster, IUpload, INotifyChanged
    {
        /// <summary>
        /// Registers the type with the descriptor provider once, before any legend model exists.
        /// </summary>
        static LegendModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendModel));
        }

        /// <summary>
        /// Null means the caption falls back to the master's caption.
        /// </summary>
        private string _Caption;
        /// <summary>
        /// Legends start as uploaded and visible.
        /// </summary>
        private bool _Upload = true;
        private bool _Visible = true;
        private LegendDisplayMode _DisplayMode = LegendDisplayMode.LegendBased;

        public LegendModel()
        {
        }

        [LTContextMenu]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseCaption", Condition = "ShowCaption", Order = 0)]
        public string Caption
        {
            // The getter tries the own caption, then the caption of an ILTComponent master, then
            // "". A caption set to "  " is trimmed to "", and because "" is not null the getter
            // returns "" instead of the master's caption.
            get { return _Caption ?? (Master as ILTComponent)?.Caption ?? ""; }
            set
            {
                // Setting null stores null, which brings back the fallback to the master's
                // caption.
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
        /// The layer model the legend belongs to (a layer or the base layer).
        /// </summary>
        public IUpload Layer { get; set; }

        /// <summary>
        /// False for legends that cannot be published (for example a legend placed inside the map).
        /// </summary>
        public bool Enabled { get; set; }

        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("LegendDisplayMode", Condition = "ShowDisplayMode", Order = 4)]
        public LegendDisplayMode DisplayMode
        {
            get { return _DisplayMode; }
            set
            {
                _DisplayMode = value;
                NotifyChanged("DisplayMode");
            }
        }

        /// <summary>
        /// Depends on Upload, so the display-mode entry follows the upload flag.
        /// </summary>
        public int ShowDisplayMode => Upload ? 1 : 0;

        public bool ShouldSerializeDisplayMode()
        {
            return false;
        }

        /// <summary>
        /// Position among the legends of the map (the preview moves legends up and down).
        /// </summary>
        public int Order { get; set; }

        #region IUpload

        /// <summary>
        /// RefreshProperties.All makes the property grid read all properties again after a change,
        /// so ShowDisplayMode and ShowVisible are evaluated anew.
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
        /// Gives 1 for an enabled legend and 2 otherwise.
        /// </summary>
        public int ShowUpload => Enabled ? 1 : 2;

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

        /// <summary>
        /// The reset values match the field defaults, true for both flags.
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
        /// Silent until the legend is attached to a view that has a WorkbookInfo, so changes made
        /// before that are not reported.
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
