using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.Undo;
using Use = BriveVik;

namespace BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands
{
    /// <summary>
    /// Ermöglicht das Austauschen des logischen Karten-Layers.
    /// </summary>
    public class CommandReplaceLogicalLayer : Use.Common.CommandSupport.XamlCommand
    {
        #region Ctor
        public CommandReplaceLogicalLayer(GeographicLayer layer)
            : base(CommandName, CommandCaption)
        {
            Layer = layer;
        }
        #endregion

        #region Properties
        public static string CommandName = "ReplaceLogicalLayerCommand";
        private static string CommandCaption = "Inhalt austauschen";

        public GeographicLayer Layer { get; protected set; }

        /// <summary>
        /// Gibt die neue Kartengrundlage an, von der die gehosteten Karten abgeleitet werden sollen.
        /// </summary>
        public ILogicalLayer NewLogicalLayer { get; set; }

        /// <summary>
        /// Gibt den globalen UndoManager an.
        /// </summary>
        public UndoManager UndoManager { get; set; }

        /// <summary>
        /// Liste der verfügbaren Replace-Operationen.
        /// </summary>
        public static List<ILogicalLayerReplaceOperation> ReplaceOperations { get; private set; } = new List<ILogicalLayerReplaceOperation>();

        #endregion

        #region Methods

        /// <summary>
        /// Prüft, ob eine Replace-Operation für die angegebene Zuweisung registriert wurde und gibt diese zurück.
        /// </summary>
        /// <param name="ll"></param>
        /// <returns></returns>
        protected ILogicalLayerReplaceOperation FindRegisteredReplacementOp(ILogicalLayer ll)
        {
            // A new args object is built for each registered operation, and the first one that
            // reports support is used, so registration order sets priority.
            var result = ReplaceOperations.Where(op => 
            {
                var args = new LogicalLayerReplaceOperationArgs(this, Layer, ll);
                var supported = op.IsSupported(args);
                return supported;
            }).FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Prüft, ob die Logische Quelle geändert werden kann.
        /// </summary>
        /// <param name="ll">Vorgeschlagene neue Quelle</param>
        /// <returns>Ergebnis</returns>
        protected bool CanUse(ILogicalLayer ll)
        {
            var result = FindRegisteredReplacementOp(ll) != null;
            return result;
        }

        private IEnumerable<ILogicalLayer> _cache;
        /// <summary>
        /// Invalidiert
        /// </summary>
        public void InvalidateCache()
        {
            _cache = null;
        }

        /// <summary>        
        /// Factory-Methode zum Ermitteln der zur Zeit unterstützten ILogicalLayer.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<ILogicalLayer> GetAvailableLogicalLayers()
        {
            // Null when Layer is null; the LogicalLayers getter then caches nothing and queries
            // again on every read.
            var result = Layer?.GeographicArea.FindByType<GeographicLayer>(false)
                .Select(layer => layer.LogicalLayer)
                .Where(CanUse);

            return result;
        }

        /// <summary>
        /// Ermittelt die Liste der zur Zeit unterstützten ILogicalLayer.
        /// </summary>
        public IEnumerable<ILogicalLayer> LogicalLayers
        {
            get
            {
                if (_cache != null)
                {
                    return _cache;
                }

                // The cached value is the deferred query itself, so CanUse is run again on each
                // enumeration; the cache only saves rebuilding the query until OnUpdate clears it.
                _cache = GetAvailableLogicalLayers();
                return _cache;
            }
        }

        public static bool IsAvailable()
        {
            var result = Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing();
            result |= Use.Common.GlobalConfig.DebugFeatures;
            return result;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // The cache is cleared on every update so a changed set of sibling layers or
            // registered operations is picked up.
            InvalidateCache();

            // This command is always hidden; it is reached through the property grid, and the
            // compound command only takes Enabled from it and narrows Visible with it.
            this.Visible = false;
            this.Enabled = IsAvailable();
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (Layer == null || NewLogicalLayer == null)
            {
                return;
            }


            var op = FindRegisteredReplacementOp(NewLogicalLayer);

            if (op == null)
            {
                return;
            }

            // Opening a container here nests inside the compound command's container when both are
            // used, so the whole change still undoes as one step.
            UndoManager?.BeginContainer(string.Format("{0}: Kartengrundlage geändert", Layer.Caption), null);

            // This compares the caption against the old source's text before the swap; a caption
            // the user had left at the default then follows the new source, and a custom caption
            // is kept.
            var autorename = Layer.Caption == Layer.LogicalLayer.ToString(); //Wird an anderer Stelle ggf. von der Umsetzungsmethode wieder wegen Layer.Caption geändert. Hier erstmal nur flagen und im Erfolgsfalle nach ausführen.
            try
            {
                op.ReplaceLogicalLayer(new LogicalLayerReplaceOperationArgs(this, Layer, NewLogicalLayer));

                if (autorename)
                {
                    // Runs only if the operation did not throw, so a failed swap never renames the
                    // layer.
                    Layer.Caption = Layer.LogicalLayer.ToString();
                }

                // Every sibling under the same parent gets the new neighbour list, not just the
                // replaced layer.
                UpdateLayersNearby(Layer.Parent);
            }
            finally
            {
                UndoManager?.EndContainer();
            }
        }

        public static void UpdateLayersNearby(IWindowlessContainer parent)
        {
            if (parent == null)
            {
                return;
            }

            // Only direct GeographicLayer children are collected, and every context-dependent one
            // gets the same array, which includes itself.
            var logicalLayers = parent.FindByType<GeographicLayer>(false).Select(_gl => _gl.LogicalLayer);
            var layersNearby = logicalLayers.ToArray();

            foreach (var layer in layersNearby)
            {
                if (layer is ICompoundContextDependent ccd)
                {
                    ccd.LayersNearby = layersNearby;
                }
            }
        }

        /// <summary>
        /// Ermittelt den an der angegebenen <see cref="LTComponent"/>-Instanz verwendeten <see cref="CommandReplaceLogicalLayer"/> und gibt diesen zurück.
        /// </summary>
        /// <param name="wc"></param>
        /// <returns></returns>
        public static CommandReplaceLogicalLayer Find(WindowlessComponent wc)
        {
            if (wc == null)
            {
                return null;
            }

            // Returns the first matching command, or null when none is registered; a non-matching
            // command is never cast.
            var command = wc.Commands.Find(_c => _c is CommandReplaceLogicalLayer);
            return (CommandReplaceLogicalLayer)command;
        }

        #endregion
    }

    public class LogicalLayerReplaceOperationArgs
    {
        public LogicalLayerReplaceOperationArgs(CommandReplaceLogicalLayer command, GeographicLayer layer, ILogicalLayer   newLogicalLayer)
        {
            Command = command;
            Layer = layer;
            NewLogicalLayer = newLogicalLayer;
        }

        /// <summary>
        /// Gibt das ursprüngliche Kommando an.
        /// </summary>
        public CommandReplaceLogicalLayer Command { get; private set; }

        /// <summary>
        /// Gibt die GeographicLayer-Komponente an, deren <see cref="GeographicLayer.LogicalLayer"/>-Instanz ausgetauscht werden soll.
        /// </summary>
        public GeographicLayer Layer { get; private set; }

        /// <summary>
        /// Gibt die neue Instanz für die LogicalLayer-Eigenschaft an.
        /// </summary>
        public ILogicalLayer NewLogicalLayer { get; private set; }
    }
}
