/*
 * Renders the tree view's shown nodes into a white bitmap and puts it on the clipboard. OnUpdate
 * enables the command only when there is a tree with nodes. OnExecute calls CreateBitmap, which
 * walks GetShownNodes in display order and asks the overridable GetNodeText for each line. It
 * measures every line to size the bitmap, then draws the lines top to bottom.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Common.Controls.TreeViews.Commands
{
    /// <summary>
    /// Copies the shown nodes of a tree view (the roots and the children of expanded nodes) to the
    /// clipboard as a bitmap: one line per node, indented by its level. Subclasses decide the text
    /// of a node through GetNodeText.
    /// </summary>
    public class CommandCopyTreeAsBitmap : Command
    {
        private const int Margin = 4;

        public CommandCopyTreeAsBitmap()
        {
        }

        public CommandCopyTreeAsBitmap(TreeView treeView)
        {
            TreeView = treeView;
        }

        public TreeView TreeView { get; set; }

        /// <summary>
        /// Override to change what each line shows; a null result is drawn as an empty line.
        /// </summary>
        protected virtual string GetNodeText(TreeNode tn)
        {
            return tn.Text;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Enabled = TreeView != null && TreeView.Nodes.Count > 0;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            using (Bitmap bmp = CreateBitmap())
            {
                if (bmp != null)
                {
                    Clipboard.SetImage(bmp);
                }
            }
        }

        /// <summary>
        /// Yields depth first, each parent before its children, which is the order the tree shows
        /// them; children of collapsed nodes are skipped at any depth.
        /// </summary>
        private static IEnumerable<TreeNode> GetShownNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode tn in nodes)
            {
                yield return tn;
                if (tn.IsExpanded)
                {
                    foreach (TreeNode child in GetShownNodes(tn.Nodes))
                        yield return child;
                }
            }
        }

        /// <summary>
        /// Null when there is no tree or it has no nodes.
        /// </summary>
        private Bitmap CreateBitmap()
        {
            if (TreeView == null || TreeView.Nodes.Count == 0)
                return null;

            Font font = TreeView.Font;
            int indent = TreeView.Indent;
            var lines = new List<KeyValuePair<int, string>>();
            // The smallest width; each line raises it to its x plus its text width plus the right
            // margin.
            int width = 1;
            // The taller of item height and font height, so drawn lines never overlap.
            int lineHeight = Math.Max(TreeView.ItemHeight, font.Height);
            foreach (TreeNode tn in GetShownNodes(TreeView.Nodes))
            {
                string text = GetNodeText(tn) ?? string.Empty;
                // Example: a node on level 2 with an Indent of 19 starts at 4 + 2 * 19 = 42
                // pixels.
                int x = Margin + tn.Level * indent;
                lines.Add(new KeyValuePair<int, string>(x, text));
                width = Math.Max(width, x + TextRenderer.MeasureText(text, font).Width + Margin);
            }

            // Height is both margins plus one line per node, e.g. 3 lines of 18 pixels give 8 + 54
            // = 62.
            var bmp = new Bitmap(width, 2 * Margin + lines.Count * lineHeight);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                int y = Margin;
                foreach (var line in lines)
                {
                    TextRenderer.DrawText(g, line.Value, font, new Point(line.Key, y), Color.Black);
                    y += lineHeight;
                }
            }
            return bmp;
        }
    }
}
