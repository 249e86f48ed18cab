/*
 * Chooses the ILiegtInLayer implementation for an object: a non-deleted GeographicLayer is wrapped
 * in a GeographicLayerLiegtIn, and anything else yields null.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Layout.Styles;


namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
    public static class LiegtInLayerFactory
    {
        public static ILiegtInLayer GetImplementation(object obj, bool checkValid)
        {
            GeographicLayer gl;
            gl = (obj as GeographicLayer);

            if (gl != null
                && gl.Deleted == false)
            {
                //--- check valid
                bool bValid;
                // Valid means an area logical layer that is not an analysis layer, or any
                // ShapeOutputLayer.
                bValid = gl.LogicalLayer is ILogicalAreaLayer && !(gl.LogicalLayer is IAnalysisLayer);

                //--- special check
                bValid |= gl is ShapeOutputLayer;

                // With checkValid false, every non-deleted GeographicLayer is accepted; a deleted
                // layer or a non-layer object yields null either way.
                if (bValid || !checkValid)
                {
                    GeographicLayerLiegtIn rsRet;
                    rsRet = new GeographicLayerLiegtIn();
                    rsRet.Layer = gl;
                    return rsRet;
                }
            }

            return null;
        }
    }
}
