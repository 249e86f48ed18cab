/*
 * Tree node for one map of the workbook. It keeps its child nodes in an ordered list and its
 * settings for caption, title, export, zoom and plugins. View returns the node itself, so children
 * that notify through their View reach this node's WorkbookInfo. DefineVisibleFrom derives
 * VisibleFrom and VisibleTo from the visible display ranges of every IZoomArea that
 * SurrogateWorker.FindByType returns for this node. Without any such range the values from the
 * constructor, 0 and 20, stay in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.Publisher.Model.Attributes;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter;
using EasyView.WorkbookInfo;

namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    /// <summary>
    /// Tree model of one map (view) of the workbook: its children are the content-and-analysis
    /// node, reports and objects that are not supported. The settings here become the View of the
    /// workbook info.
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    [LTMoveableChilds]
    public class ViewModel : IBaseModel, IModelWithChilds, IParentModel, ICaption, IMaster, IUpload, IPlugin, INotifyChanged, IZoomRange
    {
        /// <summary>
        /// Registers the type with the descriptor provider once, before the first map model exists.
        /// </summary>
        static ViewModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(ViewModel));
        }

        /// <summary>
        /// Kept in insertion order. Childs exposes this same list, so enumerating it sees later
        /// changes, and adding or removing during enumeration throws InvalidOperationException.
        /// </summary>
        private readonly List<object> _childs = new List<object>();
        /// <summary>
        /// Never null: it starts as "", and the setter turns null into "".
        /// </summary>
        private string _Caption = "";
        /// <summary>
        /// Null makes Name fall back to the master's name.
        /// </summary>
        private string _Name;
        private bool _Upload = true;
        private bool _Visible = true;

        /// <summary>
        /// Starts with a white background and title, black title text, full opacity, title text
        /// with logo, and a zoom range of 0 to 20.
        /// </summary>
        public ViewModel()
        {
            ActivatedPlugins = new List<PluginModel>();
            BackgroundColor = BriveVik.Drawing.Color.White;
            TitleBackgroundColor = BriveVik.Drawing.Color.White;
            TitleForeColor = BriveVik.Drawing.Color.Black;
            TitleOpacity = 1f;
            TitleVisibility = TitleVisibility.TextAndLogo;
            ExportPosition = ExportPosition.HamburgerMenu;
            TabState = ViewLayerSwitcherStateEnum.TabLayer;
            VisibleFrom = 0;
            VisibleTo = 20;
        }

        #region ICaption

        [LTContextMenu]
        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("BaseCaption", Condition = "ShowCaption", Order = 0)]
        public string Caption
        {
            get { return _Caption; }
            set
            {
                // Trimmed, with null stored as "", so the getter never returns null.
                _Caption = value?.Trim() ?? "";
                NotifyChanged("Caption");
            }
        }

        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("BaseName", Condition = "ShowName", Order = 1)]
        public string Name
        {
            get
            {
                // A stored name wins even when it is "". Only null falls back to the master.
                if (_Name != null)
                {
                    return _Name;
                }
                return (Master as ILTComponent)?.Name ?? "";
            }
            set { _Name = value; }
        }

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

        #endregion

        /// <summary>
        /// Caption of the sheet (MapView) the map stands on.
        /// </summary>
        public string SheetCaption { get; set; }

        public object Master { get; set; }

        public Management Management { get; set; }

        /// <summary>
        /// The target of NotifyChanged for this node. Children reach it through View.
        /// </summary>
        public WorkbookInfoModel WorkbookInfo { get; set; }

        /// <summary>
        /// IBaseModel: a map model is its own view.
        /// </summary>
        public ViewModel View
        {
            // The setter ignores its value, so the interface cannot point this node at another
            // view.
            get { return this; }
            set { }
        }

        /// <summary>
        /// The document the map belongs to.
        /// </summary>
        public IServiceProvider ServiceProvider { get; set; }

        #region IModelWithChilds

        public IModelWithChilds Parent { get; set; }

        public void AddChild(object value)
        {
            _childs.Add(value);
        }

        /// <summary>
        /// List.Insert accepts indexes from 0 to the count, where the count appends; any other
        /// index throws ArgumentOutOfRangeException.
        /// </summary>
        public void AddChild(object value, int index)
        {
            _childs.Insert(index, value);
        }

        /// <summary>
        /// Removes only the first equal entry and returns false when the value is not a child.
        /// </summary>
        public bool RemoveChild(object value)
        {
            return _childs.Remove(value);
        }

        public IEnumerable<object> Childs => _childs;

        #endregion

        #region IUpload

        /// <summary>
        /// RefreshProperties.All makes the grid read the other properties again, so ShowVisible
        /// follows the new value.
        /// </summary>
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [CategoryResAttribute("Cat_Allgemein", 0)]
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
        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("ViewVisible", Condition = "ShowVisible", Order = 3)]
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                NotifyChanged("Visible");
            }
        }

        public int ShowUpload => 1;

        /// <summary>
        /// The visibility entry is offered only while the map is uploaded.
        /// </summary>
        public int ShowVisible => Upload ? 1 : 0;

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

        #region IPlugin

        public List<PluginModel> ActivatedPlugins { get; set; }

        public string Plugins { get; set; }

        public string PluginSettings { get; set; }

        #endregion

        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("Copyright", Order = 4)]
        public string CopyrightText { get; set; }

        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("ViewBackgroundColor", Order = 5)]
        [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public BriveVik.Drawing.Color BackgroundColor { get; set; }

        public string Comment { get; set; }

        [TypeConverter(typeof(ViewLayerSwitcherStateEnumTypeConverter))]
        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("ViewLayerSwitcherState", Order = 6)]
        public ViewLayerSwitcherStateEnum TabState { get; set; }

        [TypeConverter(typeof(ExportPositionEnumTypeConverter))]
        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("ExportPosition", Order = 7)]
        public ExportPosition ExportPosition { get; set; }

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_Allgemein", 0)]
        [LTPropertyResAttribute("ShowCurrentPosition", Order = 8)]
        public bool EnableShowCurrentPosition { get; set; }

        public bool EnableDragNDrop { get; set; }

        /// <summary>
        /// Caption path of the print area the map starts zoomed to; empty for the whole map.
        /// </summary>
        [CategoryResAttribute("Cat_Zoomlevel", 2)]
        [LTPropertyResAttribute("StartZoom", Order = 0)]
        public string StartZoom { get; set; }

        #region IZoomRange

        /// <summary>
        /// The constructor sets this to 0 and VisibleTo to 20. DefineVisibleFrom can overwrite
        /// both.
        /// </summary>
        public int VisibleFrom { get; set; }

        public int ShowVisibleFrom => 1;

        public bool ShouldSerializeVisibleFrom()
        {
            return false;
        }

        public int VisibleTo { get; set; }

        public int ShowVisibleTo => 1;

        public bool ShouldSerializeVisibleTo()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Sets the zoom range of the map from the zoom ranges of its layers: the lowest and the
        /// highest zoom level in which any layer is visible (one lower, as for the street map).
        /// Without any range the map keeps 0 to 20.
        /// </summary>
        public void DefineVisibleFrom()
        {
            // Ranges are gathered from every IZoomArea found for this node. Null DisplayRanges are
            // skipped, and only ranges marked Visible contribute their ZoomLevel.
            var levels = SurrogateWorker.FindByType<IZoomArea>(this)
                .Where(z => z.DisplayRanges != null)
                .SelectMany(z => z.DisplayRanges)
                .Where(r => r.Visible)
                .Select(r => r.ZoomLevel)
                .ToList();
            // With no visible level, both bounds keep whatever they hold, which is the
            // constructor's 0 and 20 unless something else set them.
            if (levels.Count == 0)
            {
                return;
            }
            // Both bounds are shifted down by one. For visible levels {5, 9, 12}, VisibleFrom =
            // Max(0, 4) = 4 and VisibleTo = Min(20, Max(4, 11)) = 11.
            VisibleFrom = Math.Max(0, levels.Min() - 1);
            // The inner Max keeps VisibleTo from falling below VisibleFrom. For levels {0},
            // VisibleFrom is 0 and VisibleTo is Max(0, -1) = 0.
            VisibleTo = Math.Min(20, Math.Max(VisibleFrom, levels.Max() - 1));
        }

        #region Title

        [TypeConverter(typeof(TitleControlVisibilityEnumTypeConverter))]
        [CategoryResAttribute("Cat_Title", 1)]
        [LTPropertyResAttribute("TitleVisibility", Order = 0)]
        public TitleVisibility TitleVisibility { get; set; }

        [CategoryResAttribute("Cat_Title", 1)]
        [LTPropertyResAttribute("TitleBackgroundColor", Order = 1)]
        [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public BriveVik.Drawing.Color TitleBackgroundColor { get; set; }

        [CategoryResAttribute("Cat_Title", 1)]
        [LTPropertyResAttribute("TitleForeColor", Order = 2)]
        [Editor(typeof(BriveVik.Common.TypeEditors.ColorDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public BriveVik.Drawing.Color TitleForeColor { get; set; }

        /// <summary>
        /// Set to 1 in the constructor; it has no grid attributes.
        /// </summary>
        public float TitleOpacity { get; set; }

        [CategoryResAttribute("Cat_Title", 1)]
        [LTPropertyResAttribute("LogoPath", Order = 3)]
        public string LogoPath { get; set; }

        public BriveVik.Drawing.IImage LogoImage { get; set; }

        /// <summary>
        /// File name of the logo of the published workbook that is replaced; the wizard loads it
        /// from the server into LogoPath/LogoImage.
        /// </summary>
        public string LogoMigrated { get; set; }

        #endregion

        /// <summary>
        /// Goes straight to this node's own WorkbookInfo, and is silent while that is null.
        /// </summary>
        public void NotifyChanged(string propertyName)
        {
            if (WorkbookInfo == null)
            {
                return;
            }
            WorkbookInfo.NotifyPropertyChanged(this, propertyName);
        }
    }
}
