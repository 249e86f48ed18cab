/*
 * Geographic layer legend UI for content legends: a BaseMapLegendBinding created by the base is
 * marked as bound to the content component, and any other binding passes through unchanged.
 */
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using System.Diagnostics;

namespace BriveVik.Easymap.App.ControlUI.ContentLegends
{
    [BoundProperty("ControlName", BindingType.forceDeletion)]
    [DebuggerDisplay("{ToString()} Typ={GetType()}")]
    class GeographicLayerContentLegendUI : GeographicLayerLegendUI
    {
        public GeographicLayerContentLegendUI() { }

        /// <summary>
        /// Lets code in this assembly rerun OnLegendMasterChanged on demand.
        /// </summary>
        internal void CheckBinding()
        {
            OnLegendMasterChanged();
        }

        protected override IDataBinding CreateMasterBinding(ILTComponent newMaster)
        {
            var binding = base.CreateMasterBinding(newMaster);
            var baseMapBinding = binding as BaseMapLegendBinding;
            if (baseMapBinding != null)
            {
                baseMapBinding.BoundToContentComponent = true;
            }
            return binding;
        }
    }

}
