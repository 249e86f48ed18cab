using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Assignment.ComplexActions;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Commands.LayerElementCommands {
    /// <summary>
    /// Basisklasse der Befehle, die die Sperrung einzelner Distrikte ändern (Sperren, Freigeben, Flächenschutz).
    /// Die Ableitung bestimmt in <see cref="ChangeLockState"/>, wie sich der Zustand ändert.
    /// </summary>
    [CommandOrdinal(3), System.ComponentModel.Category("03_Vollsperrung")]
    public abstract class CommandDistriktSperrenBasis : LayerElementCommand {
        protected CommandDistriktSperrenBasis(ILayerElement mow, Easymap.App.Doc.EMDocument doc, string defaultName, string defaultCaption)
            : base(mow, doc, defaultName, defaultCaption) {
            // Der Menütext steht schon beim Anlegen mit dem Wort der Ebene, wie bei den anderen Distriktbefehlen: die
            // Befehle der Karte übernehmen ihn da.
            Update(null);
        }

        /// <summary>
        /// Ändert <paramref name="lockStates"/>; liefert FALSE, wenn sich nichts ändern würde.
        /// </summary>
        protected abstract bool ChangeLockState(EMDistrictLockStates lockStates);

        /// <summary>
        /// TRUE, wenn der Befehl für mindestens einen der Distrikte etwas ändern würde.
        /// </summary>
        public bool WouldDoesSomething(AggregationStructure ast, IEnumerable<object> keys) {
            if (ast == null || ast.DistrictPropertyStore == null || keys == null) {
                return false;
            }
            foreach (object key in keys) {
                IDistrictData dd = GetDistrictData(ast, key);
                if (dd == null) {
                    continue;
                }
                if (ChangeLockState(dd.LockState.ToEMLockStates())) {
                    return true;
                }
            }
            return false;
        }

        private static IDistrictData GetDistrictData(AggregationStructure ast, object key) {
            if (key == null || key is DBNull) {
                return null;
            }
            return ast.DistrictPropertyStore.GetDistrictData(key);
        }

        /// <summary>
        /// Die Distrikte, für die der Befehl gilt: der eigene. Der Sammeldistrikt der nicht zugeordneten Elemente (DBNull,
        /// ohne eigene Sperrung) ist das erste Element der Ebene, auf dem die Befehle der Karte
        /// (<see cref="GeographicLayerCommands.ElementCommandWrapper{WrappedCommand}"/>) diesen Befehl als Vorlage bauen, um
        /// ihn für die auf der Karte markierten Distrikte auszuführen: für ihn gelten mit einem Kontext diese, wenn die
        /// Markierungsebene der Karte (der des Kontexts, sonst der des Dokuments) die Ebene zeigt.
        /// </summary>
        private IEnumerable<object> KeysToChange(AggregationStructure ast, IExecutionContext executionContext) {
            if (MapObjectWrapper.Key is DBNull && executionContext != null) {
                var host = (executionContext.GetService(typeof(IWindowlessHost)) ?? Document?.GetService(typeof(IWindowlessHost))) as IWindowlessHost;
                var layer = (host?.SelectionTarget as GeographicLayer)?.LogicalLayer as AggregationBaseLayer;
                if (layer != null && layer.Structure == ast) {
                    return host.SelectedObjects.OfType<BriveVik.WindowlessComponents.Special.Predefined.MapObjectWrapper>().Select(o => o.ElementKey);
                }
            }
            return new[] { MapObjectWrapper.Key };
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs) {
            base.OnUpdate(updateArgs);
            if (!Enabled) {
                return;
            }
            var ast = StructureOfMapObjectWrapper;
            Enabled = ast != null && MapObjectWrapper != null && WouldDoesSomething(ast, KeysToChange(ast, updateArgs.ExecutionContext));
        }

        protected override void OnDoCommand(IExecutionContext executionContext, AggregationStructure ast, IEnumerable<object> keysAffected) {
            if (ast == null || ast.DistrictPropertyStore == null) {
                return;
            }
            var keys = keysAffected.ToList();
            bool mainAction = NestedComplexActions.GetCurrent(this.Document) == 0;
            int idx = 0, count = Math.Max(1, keys.Count);
            using (new ComplexActionAutoWrapper(this.Document, this.SolidCaption, mainAction))
            using (new NestedComplexActionsAutoWrapper(this.Document)) {
                foreach (object key in keys) {
                    IDistrictData dd = GetDistrictData(ast, key);
                    if (dd != null) {
                        EMDistrictLockStates em = dd.LockState.ToEMLockStates();
                        if (ChangeLockState(em)) {
                            dd.LockState = em;
                        }
                    }
                    GetProgressArgs().Percent = (float)idx++ * 100 / count;
                    FireProgress();
                }
            }
            this.EndProgress();
        }
    }

    /// <summary>Sperrt Distrikte (direkte Vollsperrung).</summary>
    [CommandOrdinal(3), System.ComponentModel.Category("03_Vollsperrung")]
    public class CommandDistriktSperren : CommandDistriktSperrenBasis {
        public static string DefaultName => "MapObjectWrapper.CommandDistriktSperren";

        public CommandDistriktSperren(ILayerElement mow, Easymap.App.Doc.EMDocument doc)
            : base(mow, doc, DefaultName, Command_Resources.CommandDistriktSperrenDesc) {
        }

        protected override string GetXamlImageContent() {
            return Common.Resources.Lock;
        }

        protected override bool ChangeLockState(EMDistrictLockStates lockStates) {
            if (lockStates.EMExplicitPreventAll && lockStates.EMPreventAll) {
                return false;
            }
            lockStates.EMPreventAll = true;
            lockStates.EMExplicitPreventAll = true;
            return true;
        }
    }

    /// <summary>Hebt die direkte Sperrung von Distrikten auf; indirekte Sperrungen bleiben.</summary>
    [CommandOrdinal(4), System.ComponentModel.Category("03_Vollsperrung")]
    public class CommandDistriktFreigeben : CommandDistriktSperrenBasis {
        public static string DefaultName => "MapObjectWrapper.CommandDistriktFreigeben";

        public CommandDistriktFreigeben(ILayerElement mow, Easymap.App.Doc.EMDocument doc)
            : base(mow, doc, DefaultName, Command_Resources.CommandDistriktFreigebenDesc) {
        }

        protected override string GetXamlImageContent() {
            return Common.Resources.Unlock;
        }

        protected override bool ChangeLockState(EMDistrictLockStates lockStates) {
            if (!lockStates.EMExplicitPreventAll && !(lockStates.Locked && !lockStates.PreventDelete)) {
                return false;
            }
            lockStates.EMExplicitPreventAll = false;
            lockStates.EMPreventAll = false;
            return true;
        }
    }

    /// <summary>Setzt den Flächenschutz von Distrikten.</summary>
    [CommandOrdinal(1), System.ComponentModel.Category("02_Flaechenschutz")]
    public class CommandDistriktFlachenschutzSetzen : CommandDistriktSperrenBasis {
        public static string DefaultName => "MapObjectWrapper.CommandDistriktFlachenschutzSetzen";

        public CommandDistriktFlachenschutzSetzen(ILayerElement mow, Easymap.App.Doc.EMDocument doc)
            : base(mow, doc, DefaultName, Command_Resources.CommandDistriktFlachenschutzSetzenDesc) {
        }

        protected override string GetXamlImageContent() {
            return Common.Resources.LockMinus;
        }

        protected override bool ChangeLockState(EMDistrictLockStates lockStates) {
            if (lockStates.EMPreventBorderChange) {
                return false;
            }
            lockStates.EMPreventBorderChange = true;
            return true;
        }
    }

    /// <summary>Entfernt den Flächenschutz von Distrikten.</summary>
    [CommandOrdinal(2), System.ComponentModel.Category("02_Flaechenschutz")]
    public class CommandDistriktFlachenschutzEntfernen : CommandDistriktSperrenBasis {
        public static string DefaultName => "MapObjectWrapper.CommandDistriktFlachenschutzEntfernen";

        public CommandDistriktFlachenschutzEntfernen(ILayerElement mow, Easymap.App.Doc.EMDocument doc)
            : base(mow, doc, DefaultName, Command_Resources.CommandDistriktFlachenschutzEntfernenDesc) {
        }

        protected override string GetXamlImageContent() {
            return Common.Resources.UnlockMinus;
        }

        protected override bool ChangeLockState(EMDistrictLockStates lockStates) {
            if (!lockStates.EMPreventBorderChange) {
                return false;
            }
            lockStates.EMPreventBorderChange = false;
            return true;
        }
    }
}
