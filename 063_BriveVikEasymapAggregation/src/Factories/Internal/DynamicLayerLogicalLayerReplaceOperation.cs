/*
 * Makes replacing the logical layer of a planning-mode structure layer also rebuild that layer's
 * factory bindings. ReplaceLogicalLayer first gets binding information for the new logical layer
 * from the subclass. It then marks every current binding of the layer as deleted, lets one shared
 * default operation swap the logical layer, and creates fresh bindings. The binding information is
 * released even if a step throws. The two subclasses handle aggregation layers and point-structure
 * layers, and Register adds one instance of each to CommandReplaceLogicalLayer.ReplaceOperations.
 */
using BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands;
using BriveVik.Maps.Providers.Comparison;
using System;

namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
    /// <summary>
    /// Diese Klasse stellt für die Strukturen des Planungsmodus sicher, dass, wenn sie ausgetauscht werden, auch ihr zugrunde liegendes <see cref="IFactoryBindingInformation"/>-Objekt angepasst wird.
    /// </summary>
    internal abstract class DynamicLayerLogicalLayerReplaceOperation : ILogicalLayerReplaceOperation
    {
        /// <summary>
        /// Shared by all subclasses and created on first use; it does the actual logical-layer swap
        /// inside ReplaceLogicalLayer.
        /// </summary>
        static Lazy<DefaultLogicalLayerReplaceOperation> _defaultReplacementOp = new Lazy<DefaultLogicalLayerReplaceOperation>();
        /// <summary>
        /// Set by the first Register call, so later calls do not add the operations to the static
        /// list a second time.
        /// </summary>
        static Boolean _registered = false;

        #region Abstract Methods

        /// <summary>
        /// Returns binding information for e.NewLogicalLayer, or null when none can be built;
        /// ReplaceLogicalLayer throws in that case.
        /// </summary>
        protected abstract IFactoryBindingInformation GetFactoryBindingInformation(LogicalLayerReplaceOperationArgs e);
        /// <summary>
        /// Called in the finally block of ReplaceLogicalLayer for each object returned by
        /// GetFactoryBindingInformation.
        /// </summary>
        protected abstract void ReleaseFactoryBindingInformation(IFactoryBindingInformation fbi);

        #endregion

        #region ILogicalLayerReplaceOperation Members

        /// <summary>
        /// Base condition for both subclasses: the old and new logical layers must be equal by
        /// LogicalLayerBaseTypeEqualityComparer. Subclasses add their own type tests on top of it.
        /// </summary>
        public virtual Boolean IsSupported(LogicalLayerReplaceOperationArgs e)
        {
            return LogicalLayerBaseTypeEqualityComparer.Instance.Equals(e.Layer.LogicalLayer, e.NewLogicalLayer);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gives null when the command is not an EMCommandReplaceLogicalLayer; the subclasses hand
        /// the result to their factories unchanged.
        /// </summary>
        protected EMDocument GetDocument(LogicalLayerReplaceOperationArgs e)
        {
            return (e.Command as EMCommandReplaceLogicalLayer)?.Document;
        }

        #endregion

        public void ReplaceLogicalLayer(LogicalLayerReplaceOperationArgs e)
        {
            var fbi = GetFactoryBindingInformation(e);

            // Without binding information the old bindings could neither be flagged nor recreated,
            // so the replacement is refused before anything changes.
            if (fbi == null)
                throw new InvalidOperationException();

            var doc = this.GetDocument(e);

            try
            {
                foreach (var binding in fbi.GetBindings(e.Layer))
                {
                    // Bindings are flagged while the old logical layer is still in place; new ones
                    // are created only after the swap.
                    binding.Deleted = true;
                }

                _defaultReplacementOp.Value.ReplaceLogicalLayer(e);

                fbi.CreateBindings(e.Layer);
            }
            finally
            {
                // Runs even when the swap or the binding creation throws.
                ReleaseFactoryBindingInformation(fbi);
            }
        }

        public static void Register()
        {
            if (_registered)
                return;

            _registered = true;
            CommandReplaceLogicalLayer.ReplaceOperations.Add(new AggregationLayerLogicalLayerReplaceOperation());
            CommandReplaceLogicalLayer.ReplaceOperations.Add(new PointStructureLogicalLayerReplaceOperation());
        }
    }

    internal class AggregationLayerLogicalLayerReplaceOperation : DynamicLayerLogicalLayerReplaceOperation
    {
        #region Methods

        /// <summary>
        /// Both the old and the new logical layer must be an AggregationBaseLayer, in addition to
        /// the base equality check.
        /// </summary>
        public override bool IsSupported(LogicalLayerReplaceOperationArgs e)
        {
            return base.IsSupported(e)
                && e.Layer.LogicalLayer is Maps.Aggregation.Layer.AggregationBaseLayer
                && e.NewLogicalLayer is Maps.Aggregation.Layer.AggregationBaseLayer;
        }

        /// <summary>
        /// Wraps the new layer's Structure in an AggregationLayerFactory tied to the command's
        /// document. Returns null when the new layer is no AggregationBaseLayer or has no
        /// structure.
        /// </summary>
        protected override IFactoryBindingInformation GetFactoryBindingInformation(LogicalLayerReplaceOperationArgs e)
        {
            var al = e.NewLogicalLayer as Maps.Aggregation.Layer.AggregationBaseLayer;

            if (al?.Structure == null)
                return null;

            var fbi = new AggregationLayerFactory(al.Structure);
            fbi.Document = this.GetDocument(e);
            return fbi;
        }

        /// <summary>
        /// Disposes the factory only if it implements IDisposable.
        /// </summary>
        protected override void ReleaseFactoryBindingInformation(IFactoryBindingInformation fbi)
        {
            (fbi as IDisposable)?.Dispose();
        }

        #endregion
    }

    internal class PointStructureLogicalLayerReplaceOperation : DynamicLayerLogicalLayerReplaceOperation
    {
        #region Methods

        public override bool IsSupported(LogicalLayerReplaceOperationArgs e)
        {
            return base.IsSupported(e)
                && e.Layer.LogicalLayer is Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer
                && e.NewLogicalLayer is Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer;
        }

        /// <summary>
        /// Returns null unless the new layer's PointStructure is the concrete PointStructure type
        /// that EMPointStructureLogicalLayerFactory takes.
        /// </summary>
        protected override IFactoryBindingInformation GetFactoryBindingInformation(LogicalLayerReplaceOperationArgs e)
        {
            var pl = e.NewLogicalLayer as Maps.Aggregation.Layer.PointStructures.PointStructureLogicalLayer;
            var ps = pl?.PointStructure as Maps.Aggregation.Physical.PointStructures.PointStructure;
            
            if(ps == null)
                return null;
            
            var fbi = new PointStructures.EMPointStructureLogicalLayerFactory(ps);
            fbi.Document = this.GetDocument(e);
            return fbi;
        }

        protected override void ReleaseFactoryBindingInformation(IFactoryBindingInformation fbi)
        {
            (fbi as IDisposable)?.Dispose();
        }

        #endregion
    }
}
