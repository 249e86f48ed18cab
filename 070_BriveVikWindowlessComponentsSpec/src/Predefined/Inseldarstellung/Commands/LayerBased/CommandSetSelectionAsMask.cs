/*
 * Command that ORs the currently marked elements into the masks of the affected layers while a
 * wait indicator shows. It is enabled only when the host's selection fits this layer's geographic
 * area and targets a mask-providing geographic layer.
 */
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined.ElementInfo;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.LayerBased
{
    [CommandOrdinal(510)]
    public class CommandSetSelectionAsMask : LayerBasedInDstCommand
    {
        public CommandSetSelectionAsMask(WindowlessComponent l)
            : base(
                l,
                InseldarstellungCommands_Resources.InseldarstellungNurCaptionMarkierteGebiete
                )
        { }

        protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs, MultiLayerCommandArgs e)
        {
            using (new PleaseWait(commandExecuteArgs.GetParentWindow()))
            {
                // ORs the marked elements into each affected layer's mask.
                InseldarstellungHelper.LayerCollection.SetToMarked(e.AffectedLayers.ToArray(), MaskAlterOp.Or, false);
            }
            return true;
        }

        private static GeographicArea GetGeographicAreaFor(WindowlessComponent wc)
        {
            return MapBased.CommandSetSelectionAsMask.GetGeographicAreaFor(wc);
        }

        /// <summary>
        /// Both areas are computed before the chain of checks; after that, each condition can only
        /// clear the result.
        /// </summary>
        protected override bool CalcEnabled
        {
            get
            {
                bool result = base.CalcEnabled;

                GeographicArea area = GetGeographicAreaFor(this.m_layer);
                WindowlessHostControl whc = this.m_layer.Control as WindowlessHostControl;
                GeographicArea areaOfSelectionTarget = GetGeographicAreaFor(whc.SelectedObjects.RootValue);

                result = result && whc.SelectedObjects.Count > 0;
                result = result && whc.SelectionTarget.IsChildOf(area);
                result = result && (whc.SelectionTarget is GeographicLayer);
                result = result && ((GeographicLayer)whc.SelectionTarget).LogicalLayer is IMaskProvider;
                // The object casts compare references, so both lookups must return the same area
                // instance.
                result = result && (object)areaOfSelectionTarget == (object)area;

                return result;
            }
        }
    }
}
