/*
 * Command that swaps the logical layers behind all geographic children of a compound layer in one
 * step. FillNewLogicalLayers collects candidate replacements from the layers nearby a given
 * logical layer. OnUpdate enables the command only when candidates exist and a per-layer
 * CommandReplaceLogicalLayer for the main child is enabled. OnExecuteAsync matches each child to a
 * candidate of equal base type and runs one per-layer replace command per child inside a single
 * undo container. It then gives the new set of logical layers to every context-dependent child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents;
using BriveVik.Undo;
using Use = BriveVik;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands
{
    /// <summary>
    /// Ermöglicht das Austauschen der gesamten CompoundLayer (Mit allen gehosteten Karten).
    /// </summary>
    public class CommandReplaceCompoundLogicalLayer : Use.Common.CommandSupport.XamlCommand
    {
        #region Nested Types

        #endregion

        #region Ctor
        public CommandReplaceCompoundLogicalLayer(CompoundLayer layer)
            : base(CommandName, CommandCaption)
        {
            CompoundLayer = layer;
        }
        #endregion

        #region Properties
        public static string CommandName = "CommandReplaceCompoundLogicalLayer";
        private static string CommandCaption = "Inhalt austauschen";


        public CompoundLayer CompoundLayer { get; private set; }

        /// <summary>
        /// Gibt die neue Kartengrundlage an, von der die gehosteten Karten abgeleitet werden sollen.
        /// </summary>
        public ILogicalLayer[] NewLogicalLayers { get; set; }
        #endregion


        #region Methods
        protected virtual IEnumerable<ILogicalLayer> GetAllLogicalLayers(ILogicalLayer mainChildReplacement)
        {
            // Yields null when the replacement is not ICompoundContextDependent, which
            // FillNewLogicalLayers treats like an empty result.
            return (mainChildReplacement as ICompoundContextDependent)?.LayersNearby;
        }

        /// <summary>
        /// Liest die benachbarten Layer in die Eigenschaft "NewLogicalLayers" ein.
        /// </summary>
        public bool FillNewLogicalLayers(ILogicalLayer mainChildReplacement)
        {
            var layers = GetAllLogicalLayers(mainChildReplacement);

            // On null or empty input, NewLogicalLayers keeps its previous value and false is
            // returned.
            if (layers == null || !layers.Any())
            {
                return false;
            }

            // ToArray takes a snapshot, so later changes to LayersNearby do not alter the stored
            // candidates.
            NewLogicalLayers = layers.ToArray(); 
            return true;
        }

        /// <summary>
        /// Factory-Methode zum Erzeugen des zu verwendenden <see cref="CommandReplaceLogicalLayer"/>.
        /// </summary>
        protected virtual CommandReplaceLogicalLayer CreateCommandReplaceLogicalLayer(GeographicLayer gl)
        {
            var command = new CommandReplaceLogicalLayer(gl);

            return command;
        }


        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // MainChild may not be a GeographicLayer, in which case the per-layer command is
            // created with a null layer.
            var command = CreateCommandReplaceLogicalLayer(CompoundLayer?.MainChild as GeographicLayer);
            command.Update(updateArgs.ExecutionContext);
            this.Enabled = NewLogicalLayers != null && NewLogicalLayers.Any();
            this.Enabled = this.Enabled && command.Enabled;
            // Visible can only be switched off by the per-layer command, never on.
            this.Visible = this.Visible && command.Visible;
        }

        private ILogicalLayer FindSourceFor(GeographicLayer gl)
        {
            // Picks the first candidate whose base type equals that of the child's current logical
            // layer, or null if none matches.
            return NewLogicalLayers.Where(_al => 
                Use.Maps.Providers.Comparison.LogicalLayerBaseTypeEqualityComparer.Instance.Equals(_al, gl.LogicalLayer)).FirstOrDefault();
        }

        protected async override System.Threading.Tasks.Task OnExecuteAsync(Use.Common.CommandSupport.CommandExecuteArgs executeArgs)
        {
            if (CompoundLayer == null || NewLogicalLayers == null)
            {
                return;
            }

            var layers = CompoundLayer.Childs.Cast<WindowlessComponent>().OfType<GeographicLayer>();

            var compareDict = new Dictionary<GeographicLayer, ILogicalLayer>();
            // All children are matched before anything changes: one unmatched child ends the
            // command with no replacement and no undo entry.
            foreach (var layer in layers)
            {
                var source = FindSourceFor(layer);
                if (source == null)
                {
                    return;
                }

                compareDict[layer] = source;
            }

            // The undo container is opened by the first per-layer command that exposes an
            // UndoManager after Update, so all replacements are grouped as one undo step.
            UndoManager undoManager = null;
            try
            {
                foreach (var layer in layers)
                {
                    var command = CreateCommandReplaceLogicalLayer(layer);
                    command.NewLogicalLayer = compareDict[layer];
                    command.Update(executeArgs.ExecutionContext);
                    TraceHelper.Assert(command.Enabled);

                    if (undoManager == null && command.UndoManager != null)
                    {
                        undoManager = command.UndoManager;
                        undoManager.BeginContainer(string.Format("{0}: Kartengrundlage geändert", CompoundLayer.Caption), null);
                    }

                    // Replacements run one after another; each is awaited before the next child is
                    // processed.
                    await command.ExecuteAsync(executeArgs.ExecutionContext);
                }

                // Read after all replacements so that the snapshot holds the new logical layers;
                // every context-dependent child receives this same array instance.
                var cnl = CompoundLayer.LogicalLayers.ToArray();

                foreach (var layer in layers)
                {
                    if (layer.LogicalLayer is ICompoundContextDependent ccd)
                    {
                        ccd.LayersNearby = cnl;
                    }
                }
            }
            finally
            {
                // Runs even when a replacement throws, so an opened container is always closed.
                if (undoManager != null)
                {
                    undoManager?.EndContainer();
                }
            }
        }

        /// <summary>
        /// Ermittelt den an der angegebenen <see cref="LTComponent"/>-Instanz verwendeten <see cref="CommandReplaceCompoundLogicalLayer"/> und gibt diesen zurück.
        /// </summary>
        /// <param name="wc"></param>
        /// <returns></returns>
        public static CommandReplaceCompoundLogicalLayer Find(WindowlessComponent wc)
        {
            if (wc == null)
            {
                return null;
            }

            // Returns the first command of this type registered on the component; a null component
            // yields null.
            var command = wc.Commands.Find(_c => _c is CommandReplaceCompoundLogicalLayer);
            return (CommandReplaceCompoundLogicalLayer)command;
        }

        #endregion
    }
}
