/*
 * Adjusts the tables and layers that its base edit controller offers. GetTables removes tables
 * that depend on ExcludeTablesDependingOn but keeps that table and every entry that is not a
 * component. InternalGetLayers first passes through the base layers. It then adds a
 * GeographicLayer wrapper for each virtual-child-providing component in the document that passes
 * the target and object-ID checks. Wrappers are cached per source component, so repeated
 * enumerations yield the same wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using BriveVik.Common.ComponentModel;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;


namespace BriveVik.Easymap.App.CalculatedData.AnzahlInExpression.EditHelper
{
    internal class AnzahlInController : Kopplung.EditController.DefaultEditDataLayerController
     {
        public AnzahlInController(Doc.EMDocument doc, BriveVik.Easymap.Controls.Kopplung.EditController.AnalyseGeocoderDefinitionRanges analyseGeocoderDefinitionRange,
            BriveVik.Easymap.Controls.Kopplung.EditController.KopplungTypes kopplungType)
            : base(doc, analyseGeocoderDefinitionRange, kopplungType)
        {
        }

        /// <summary>
        /// Tables that depend on this table are not offered (the table itself still is).
        /// </summary>
        public BriveVik.Data.Common.IDataSource ExcludeTablesDependingOn { get; set; }

        /// <summary>
        /// When ExcludeTablesDependingOn is null or not an ILTComponent, the base list is returned
        /// unchanged. Otherwise ExcludeSelf yields the surviving components, and the filter keeps
        /// the base order, the excluded table itself and all non-component entries. The result is
        /// materialized as a list.
        /// </summary>
        public override IEnumerable<object> GetTables()
        {
            IEnumerable<object> tables = base.GetTables();
            ILTComponent excluded = ExcludeTablesDependingOn as ILTComponent;
            if (excluded == null)
                return tables;
            var remaining = new HashSet<ILTComponent>(tables.OfType<ILTComponent>().ExcludeSelf(Document, excluded));
            return tables.Where(t => t == excluded || !(t is ILTComponent) || remaining.Contains((ILTComponent)t)).ToList();
        }


        protected override IEnumerable<GeographicLayer> InternalGetLayers()
        {
            foreach (var layer in base.InternalGetLayers())
            {
                yield return layer;
            }

            var found = ((IObjectNavigator)Document).FindTypedObject(typeof(IVirtualChildProvidingLayer), false);

            foreach (IVirtualChildProvidingLayer vcl in found)
            {
                var wc = vcl as WindowlessComponent;
                if (wc == null)
                {
                    continue;
                }
                if (!AnzahlInExpression.CanUseAsTarget(wc))
                {
                    continue;
                }
                // Only record-based analyses are checked here, and they are skipped unless their
                // object IDs are persistent; symbol layers with other analysis types pass through.
                if (wc is SymbolAnalysisLayer)
                {
                    var analysis = ((SymbolAnalysisLayer) wc).Analyse as BriveVik.Maps.Analysis.Recordbased.RecordbasedAnalysis;
                    if (analysis != null)
                    {
                        if (!analysis.HasPersistentObjectIDs)
                        {
                            continue;
                        }
                    }
                }

                if (wc is GeographicLayer)
                {
                    continue; // das soll sie eh schon sein
                }
                // The cache is created lazily; right after creation it is empty, so the lookup in
                // the else branch is only needed once it already exists.
                if (_createdWrappers == null)
                {
                    _createdWrappers = new Dictionary<IVirtualChildProvidingLayer, GeographicLayer>();
                }
                else
                {
                    GeographicLayer wrappedLayer;
                    if (_createdWrappers.TryGetValue(vcl, out wrappedLayer))
                    {
                        yield return wrappedLayer;
                        continue;
                    }
                }

                // The wrapper gets the source component's Parent and is stored under the source.
                // Entries are never removed, so the wrapper lives as long as the controller.
                var wrapping = new LogicalLayerOnVirtualChildProvidingGeographicLayer(vcl, wc.Parent);
                _createdWrappers[vcl] = wrapping;

                yield return wrapping;
            }
        }

        Dictionary<IVirtualChildProvidingLayer, GeographicLayer> _createdWrappers;
    }
}
