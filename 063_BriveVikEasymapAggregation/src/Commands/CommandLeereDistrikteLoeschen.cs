/*
 * Deletes the districts of a structure that have no building blocks assigned and are not locked
 * against deletion. GetEmptyDistrictKeys scans the district property store and is used twice. In
 * CalcEnabled it keeps the command enabled only while at least one such district exists on a
 * writable structure. At execution its keys are handed to CommandDistriktLoeschen, which performs
 * the deletion. The protected constructor lets subclasses reuse this logic under another
 * description.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Commands.LayerElementCommands;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Löscht alle Distrikte der Ebene, denen kein Baustein zugeordnet ist und die nicht gegen Löschen gesperrt sind.
    /// </summary>
    [CommandOrdinal(5)]
    [System.ComponentModel.Category("24a_Distriktsperrungen")]
    public class CommandLeereDistrikteLoeschen : AggregationStructureCommand
    {
        public CommandLeereDistrikteLoeschen(EMAggregationStructureComponent astSrc, EMDocument doc)
            : base(astSrc, doc, Command_Resources.CommandLeereDistrikteLoeschenDesc)
        {
        }

        protected CommandLeereDistrikteLoeschen(EMAggregationStructureComponent astSrc, EMDocument doc, string description)
            : base(astSrc, doc, description)
        {
        }

        protected override string GetXamlImageContent()
        {
            return Common.Resources.Delete;
        }

        /// <summary>
        /// Schlüssel der leeren, löschbaren Distrikte.
        /// </summary>
        private List<object> GetEmptyDistrictKeys()
        {
            var ast = (AggregationStructure)Struktur;
            var result = new List<object>();
            // A missing structure or property store yields an empty list, which disables the
            // command.
            if (ast == null || ast.DistrictPropertyStore == null)
                return result;
            foreach (object key in ast.DistrictPropertyStore.StoredKeys.Cast<object>())
            {
                // Null and DBNull keys in the store name no district and are skipped.
                if (key == null || key is DBNull)
                    continue;
                var dd = ast.DistrictPropertyStore.GetDistrictData(key);
                // A district whose lock state has PreventDelete is kept even when empty. Missing
                // district data or a missing lock state counts as not locked.
                if (dd != null && dd.LockState != null && dd.LockState.PreventDelete)
                    continue;
                if (ast.IsAggregateEmpty(key))
                    result.Add(key);
            }
            return result;
        }

        protected override bool CalcEnabled
        {
            // The full store scan is repeated every time the enabled state is evaluated.
            get { return base.CalcEnabled && Struktur != null && !((AggregationStructure)Struktur).ReadOnly && GetEmptyDistrictKeys().Count > 0; }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            // The keys are collected again at execution time, so they reflect the current state
            // rather than the state when the command was enabled.
            var keys = GetEmptyDistrictKeys();
            if (keys.Count == 0)
                return;
            // The structure and keys are passed explicitly to Execute, so no structure source is
            // given here. Copying Text gives the delete command this command's caption.
            var cmd = new CommandDistriktLoeschen(null, Document);
            cmd.Text = this.Text;
            // The execution context is forwarded only when arguments exist; otherwise null is
            // passed.
            cmd.Execute(commandExecuteArgs == null ? null : commandExecuteArgs.ExecutionContext, Struktur, keys);
        }
    }
}
