/*
 * Commands that change lock states for all entries of a structure at once by handing the keys to a
 * single-entry inner command. Three abstract bases cover district locks on an aggregation
 * structure, assignment locks from below on its district keys, and assignment locks upward on
 * every layer directly dependent on a geographic structure. Each subclass only chooses the inner
 * command and, for assignment locks, which lock states it would change. Enablement can consult
 * WouldDoSomething, governed by the shared static DisableCommandsIfNoAction flag, and execution
 * wraps all changes in one ComplexActionAutoWrapper. An extension method runs the
 * release-all-districts command directly.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.LayerElementCommands;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#nullable enable

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Base for district lock commands; the inner command is created anew for the icon, each
    /// enablement check and each execution, with a null first argument, and gets the structure and
    /// keys through Execute.
    /// </summary>
    public abstract class CommandAlleSperrungenAnedernBasis : AggregationStructureCommand
    {
        /// <summary>
        /// Read by all three bases in this file: when false, CalcEnabled short-circuits and never
        /// scans keys or lock columns; when true, commands that would change nothing are disabled.
        /// </summary>
        public static bool DisableCommandsIfNoAction;

        protected abstract CommandDistriktSperrenBasis? CreateInnerCommand();

        public CommandAlleSperrungenAnedernBasis(EMAggregationStructureComponent astSrc, EMDocument doc, string description)
            : base(astSrc, doc, description)
        {
            // Called from the base constructor, so overrides run before any derived constructor
            // body and must not rely on state set there; the shown overrides only read Document.
            var cmd = CreateInnerCommand();
            if (cmd != null) IconProvider = cmd.IconProvider;
        }

        /// <summary>
        /// Hidden whenever the structure is a location level (IsStandortebene).
        /// </summary>
        protected override bool CalcVisible
        { get { return base.CalcVisible && !IsStandortebene; } }

        private bool WouldDoSomething
        {
            get
            {
                var cmd = CreateInnerCommand();
                if (cmd == null) return false;
                // The inner command decides over every key stored in the district property store;
                // OnExecute passes the same key set, so the check and the action cover the same
                // districts.
                return cmd.WouldDoesSomething(Struktur!, ((AggregationStructure)Struktur!).DistrictPropertyStore.StoredKeys.Cast<object>());
            }
        }

        protected override bool CalcEnabled
        { get { return base.CalcEnabled && (!DisableCommandsIfNoAction || WouldDoSomething); } }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs)) return;

            // All changes of the inner command fall under one complex action captioned with this
            // command's caption; the using block disposes it even when Execute throws.
            using (var cs = new ComplexActionAutoWrapper(this.Document, this.SolidCaption))
            {
                var cmd = CreateInnerCommand();
                if (cmd != null) cmd.Execute(commandExecuteArgs.ExecutionContext, Struktur, Struktur!.DistrictPropertyStore.StoredKeys.Cast<object>());
            }
        }
    }

    /// <summary>Hebt alle Distriktsperrungen auf der Ebene auf.</summary>
    [CommandOrdinal(1)]
    [System.ComponentModel.Category("24a_Distriktsperrungen")]
    public class CommandDistrikteFreigeben : CommandAlleSperrungenAnedernBasis
    {
        public CommandDistrikteFreigeben(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandDistrikteFreigebenDesc) { }

        protected override CommandDistriktSperrenBasis CreateInnerCommand()
        {
            return new CommandDistriktFreigeben(null, Document);
        }
    }

    /// <summary>Sperrt alle Distriktsperrungen auf der Ebene.</summary>
    [CommandOrdinal(1)]
    [System.ComponentModel.Category("24a_Distriktsperrungen")]
    public class CommandDistrikteSperren : CommandAlleSperrungenAnedernBasis
    {
        public CommandDistrikteSperren(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandDistrikteSperrenDesc) { }

        protected override CommandDistriktSperrenBasis CreateInnerCommand()
        {
            return new CommandDistriktSperren(null, Document);
        }
    }

    /// <summary>Hebt alle Flächensperrungen auf der Ebene auf.</summary>
    [CommandOrdinal(2)]
    [System.ComponentModel.Category("24a_Distriktsperrungen")]
    public class CommandDistrikteFlaechensperrungAufheben : CommandAlleSperrungenAnedernBasis
    {
        public CommandDistrikteFlaechensperrungAufheben(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandDistrikteFlaechensperrungAufhebenDesc) { }

        protected override CommandDistriktSperrenBasis CreateInnerCommand()
        {
            return new CommandDistriktFlachenschutzEntfernen(null, Document);
        }
    }

    /// <summary>Sperrt alle Flächensperrungen auf der Ebene.</summary>
    [CommandOrdinal(2)]
    [System.ComponentModel.Category("24a_Distriktsperrungen")]
    public class CommandDistrikteFlaechensperrungSetzen : CommandAlleSperrungenAnedernBasis
    {
        public CommandDistrikteFlaechensperrungSetzen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandDistrikteFlaechensperrungSetzenDesc) { }

        protected override CommandDistriktSperrenBasis CreateInnerCommand()
        {
            return new CommandDistriktFlachenschutzSetzen(null, Document);
        }
    }

    /// <summary>
    /// Base for assignment locks from below; enablement reads the lock column of the structure's
    /// data-source reference, while execution targets CurrentDistrictKeys.
    /// </summary>
    public abstract class CommandAlleZuordnungenVonUntenAendernBasis : AggregationStructureCommand
    {
        protected abstract bool WouldChangeLockState(EMReferenceLockStates els);
        protected abstract CommandZuordnungVonUntenSperrenBase? CreateInnerCommand();

        public CommandAlleZuordnungenVonUntenAendernBasis(EMAggregationStructureComponent astSrc, EMDocument doc, string description)
            : base(astSrc, doc, description)
        {
            var cmd = CreateInnerCommand();
            if (cmd != null) IconProvider = cmd.IconProvider;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Fills the [S_BASE_PLURAL] placeholder with the base layer's plural entity name with
            // definite article, only when automatic description updates are on and a base layer
            // exists.
            if (DoAutoUpdateDescription && (Struktur!=null) && (((AggregationStructure)Struktur).BaseLayer!=null))
                Text = Text!.Replace("[S_BASE_PLURAL]", ((AggregationStructure)Struktur).BaseLayer!.GetEntityName(EntityNameArgs.PluralDefiniteArticleText));
        }

        private static ReferenceLockStates ToReferenceLockStates(object data)
        {
            // Lock values are read as ushort and cast to the flags type, so a stored 3 becomes
            // ReferenceLockStates value 3; null converts to 0, negative values or values above
            // 65535 throw OverflowException, non-numeric strings throw FormatException.
            ushort idata = Convert.ToUInt16(data);
            return (ReferenceLockStates)idata;
        }

        private bool WouldDoSomething
        {
            get
            {
                EMDataSourceReference edsr = ((AggregationStructure)Struktur!).Reference as EMDataSourceReference;
                // When there is no data-source reference, data source or lock column to inspect,
                // the command stays enabled instead of being disabled on missing information.
                if (edsr == null || edsr.DataSource == null || edsr.DataSource.Columns[edsr.LockColumnName] == null) return true;
                // Enabled as soon as one value would change: for the release command any
                // explicitly locked value, for the lock command any value not explicitly locked.
                return edsr.DataSource.Columns[edsr.LockColumnName]!
                    .Where(wert => WouldChangeLockState(ToReferenceLockStates(wert).ToEMLockStates()))
                    .Count() > 0;
            }
        }

        protected override bool CalcEnabled
        { get { return base.CalcEnabled && (!CommandAlleSperrungenAnedernBasis.DisableCommandsIfNoAction || WouldDoSomething); } }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs)) return;

            using (var cs = new ComplexActionAutoWrapper(this.Document, this.SolidCaption))
            {
                var cmd = CreateInnerCommand();
                // The inner command takes over this command's text, including the placeholder
                // substitution from OnUpdate, before it runs.
                if (cmd != null) { cmd.Text = this.Text; cmd.Execute(commandExecuteArgs.ExecutionContext, Struktur, ((AggregationStructure)Struktur!).CurrentDistrictKeys.Cast<object>()); }
            }
        }
    }

    /// <summary>Gibt alle Zuordnungssperrungen auf der Ebene frei.</summary>
    [CommandOrdinal(10)]
    [System.ComponentModel.Category("24b_Zuordnungssperrungen")]
    public class CommandZuordnungenVonUntenFreigeben : CommandAlleZuordnungenVonUntenAendernBasis
    {
        public CommandZuordnungenVonUntenFreigeben(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandZuordnungenVonUntenFreigebenDesc) { }

        protected override CommandZuordnungVonUntenSperrenBase CreateInnerCommand()
        { return new CommandZuordnungVonUntenFreigeben(null, Document); }

        protected override bool WouldChangeLockState(EMReferenceLockStates els)
        { return els.EMExplicitLocked; }
    }

    /// <summary>Sperrt alle Zuordnungssperrungen auf der Ebene.</summary>
    [CommandOrdinal(10)]
    [System.ComponentModel.Category("24b_Zuordnungssperrungen")]
    public class CommandZuordnungenVonUntenSperren : CommandAlleZuordnungenVonUntenAendernBasis
    {
        public CommandZuordnungenVonUntenSperren(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandZuordnungenVonUntenSperrenDesc) { }

        protected override CommandZuordnungVonUntenSperrenBase CreateInnerCommand()
        { return new CommandZuordnungVonUntenSperren(null, Document); }

        protected override bool WouldChangeLockState(EMReferenceLockStates els)
        { return !els.EMExplicitLocked; }
    }

    /// <summary>
    /// Variant for a geographic structure: acts on each aggregation layer directly dependent on it,
    /// creating one inner command per layer with that layer as the upper structure.
    /// </summary>
    public abstract class CommandAlleZuordnungenNachObenAendernBasis : GeographicStructureCommand
    {
        protected abstract bool WouldChangeLockState(EMReferenceLockStates els);
        protected abstract CommandZuordnungNachObenSperrenBase? CreateInnerCommand(AggregationStructure? astUpper);

        public CommandAlleZuordnungenNachObenAendernBasis(IGeographicStructure gsSrc, EMDocument doc, string description)
            : base(gsSrc, doc, description)
        {
            // Created with a null upper structure only to borrow its icon; as in the other bases,
            // the override runs before any derived constructor body.
            var cmd = CreateInnerCommand(null);
            if (cmd != null) IconProvider = cmd.IconProvider;
        }

        private static ReferenceLockStates ToReferenceLockStates(object data)
        {
            ushort idata = Convert.ToUInt16(data);
            return (ReferenceLockStates)idata;
        }

        public IEnumerable<AggregationStructure> AlleStrukturen
        {
            get
            {
                // Without a document the sequence is empty, which makes WouldDoSomething false and
                // the dependent-layer count in CalcVisible zero.
                if (Document == null) return Enumerable.Empty<AggregationStructure>();
                return Document.AggregationStructureManager.Strukturen.KeineGeloeschten();
            }
        }

        private bool WouldDoSomething
        {
            get
            {
                // Returns true at the first dependent layer whose lock column is missing or holds
                // a value that would change; with no dependent layers the result is false.
                // Example: layer A with nothing to change and layer B with one explicitly locked
                // value make the release command enabled.
                foreach (var ast in this.GeographicStructure!.GetDirectDependentLayers(AlleStrukturen))
                {
                    EMDataSourceReference edsr = ast.Reference as EMDataSourceReference;
                    if (edsr == null || edsr.DataSource == null || edsr.DataSource.Columns[edsr.LockColumnName] == null) return true;
                    if (edsr.DataSource.Columns[edsr.LockColumnName]!
                        .Where(wert => WouldChangeLockState(ToReferenceLockStates(wert).ToEMLockStates()))
                        .Count() > 0) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Needs the geographic structure and at least one dependent layer left after
        /// KeineStandorte; OnExecute iterates all dependent layers without that filter.
        /// </summary>
        protected override bool CalcVisible
        { get { return base.CalcVisible && (this.GeographicStructure != null) && this.GeographicStructure!.GetDirectDependentLayers(AlleStrukturen).KeineStandorte().Count()>0; } }

        protected override bool RequiresAllowAggregationOps
        {
            get
            {
                return true;
            }
        }

        protected override bool CalcEnabled
        { get { return base.CalcEnabled && (!CommandAlleSperrungenAnedernBasis.DisableCommandsIfNoAction || WouldDoSomething); } }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs)) return;

            using (var cs = new ComplexActionAutoWrapper(this.Document, this.SolidCaption))
            {
                // Every dependent layer receives the keys of all elements of the geographic
                // structure, all inside the single complex action opened above.
                foreach (var ast in this.GeographicStructure!.GetDirectDependentLayers(AlleStrukturen))
                {
                    var cmd = CreateInnerCommand(ast);
                    cmd.Text = this.Text;
                    cmd.Execute(commandExecuteArgs.ExecutionContext, ast, this.GeographicStructure.Elements.Cast<ILayerElement>().Select(lel => lel.Key));
                }
            }
        }
    }

    /// <summary>Gibt alle Zuordnungssperrungen auf den UEbergeordneteben auf der Ebene frei.</summary>
    [CommandOrdinal(12)]
    [System.ComponentModel.Category("24b_Zuordnungssperrungen")]
    public class CommandZuordnungenNachObenFreigeben : CommandAlleZuordnungenNachObenAendernBasis
    {
        public CommandZuordnungenNachObenFreigeben(IGeographicStructure astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandZuordnungenNachObenFreigebenDesc) { }

        protected override CommandZuordnungNachObenSperrenBase CreateInnerCommand(AggregationStructure? astUpper)
        { return new CommandZuordnungNachObenFreigeben(null, astUpper, Document); }

        protected override bool WouldChangeLockState(EMReferenceLockStates els)
        { return els.EMExplicitLocked; }
    }

    /// <summary>Sperrt alle Zuordnungssperrungen auf den Uebergeordneten auf auf der Ebene.</summary>
    [CommandOrdinal(12)]
    [System.ComponentModel.Category("24b_Zuordnungssperrungen")]
    public class CommandZuordnungenNachObenSperren : CommandAlleZuordnungenNachObenAendernBasis
    {
        public CommandZuordnungenNachObenSperren(IGeographicStructure astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandZuordnungenNachObenSperrenDesc) { }

        protected override CommandZuordnungNachObenSperrenBase CreateInnerCommand(AggregationStructure? astUpper)
        { return new CommandZuordnungNachObenSperren(null, astUpper, Document); }

        protected override bool WouldChangeLockState(EMReferenceLockStates els)
        { return !els.EMExplicitLocked; }
    }

    public static class AggregationStructureFreigebenExtensions
    {
        /// <summary>Hebt die Distriktsperrungen für eine Aggregationsstruktur auf.</summary>
        /// <param name="ast">Die Aggregationsstruktur.</param>
        /// <param name="doc">Der betroffene Arbeitsbereich.</param>
        /// <returns>Ob der Befehl ausgeführt wurde.</returns>
        public static async Task<bool> AlleSperrungenAufhebenAsync(this AggregationStructure ast, EMDocument doc)
        {
            // Only components can be passed to the command; any other structure returns false with
            // nothing done.
            EMAggregationStructureComponent? astsrcAST = ast as EMAggregationStructureComponent;
            if (astsrcAST == null) return false;

            CommandDistrikteFreigeben cmd = new CommandDistrikteFreigeben(astsrcAST, doc);
            // Update computes Enabled; with DisableCommandsIfNoAction set it also depends on
            // whether the inner command reports a change for the stored keys.
            cmd.Update(null);
            if (cmd.Enabled)
                await cmd.ExecuteAsync(null);
            // Reports the Enabled value, so false means the command was not run.
            return cmd.Enabled;
        }
    }
}
