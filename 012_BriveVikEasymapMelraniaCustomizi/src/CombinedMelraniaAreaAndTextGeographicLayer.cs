/*
 * Swaps a geographic layer whose logical layer is a Melrania area layer or area-text layer for one
 * that shows both. This happens only when a partner of the other kind, with the same family ID,
 * sits under the same parent area. ChangeLayerIfNeeded picks the partner type from the given
 * layer. FindLayer then walks the parent GeographicArea through RecursiveCall, and FindLayerFunc
 * tests each visited component against the type and family ID carried in a _FindLayer value. The
 * combined layer gets the original's parent; when no partner turns up, the original layer is
 * returned unchanged.
 */
using System;
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Providers;
using System.Diagnostics;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Melrania.Customizing
{
    public class CombinedMelraniaAreaAndTextGeographicLayer : GeographicLayer
    {
        public CombinedMelraniaAreaAndTextGeographicLayer(MelraniaAreaLayer llAreas, MelraniaAreatextLayer llAreatexts)
        {
            CombinedMelraniaAreaAndTextLogicalLayer l = new CombinedMelraniaAreaAndTextLogicalLayer(llAreas, llAreatexts);
            SetLogicalLayer(l);
        }

        /// <summary>
        /// Carries the search criteria and the result list through RecursiveCall's object argument.
        /// The struct is boxed there and unboxed as a copy in FindLayerFunc, but the List is a
        /// reference, so matches added through the copy still reach FindLayer.
        /// </summary>
        struct _FindLayer
        {
            public Type tLogLayer;
            public Guid guidFamily;
            public List<ILogicalLayer> results;
        }

        private static bool FindLayerFunc(IWindowlessComponent wc, object info)
        {
            GeographicLayer gl = wc as GeographicLayer;

            if (gl == null)
                return true;

            _FindLayer fl = (_FindLayer)info;

            ILogicalLayer ll = gl.LogicalLayer;

            // Components whose logical layer type fails MatchType are skipped before the family ID
            // is compared; those that pass are added only on an equal family ID.
            if (!LTComponentHelper.MatchType(ll.GetType(), fl.tLogLayer))
                return true;

            if (ll.FamilyID == fl.guidFamily)
                fl.results.Add(ll);

            return true;
        }

        private static ILogicalLayer FindLayer(Type tLogLayer, Guid familyId, GeographicArea karte)
        {
            _FindLayer fl = new _FindLayer();
            fl.guidFamily = familyId;
            fl.tLogLayer = tLogLayer;
            fl.results = new List<ILogicalLayer>();

            // A parent that is not a GeographicArea arrives here as null, so no walk happens and
            // ChangeLayerIfNeeded keeps the original layer.
            if (karte == null)
                return null;

            karte.RecursiveCall(FindLayerFunc, fl);

            // Several matches only produce a trace error; the first one collected in traversal
            // order is still used.
            if (fl.results.Count > 1)
                Trace.TraceError("Ambigous Search Result");

            if (fl.results.Count >= 1)
                return fl.results[0];

            return null;
        }

        public static GeographicLayer ChangeLayerIfNeeded(GeographicLayer gl)
        {
            if (gl.LogicalLayer is MelraniaAreaLayer)
            {
                MelraniaAreatextLayer lat = FindLayer(typeof(MelraniaAreatextLayer), gl.LogicalLayer.FamilyID, gl.Parent as GeographicArea) as MelraniaAreatextLayer;
                
                if (lat == null)
                    return gl;

                CombinedMelraniaAreaAndTextGeographicLayer newLayer = new CombinedMelraniaAreaAndTextGeographicLayer(gl.LogicalLayer as MelraniaAreaLayer, lat);
                newLayer.Parent = gl.Parent;
                return newLayer;
            }

            if (gl.LogicalLayer is MelraniaAreatextLayer)
            {
                MelraniaAreaLayer lap = FindLayer(typeof(MelraniaAreaLayer), gl.LogicalLayer.FamilyID, gl.Parent as GeographicArea) as MelraniaAreaLayer;

                if (lap == null)
                    return gl;

                CombinedMelraniaAreaAndTextGeographicLayer newLayer = new CombinedMelraniaAreaAndTextGeographicLayer(lap, gl.LogicalLayer as MelraniaAreatextLayer);
                newLayer.Parent = gl.Parent;
                return newLayer;
            }
            return gl;

        }
    }
}
