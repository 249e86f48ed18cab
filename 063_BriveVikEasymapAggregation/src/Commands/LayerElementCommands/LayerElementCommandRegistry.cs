/*
 * Rebuilds an element's aggregation context commands inside a shared command collection. It first
 * removes every LayerElementCommand and CommandAssignSelectedAreas, then adds new commands, each
 * only if shouldInsert accepts it. Upward lock and release commands are added per structure whose
 * base layer matches the element's layer or its aggregation structure. Downward lock, district
 * lock, area protection, delete and sub-district commands need an AggregationBaseLayer whose
 * structure is not read-only. Assignment commands need a windowless host and come from
 * MoeglicheZuordnungen.
 */
using System;
using System.Collections.Generic;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Services;
using BriveVik.WindowlessComponents;
using BriveVik.Common;
using L=BriveVik.Maps.Aggregation.Common.BaseLayerComparer;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands.GeneralCommands;

namespace BriveVik.Easymap.Aggregation.Commands.LayerElementCommands {
    public static class LayerElementCommandRegistry {
        private static bool AlwaysTrue(Command c) { return true; }

        public static void AddElementCommands(Maps.Providers.ILayerElement elem, CommandCollection cc, EMDocument doc, BriveVik.WindowlessComponents.IWindowlessHost whc, Predicate<Command> shouldInsert) {
            // A null predicate means every created command is added.
            if (shouldInsert == null) { shouldInsert = AlwaysTrue; }

            // Erst einmal alle vorhandenen aggregatspezifischen Commands rausnehmen.
            for (int i = cc.Count - 1; i >= 0; i--) {
                // Iterating from the end keeps RemoveAt from skipping the entry that slides into
                // the freed index.
                if (cc[i] is LayerElementCommand || cc[i] is CommandAssignSelectedAreas) {
                    cc.RemoveAt(i);
                }
            }
            var abl = elem.Layer as AggregationBaseLayer;
            // A read-only structure clears abl and so suppresses every abl-gated command below;
            // MoeglicheZuordnungen casts elem.Layer itself and does not apply this check.
            if (abl != null && abl.Structure != null && abl.Structure.ReadOnly) { abl = null; }

            // Nur für Aggregationslayer relevant und nur für vorhandene Aggregationsstrukturen anbieten.
            foreach (var st in doc.AggregationStructureManager.Strukturen) {
                if (st != null) {
                    // Sperren ist nur zwischen Layern verschiedener Strukturen sinnvoll (die Strukturen könnten zum Zeitpunkt
                    // des Commands natürlich immer noch gleich sein, allerdings nicht später, so daß die MOWs wieder verschwinden -> UnhandledException)
                    // Deshalb muß die aktuelle Struktur hier abgefragt werden. Wird sie in der haupt-Toolbar gerendert, dann ist
                    // elem.Layer == null, der Layer is also auf jeden Fall != der aktuellen ST. Ist aber eine Sperren von der aktuellen
                    // Struktur möglich, dann kann man sie ja wohl auf Gebietslayerebene normal anbieten.
                    if (L.Instance.Equals(st.BaseLayer, (IGeographicStructure)elem.Layer) || (abl != null && st.BaseLayer == abl.Structure)) {
                        var cNachObenSperren = new CommandZuordnungNachObenSperren(elem, st, doc);
                        // Suffixing the structure name gives each per-structure command a distinct
                        // name; the same is done for the release command.
                        cNachObenSperren.Name += "-" + st.Name;
                        if (shouldInsert(cNachObenSperren)) {
                            cc.Add(cNachObenSperren);
                        }

                        var cNachObenFreigeben = new CommandZuordnungNachObenFreigeben(elem, st, doc);
                        cNachObenFreigeben.Name += "-" + st.Name;
                        if (shouldInsert(cNachObenFreigeben)) {
                            cc.Add(cNachObenFreigeben);
                        }
                    }
                }
            }

            if (abl != null) {
                var cVonUntenSperren = new CommandZuordnungVonUntenSperren(elem, doc);
                if (shouldInsert(cVonUntenSperren)) {
                    cc.Add(cVonUntenSperren);
                }

                var cVonUntenFreigeben = new CommandZuordnungVonUntenFreigeben(elem, doc);
                if (shouldInsert(cVonUntenFreigeben)) {
                    cc.Add(cVonUntenFreigeben);
                }
            }

            // Teilungsschutz
            if (abl != null) {
                CommandDistriktSperren cAggregateSperren = new CommandDistriktSperren(elem, doc);
                if (shouldInsert(cAggregateSperren)) {
                    cc.Add(cAggregateSperren);
                }

                CommandDistriktFreigeben cAggregateFreigeben = new CommandDistriktFreigeben(elem, doc);
                if (shouldInsert(cAggregateFreigeben)) {
                    cc.Add(cAggregateFreigeben);
                }

                CommandDistriktFlachenschutzSetzen cAggrFlachenSchutzSetzen =
                    new CommandDistriktFlachenschutzSetzen(elem, doc);
                if (shouldInsert(cAggrFlachenSchutzSetzen)) {
                    cc.Add(cAggrFlachenSchutzSetzen);
                }

                CommandDistriktFlachenschutzEntfernen cAggrFlachenSchutzEntfernen =
                    new CommandDistriktFlachenschutzEntfernen(elem, doc);
                if (shouldInsert(cAggrFlachenSchutzEntfernen)) {
                    cc.Add(cAggrFlachenSchutzEntfernen);
                }
            }

            if (abl != null) {
                CommandDistriktLoeschen cDistriktLoeschen = new CommandDistriktLoeschen(elem, doc);
                if (shouldInsert(cDistriktLoeschen)) {
                    // This command and the sub-district command get Update(null) before being
                    // added; the others are added as constructed.
                    cDistriktLoeschen.Update(null);
                    cc.Add(cDistriktLoeschen);
                }
            }

            // Und nun noch neu erzeugen
            if (whc != null) {
                foreach (var item in MoeglicheZuordnungen(elem, doc)) {
                    // Only candidates of type EMAggregationStructureComponent produce a command;
                    // others, including null entries, fail the cast and are skipped.
                    var empDest = item as EMAggregationStructureComponent;
                    if (empDest != null) {
                        
                        var cZuordnen = new CommandAssignSelectedAreas ();
                        // The predicate sees a freshly constructed command, before Document,
                        // Destination, Text and the name suffix are set.
                        if (shouldInsert(cZuordnen)) {
                            cZuordnen.Document = doc;
                            cZuordnen.Destination = empDest;
                            cZuordnen.WindowlessHostControl = whc;
                            // The backslash separates menu levels: SolidCaption keeps only the
                            // part after the last backslash, the "Zu" word and the caption.
                            cZuordnen.Text = string.Format("{0}\\{1} {2}", Command_Resources.CommandAssignSelectedAreasDesc, Command_Resources.Zu, empDest.Caption);
                            // Assignment commands use "_" as their suffix separator, while lock
                            // commands use "-".
                            cZuordnen.Name += "_" + empDest.Name;
                            cc.Add(cZuordnen);
                        }
                    }
                }
            }

            if (abl != null) {
                var cUnterDistrikteErzeugen = new CommandUnterdistrikteErzeugen(elem, doc);
                if (shouldInsert(cUnterDistrikteErzeugen)) {
                    cUnterDistrikteErzeugen.Update(null);
                    cc.Add(cUnterDistrikteErzeugen);
                }
            }
        }

        /// <summary>
        /// Lazy sequence: for an aggregation layer it yields the layer's own structure first, then
        /// its direct dependents filtered by KeineStandorte; for any other layer it yields the
        /// structures that MitNichtAggregatBasis selects.
        /// </summary>
        private static IEnumerable<AggregationStructure> MoeglicheZuordnungen(ILayerElement elem, EMDocument doc) {
            var abl = elem.Layer as AggregationBaseLayer;
            if (abl != null) {
                yield return abl.Structure;

                foreach (var item in StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(abl.Structure, doc.AggregationStructureManager.Strukturen))) {
                    yield return item;
                }
            }
            else {
                foreach (var item in StructuralTree.MitNichtAggregatBasis(doc.AggregationStructureManager.Strukturen)) {
                    yield return item;
                }
            }
        }
    }
}
