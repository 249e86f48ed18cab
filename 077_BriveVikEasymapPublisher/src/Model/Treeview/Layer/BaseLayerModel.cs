/*
 * Tree model of a map layer for the publishing property grid. Its caption and name come from an
 * ILTComponent in Master unless they are set explicitly, and its child models sit in an ordered
 * list. Property attributes name Show* properties as their conditions, and in this class most of
 * these return 0 once Upload is false, which ties the other settings to Upload. The setters of
 * Caption, Upload, Visible and Opacity report each change to View.WorkbookInfo through
 * NotifyChanged.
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
using EasyView.WorkbookInfo.Layers;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Layer
{
    /// <summary>
    /// Tree model of the base layer of a map: it holds the topographic layers and objects of the map
    /// (as <see cref="LayerModel"/>s) and their legends. <see cref="LayerModel"/> derives from it.
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    [LTMoveableChilds]
    public class BaseLayerModel : IBaseModel, IModelWithChilds, IParentModel, IUpload, INotifyChanged, IZoomArea
    {
        static BaseLayerModel()
        {
            // Registers the type with LtPropertySpecTypeDescriptionProvider once, before the first
            // instance or static member is used.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseLayerModel));
        }

        /// <summary>
        /// Holds children of any type in insertion order; Childs exposes this same list, not a
        /// copy.
        /// </summary>
        private readonly List<object> _childs = new List<object>();
        private string _Caption;
        private string _Name;
        private bool _Upload = true;
        private bool _Visible = true;
        private bool _Enabled = true;
        private float _Opacity = 1f;

        public BaseLayerModel()
        {
        }

        #region ICaption

        [LTContextMenu]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseCaption", Condition = "ShowCaption", Order = 0)]
        public virtual string Caption
        {
            get
            {
                // An explicit caption wins; a null caption falls back to the Master component's
                // caption, then to an empty string.
                if (_Caption != null)
                {
                    return _Caption;
                }
                if (Master is ILTComponent)
                {
                    return ((ILTComponent)Master).Caption;
                }
                return "";
            }
            set
            {
                // Trimmed on the way in, so "  Roads " becomes "Roads". Null stays null and
                // restores the fallback, while an empty or blank text hides the master's caption.
                _Caption = value?.Trim();
                NotifyChanged("Caption");
            }
        }

        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseName", Condition = "ShowName", Order = 1)]
        public virtual string Name
        {
            get
            {
                if (_Name != null)
                {
                    return _Name;
                }
                if (Master is ILTComponent)
                {
                    return ((ILTComponent)Master).Name;
                }
                return "";
            }
            // Unlike Caption, Name is stored untrimmed and sends no change notice.
            set { _Name = value; }
        }

        public virtual int ShowCaption => 1;

        /// <summary>
        /// Name is offered only when Management exists and is in debug mode.
        /// </summary>
        public virtual int ShowName => Management != null && Management.IsDebugMode ? 1 : 0;

        public bool ShouldSerializeCaption()
        {
            return false;
        }

        public bool ShouldSerializeName()
        {
            return false;
        }

        #endregion

        #region IBaseModel

        public object Master { get; set; }

        public Management Management { get; set; }

        public ViewModel View { get; set; }

        public ContentAndAnalysisModel ContentAndAnalysis { get; set; }

        #endregion

        #region IModelWithChilds

        public IModelWithChilds Parent { get; set; }

        public void AddChild(object value)
        {
            _childs.Add(value);
        }

        public void AddChild(object value, int index)
        {
            // List.Insert throws ArgumentOutOfRangeException for an index below 0 or above the
            // child count.
            _childs.Insert(index, value);
        }

        public void AddChilds(IEnumerable<object> values)
        {
            _childs.AddRange(values);
        }

        public bool RemoveChild(object value)
        {
            // Removes only the first equal entry and returns false if there is none.
            return _childs.Remove(value);
        }

        /// <summary>
        /// A live view of _childs: changing the children while enumerating it makes the enumerator
        /// throw.
        /// </summary>
        public IEnumerable<object> Childs => _childs;

        #endregion

        #region IUpload

        /// <summary>
        /// RefreshProperties.All makes the grid re-read every property. This is needed because
        /// ShowVisible, ShowOpacity and the other Upload-bound conditions change with this value.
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

        public virtual int ShowUpload => 1;

        /// <summary>
        /// Visible is offered only for layers that are uploaded.
        /// </summary>
        public virtual int ShowVisible => Upload ? 2 : 0;

        /// <summary>
        /// Always false, so TypeDescriptor-based tools never persist Upload; every ShouldSerialize
        /// method in this class answers the same way.
        /// </summary>
        public bool ShouldSerializeUpload()
        {
            return false;
        }

        public bool ShouldSerializeVisible()
        {
            return false;
        }

        /// <summary>
        /// Restores the field's initial value true; ResetVisible does likewise.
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
        /// False for layers that have nothing to publish (for example an analysis layer without an
        /// analysis).
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// Opacity between 0 (transparent) and 1 (opaque).
        /// </summary>
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("LayerOpacity", Condition = "ShowOpacity", Order = 5)]
        public float Opacity
        {
            get { return _Opacity; }
            set
            {
                // Clamped into 0..1: 1.5 is stored as 1 and -0.2 as 0.
                _Opacity = Math.Max(0f, Math.Min(1f, value));
                NotifyChanged("Opacity");
            }
        }

        public virtual int ShowOpacity => Upload ? 1 : 0;

        public bool ShouldSerializeOpacity()
        {
            return false;
        }

        /// <summary>
        /// Offers an opacity slider for the layer in the web view.
        /// </summary>
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("OpacitySlider", Condition = "ShowShowOpacitySlider", Order = 6)]
        public bool ShowOpacitySlider { get; set; }

        public virtual int ShowShowOpacitySlider => Upload ? 1 : 0;

        public bool ShouldSerializeShowOpacitySlider()
        {
            return false;
        }

        /// <summary>
        /// The slider may be used (set on analysis layers).
        /// </summary>
        public bool EnableOpacitySlider { get; set; }

        /// <summary>
        /// Starts as true, unlike ShowOpacitySlider, which starts as false.
        /// </summary>
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("ShowInLayerSwitcher", Condition = "ShowShowInLayerSwitcher", Order = 8)]
        public bool ShowInLayerSwitcher { get; set; } = true;

        public virtual int ShowShowInLayerSwitcher => Upload ? 1 : 0;

        public bool ShouldSerializeShowInLayerSwitcher()
        {
            return false;
        }

        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("LayerGroup", Condition = "ShowGroup", Order = 7)]
        public string Group { get; set; }

        public virtual int ShowGroup => Upload ? 1 : 0;

        public bool ShouldSerializeGroup()
        {
            return false;
        }

        #region IZoomArea

        public IEnumerable<DisplayRange> DisplayRanges { get; set; }

        [CategoryResAttribute("Cat_Zoomlevel", 2)]
        [LTPropertyResAttribute("ZoomArea", Condition = "ShowZoomArea", Order = 4)]
        public string ZoomArea { get; set; }

        public virtual int ShowZoomArea
        {
            get
            {
                // Returns 0 when there is no zoom area or the layer is not uploaded, and 2
                // otherwise.
                if (string.IsNullOrEmpty(ZoomArea)) return 0;
                if (!Upload) return 0;
                return 2;
            }
        }

        public bool ShouldSerializeZoomArea()
        {
            return false;
        }

        #endregion

        public void NotifyChanged(string propertyName)
        {
            // Without a view or its WorkbookInfo the notice is dropped, so the setters also work
            // while the model is not yet attached.
            if (View == null)
            {
                return;
            }
            if (View.WorkbookInfo == null)
            {
                return;
            }
            View.WorkbookInfo.NotifyPropertyChanged(this, propertyName);
        }
    }
}
