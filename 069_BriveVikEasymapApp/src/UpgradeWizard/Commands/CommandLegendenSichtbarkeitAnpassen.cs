using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;

namespace BriveVik.Easymap.App.UpgradeWizard.Commands
{
    /// <summary>
    /// Lets the legends (and other bound components) of an older document follow the visibility
    /// of their layer, as documents from 10.3.5 on do: a legend of a hidden layer is hidden too.
    /// Enabled only while some bound component does not follow its master yet.
    /// </summary>
    internal class CommandLegendenSichtbarkeitAnpassen : Command
    {
        public CommandLegendenSichtbarkeitAnpassen(EMDocument doc)
            : base("Sichtbarkeit der Legenden anpassen")
        {
            Document = doc;
        }

        public EMDocument Document { get; private set; }

        /// <summary>
        /// For each visibility controller of the document (legends of both kinds) that does not
        /// follow its master: the action that makes it follow.
        /// </summary>
        private List<System.Action> NotFollowingControllers
        {
            get
            {
                var result = new List<System.Action>();
                if (Document == null)
                    return result;
                foreach (object o in Document.FindTypedObject(typeof(ILTComponent), false))
                {
                    var c1 = (o as IBoundLegendVisibilityControllerProperty)?.GetBoundLegendVisibilityController();
                    if (c1 != null && !c1.FollowMasterVisibility)
                        result.Add(() => c1.FollowMasterVisibility = true);
                    var c2 = (o as BriveVik.Maps.Analysis.LegendComponents.Internal.IBoundLegendVisibilityControllerProperty)?.GetBoundLegendVisibilityController();
                    if (c2 != null && !c2.FollowMasterVisibility)
                        result.Add(() => c2.FollowMasterVisibility = true);
                }
                return result;
            }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Enabled = NotFollowingControllers.Count > 0;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            var actions = NotFollowingControllers;
            foreach (var makeFollow in actions)
                makeFollow();
            if (actions.Count > 0)
                Document.Modified = true;
        }
    }
}
