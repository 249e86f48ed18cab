using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using EasyView.WorkbookInfo.Layers;
using DisplayRange = EasyView.WorkbookInfo.Layers.DisplayRange;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Layer
{
    /// <summary>
    /// Tree model of an object on a map that cannot be published (print areas, internet maps,
    /// PTV maps, ...). It is listed so that the user sees it; print areas serve as start zoom.
    /// </summary>
    [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
    public class NotSupportedLayerModel : IBaseModel, ICaption, IMaster, IUpload, INotifyChanged, IZoomArea
    {
        static NotSupportedLayerModel()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(NotSupportedLayerModel));
        }

        private bool _Upload;
        private bool _Visible = true;

        public NotSupportedLayerModel()
        {
        }

        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseCaption", Condition = "ShowCaption", Order = 0)]
        [ReadOnly(true)]
        public string Caption
        {
            get { return (Master as ILTComponent)?.Caption ?? ""; }
            set { }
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
        /// True when the object is a print area; print areas can be chosen as start zoom of a map.
        /// </summary>
        public bool IsPrintArea => Master is EMDruckbereich;

        /// <summary>
        /// True for a raster layer of an internet map service.
        /// </summary>
        public bool IsInternetMap => Master is BriveVik.WindowlessComponents.Special.Predefined.Raster.RasterLayer;

        /// <summary>
        /// The hint of an export restriction that forbids publishing the object; null when there is
        /// none.
        /// </summary>
        public string GetExportRestriction()
        {
            if (Master == null)
            {
                return null;
            }
            string hint;
            if (BriveVik.Easymap.App.Export.ExportRestrictionAttribute.IsExportForbidden(Master.GetType(), BriveVik.Easymap.App.Export.AffectedExports.EasymapXplorer, out hint))
            {
                return hint;
            }
            return null;
        }

        /// <summary>
        /// For an internet map that the server offers as a street map: the matching street map
        /// provider, and the caption of the object as style (for example "... Graustufen"). Null
        /// when no provider matches.
        /// </summary>
        public StreetMapProviderModel GetStreetMapProvider(out string style)
        {
            style = null;
            var component = Master as ILTComponent;
            if (component == null || Management == null || IsPrintArea)
            {
                return null;
            }

            style = component.Caption;
            var caption = component.Caption ?? "";
            foreach (var provider in Management.GetStreetMapProviders())
            {
                if (!string.IsNullOrEmpty(provider.Caption) && caption.IndexOf(provider.Caption, StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    return provider;
                }
                if (!string.IsNullOrEmpty(provider.Key) && caption.IndexOf(provider.Key, StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    return provider;
                }
            }
            return null;
        }

        #region IUpload

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("BaseUpload", Order = 2, Condition = "ShowUpload")]
        [ReadOnly(true)]
        public bool Upload
        {
            get { return _Upload; }
            set
            {
                _Upload = value;
                NotifyChanged("Upload");
            }
        }

        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        public int ShowUpload => 2;

        public int ShowVisible => 0;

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
            Upload = false;
        }

        public void ResetVisible()
        {
            Visible = true;
        }

        #endregion

        #region IZoomArea

        public IEnumerable<DisplayRange> DisplayRanges { get; set; }

        [CategoryResAttribute("Cat_Allgemein", 1)]
        [LTPropertyResAttribute("ZoomArea", Condition = "ShowZoomArea", Order = 4)]
        public string ZoomArea { get; set; }

        public int ShowZoomArea => string.IsNullOrEmpty(ZoomArea) ? 0 : 2;

        public bool ShouldSerializeZoomArea()
        {
            return false;
        }

        #endregion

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
