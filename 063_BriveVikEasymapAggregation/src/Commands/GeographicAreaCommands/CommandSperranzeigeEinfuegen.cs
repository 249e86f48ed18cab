/*
 * Adds one Sperrungsanzeige element to a GeographicArea, placed in the area's viewport. On each
 * update the command is enabled, but it is visible only if three things hold: the area has a
 * geographic layer whose logical layer is an AggregationBaseLayer, that layer's structure is
 * non-null, not of type Haltestellen and not read-only, and the area holds no Sperrungsanzeige
 * yet. As a result, the UI offers the command at most once per area.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Aggregation.UI.WindowlessComponents;
using BriveVik.Maps.Providers;
using System.Linq;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicAreaCommands
{
    /// <summary>
    /// Command, die der GA eine Sperrungsanzeige zufügt.
    /// </summary>
    class CommandSperranzeigeEinfuegen : Command
    {
        GeographicArea m_ga;
        public CommandSperranzeigeEinfuegen(GeographicArea ga)
            : base(Command_Resources.SperranzeigeEinfuegen)
        {
            m_ga = ga;
            // Using the full type name as Name lets GeographicAreaCommandsRegistry.AddCommands
            // detect an instance that is already attached and skip adding a duplicate.
            this.Name = GetType().FullName;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            Sperrungsanzeige id=new Sperrungsanzeige();
            m_ga.AddChild(id, m_ga.Viewport);
        }

        private bool EnthaeltDistriktebenen
        {
            get
            {
                if (m_ga == null)
                {
                    return false;
                }

                var distrikte = from ge in m_ga.FindByType<GeographicLayer>(false)
                                where ge.LogicalLayer is AggregationBaseLayer
                                let abl = (AggregationBaseLayer)ge.LogicalLayer
                                where abl.Structure != null
                                && abl.Structure.StructureType != AggregationStructure.AggregationStructureTypes.Haltestellen
                                && !abl.Structure.ReadOnly
                                select abl;
                // Only existence matters, so FirstOrDefault stops at the first matching layer.
                return distrikte.FirstOrDefault()!=null;
            }
        }

        bool CalcVisible()
        {
            if (m_ga == null)
            {
                return false;
            }
            if (!EnthaeltDistriktebenen)
            {
                return false;
            }
            // A single existing Sperrungsanzeige hides the command, which keeps the area to at
            // most one.
            var sperrungen = m_ga.FindByType<Sperrungsanzeige>(false);
            if (sperrungen.Count > 0)
            {
                return false;
            }
            return true;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            this.Enabled = true;
            this.Visible = CalcVisible();
        }
    }
}
