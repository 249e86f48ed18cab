/*
 * Command that copies the organigram tree as a bitmap. It takes each node caption from the
 * geographic structure element behind that node and supplies a copy icon.
 */
using BriveVik.Common.Controls.TreeViews.Commands;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Easymap.Aggregation.UI.OrganigramView;
using BriveVik.Drawing;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    public class CommandCopyOrgaTreeAsBitmap : CommandCopyTreeAsBitmap, IIconProvider
    {
        public CommandCopyOrgaTreeAsBitmap()
        {
            base.Text = OrganigramCommands_Resources.OrganigrammKopieren;
        }

        public CommandCopyOrgaTreeAsBitmap(OrganigrammTreeView otv) : base(otv)
        {
            base.Text = OrganigramCommands_Resources.OrganigrammKopieren;
        }

        /// <summary>
        /// Returns an empty string when the node has no key, when it has no structure, or when the
        /// structure holds no element for the key. Otherwise it returns the view's display text for
        /// that element. The cast of tn.TreeView requires the node to belong to an
        /// OrganigrammTreeView.
        /// </summary>
        protected override string GetNodeText(TreeNode tn)
        {
            OrganigrammTreeView otv = (OrganigrammTreeView)tn.TreeView;
            object key = otv.GetKeyFromNode(tn);
            IGeographicStructure gs = otv.GetGeographicStructureFromNode(tn);
            if (key == null || gs == null)
            {
                return string.Empty;
            }
            var element = gs.Elements[key];
            if (element == null)
            {
                return string.Empty;
            }
            return otv.GetNodeDisplayText(element);
        }

        /// <summary>
        /// The icon is fetched from the shared image cache at the requested size and back colour.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            return XamlImageCache.Instance.GetBitmap("Copy", BriveVik.Common.Resources.Copy, args.Size, args.BackColor);
        }
    }
}
