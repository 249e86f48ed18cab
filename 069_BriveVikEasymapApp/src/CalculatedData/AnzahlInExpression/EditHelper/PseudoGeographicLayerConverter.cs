/*
 * Translates between document components and the GeographicLayer form used by the editing
 * controller. A GeographicLayer passes through unchanged. A virtual-child-providing component is
 * replaced by the controller's wrapper whose source is that very object, or null if none exists.
 * Null input gives null. ConvertFromGeographicLayer reverses the wrapping when the source is a
 * WindowlessComponent.
 */
using System.Linq;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.PropertyPages;

namespace BriveVik.Easymap.App.CalculatedData.AnzahlInExpression.EditHelper
{
    class PseudoGeographicLayerConverter
    {
        public PseudoGeographicLayerConverter(IAnalysisEditingController controller)
        {
            AnalysisEditingController = controller;
        }

        public IAnalysisEditingController AnalysisEditingController { get; private set; }

        public GeographicLayer ConvertToGeographicLayer(BriveVik.WindowlessComponents.WindowlessComponent wc)
        {
            if (wc == null)
            {
                return null;
            }
            var gl = wc as BriveVik.WindowlessComponents.Special.Predefined.GeographicLayer;
            if (gl != null)
            {
                return gl;
            }
            var vcl = wc as IVirtualChildProvidingLayer;
            if (vcl != null)
            {
                // The wrapper is matched by reference to the source, so this finds only wrappers
                // the controller's GetLayers has produced; the first match wins.
                var wrapped = AnalysisEditingController.GetLayers().Where(_l => _l.LogicalLayer is LogicalLayerOnVirtualChildProvidingLayer &&
                    ((LogicalLayerOnVirtualChildProvidingLayer)_l.LogicalLayer).Layer == vcl).FirstOrDefault();
                return wrapped;
            }
            TraceHelper.Assert(false, false);
            return null;
        }

        public WindowlessComponent ConvertFromGeographicLayer(GeographicLayer gl)
        {
            // A null or plain layer passes through unchanged, and so does a wrapper whose source
            // is not a WindowlessComponent.
            var lal = gl?.LogicalLayer as LogicalLayerOnVirtualChildProvidingLayer;
            if ((lal != null) && (lal.Layer is WindowlessComponent))
            {
                return (WindowlessComponent)lal.Layer;
            }
            else
            {
                return gl;
            }
        }

    }
}
