/*
 * Property-grid model for a topographic layer node in the publisher tree. Caption and Name are
 * read from the Master object, while Upload and Visible are stored locally and reported through
 * View.WorkbookInfo on every change. The Show* properties supply the values named by the Condition
 * settings of the LTPropertyRes attributes, and some of them depend on Upload. The
 * ShouldSerialize* methods return false, and the Reset* methods restore the default of true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.App.Reporting;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Layer
{
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    class TopoLayerModel : IBaseModel, ICaption, IMaster, IUpload, INotifyChanged, IZoomArea
    {
        /// <summary>
        /// Runs once before the type is first used and registers it with
        /// LtPropertySpecTypeDescriptionProvider before any instance is described.
        /// </summary>
        static TopoLayerModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(TopoLayerModel));
        }

        private string _Caption = "***Unbekannt";

        public TopoLayerModel() { }

        [LTPropertyRes("BaseCaption", Condition = "ShowCaption", Order = 0)]
        [ReadOnly(true)]
        [CategoryRes("Cat_Allgemein", 1)]
        public string Caption
        {
            get
            {
                // An LTComponent or EMDocument master supplies its own caption; any other master,
                // or none, yields the placeholder held in _Caption.
                if (Master != null)
                {
                    if (Master is LTComponent)
                    {
                        return (Master as LTComponent).Caption;
                    } else 
                    if (Master is BriveVik.Easymap.App.Doc.EMDocument)
                    {
                        return (Master as BriveVik.Easymap.App.Doc.EMDocument).Caption;
                    }
                    return _Caption;
                }
                return _Caption;
            }
            // Assignments are discarded, so the caption is only ever derived in the getter.
            set
            {
            }
        }

        [CategoryRes("Cat_Allgemein", 1)]
        [LTPropertyRes("BaseName", Condition = "ShowName", Order = 1)]
        public string Name
        {
            get
            {
                // Unlike Caption, this does not consult an EMDocument master, which gives the
                // placeholder.
                if (Master != null && Master is LTComponent)
                {
                    return (Master as LTComponent).Name;
                }
                return "***Unbekannt";
            }
        }

        public int ShowCaption
        {
            get
            {
                return 1;
            }
        }

        public int ShowName {
            get
            {
                // The name row is offered only when Management reports debug mode.
                if (!Management.IsDebugMode) return 0;
                return 1;
            }
        }

        public bool ShouldSerializeCaption()
        {
            return false;
        }


        public bool ShouldSerializeName()
        {
            return false;
        }

        private bool _Upload = true;
        private bool _Visible = true;

        /// <summary>
        /// RefreshProperties.All makes the grid requery every property after Upload changes, which
        /// is needed because ShowVisible and ShowZoomArea depend on it.
        /// </summary>
        [TypeConverterAttribute(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [CategoryRes("Cat_Allgemein", 1)]
        [LTPropertyRes("BaseUpload", Order = 2, Condition = "ShowUpload")]
        public bool Upload
        {
            get
            {
                return _Upload;
            }
            set
            {
                _Upload = value;
                NotifyChanged("Upload");
            }
        }

        public IEnumerable<EasyView.WorkbookInfo.Layers.DisplayRange> DisplayRanges { get; set; }

        #region IZoomArea Member

        [LTPropertyRes("ZoomArea", Condition = "ShowZoomArea", Order = 4)]
        [CategoryRes("Cat_Allgemein", 1)]
        public string ZoomArea { get; set; }

        public int ShowZoomArea
        {
            get
            {
                // For example, ZoomArea set and Upload true gives 2, while an empty ZoomArea or
                // Upload false gives 0 whatever the other value is.
                if (String.IsNullOrEmpty(ZoomArea)) return 0;
                if (!Upload) return 0;
                return 2;
            }
        }

        public bool ShouldSerializeZoomArea()
        {
            return false;
        }
        #endregion

        [CategoryRes("Cat_Allgemein", 1)]
        [LTPropertyRes("BaseVisible", Condition = "ShowVisible", Order = 3)]
        [TypeConverterAttribute(typeof(BoolDefaultTypeConverter))]
        public bool Visible {
            get {
                return _Visible;
            }
            set
            {
                _Visible = value;
                NotifyChanged("Visible");
            }
        }


        // Context
        public int ShowUpload
        {
            get
            {
                return 1;
            }
        }

        // Context
        public int ShowVisible
        {
            get
            {
                if (!Upload) return 0;
                return 2;
            }
        }


        public bool ShouldSerializeUpload()
        {
            return false;
        }
        public bool ShouldSerializeVisible()
        {
            return false;
        }

        /// <summary>
        /// The resets go through the setters, so they also raise a change notification.
        /// </summary>
        public void ResetUpload()
        {
            Upload = true;
        }

        public void ResetVisible()
        {
            Visible = true;
        }

        #region IBaseElement Member

        public Management Management { get; set; }

        public ViewModel View { get; set; }

        #endregion

        #region INotifyChanged Member

        public void NotifyChanged(string propertyName)
        {
            // Without a view or workbook info the change is not reported, so values set before
            // View is assigned raise no notification.
            if (View == null) return;
            if (View.WorkbookInfo == null) return;
            View.WorkbookInfo.NotifyPropertyChanged(this, propertyName);
        }

        #endregion

        #region IMaster Member

        public object Master { get; set; }

        #endregion
    }
}
