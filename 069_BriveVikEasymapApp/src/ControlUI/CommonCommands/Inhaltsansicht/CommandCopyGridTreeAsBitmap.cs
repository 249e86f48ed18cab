/*
 * Copies the node explorer's grid tree to the clipboard in two forms at once: an indented
 * plain-text outline and a bitmap of the grid. The text walks the tree recursively and descends
 * only into expanded nodes. The bitmap is drawn after temporarily resizing the undocked grid to
 * the height of those visible rows. Both go into a small private IDataObject that answers only for
 * its text and bitmap formats.
 */
using System;
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;
using BriveVik.Drawing.Winforms;
using System.Drawing;
using System.Text;
using System.ComponentModel;
using C1.Win.C1FlexGrid;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Inhaltsansicht
{
	/// <summary>
	/// Kopiert den Treeview (1) als Bitmap und (2) als Text in die Zwischenablage
	/// </summary>
	public class CommandCopyGridTreeAsBitmap : NodeExplorerCommand
	{
		public CommandCopyGridTreeAsBitmap(IContainer c)
			: base(c, ControlUI_CommonCommands_Resources.CmdCopyTree)
		{
		}

		public C1.Win.C1FlexGrid.C1FlexGrid TreeView
		{
			get
			{
				return NodeExplorer?.Grid;
			}
		}

		protected override void OnExecute(NodeExplorer nodeExplorer)
		{
			base.OnExecute(nodeExplorer);

			CopyContent();
		}

		private void CopyContent()
		{
			ImageAndTextDataObject dobj = new ImageAndTextDataObject();
			dobj.SetData(typeof(string), TreeViewToString());
			dobj.SetData(typeof(Bitmap), TreeViewToBitmap());
			Clipboard.SetDataObject(dobj);
		}

		private Drawing.Rectangle GetTreeViewInnerArea()
		{
			Drawing.Rectangle r = Drawing.Rectangle.EmptyGstv;
			// Height is one default row per visible node: three top-level nodes, one expanded with
			// two children, at a default row size of 20 give 5 × 20 = 100 before Inflate(40, 20)
			// adds a margin.
			r.Insert(0, 0, TreeView.Width, GetNodeHightRecursive(TreeView.Nodes));
			r.Inflate(40, 20);
			return r;
		}

		private int GetNodeHightRecursive(Node[] nodes)
		{
			int res = 0;

			foreach(Node node in nodes)
			{
				res += TreeView.Rows.DefaultSize;
				if(node.Expanded)
				{
					res += GetNodeHightRecursive(node.Nodes);
				}
			}

			return res;
		}

		private Bitmap TreeViewToBitmap()
		{
			// Dock is cleared so the new size takes effect. Size and dock are restored in finally,
			// and any failure yields a null bitmap.
			Size old = TreeView.Size;
			DockStyle dockOld = TreeView.Dock;
			try
			{
				TreeView.Dock = DockStyle.None;
				TreeView.Size = GetTreeViewInnerArea().Size.ToGDI();
				Rectangle rc = new Rectangle(0, 0, TreeView.Size.Width, TreeView.Size.Height);
				Bitmap bmp = new Bitmap(rc.Width, rc.Height);
				TreeView.DrawToBitmap(bmp, rc);
				return bmp;
			}
			catch
			{
				return null;
			}
			finally
			{
				TreeView.Size = old;
				TreeView.Dock = dockOld;
			}
		}

		private string TreeViewToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Node node in TreeView.Nodes)
			{
				TreeViewToString(node, sb, 0);
			}
			return sb.ToString();
		}

		protected virtual string GetNodeText(Node tn)
		{
			return (tn.Data as string);
		}

		private void TreeViewToString(Node tn, StringBuilder sb, int nIndentLevel)
		{
			if (tn == null) return;

			string line = GetNodeText(tn) ?? string.Empty;

			// Padding to the text length plus the level prepends exactly one tab per level: "Foo"
			// at level 2 becomes two tabs then "Foo". A node without string Data gives an empty
			// indented line.
			line = line.PadLeft(nIndentLevel + line.Length, '\t');

			sb.AppendLine(line);
			// Children of collapsed nodes are omitted, matching the rows measured for the bitmap.
			if (!tn.Expanded) return;

			foreach (Node tchild in tn.Nodes)
			{
				TreeViewToString(tchild, sb, nIndentLevel + 1);
			}
		}

		#region Inner class ImageAndTextDataObject
		/// <summary>
		/// Holds one string and one bitmap. Only the Type-based SetData fills them; the other
		/// SetData overloads throw NotSupportedException.
		/// </summary>
		private class ImageAndTextDataObject : IDataObject
		{
			Bitmap m_bmp;
			string m_text;

			public ImageAndTextDataObject()
			{
			}

			public ImageAndTextDataObject(Bitmap bmp, string text)
			{
				m_bmp = bmp;
				m_text = text;
			}

			public object GetData(Type format)
			{
				if (format == typeof(Bitmap))
				{
					return m_bmp;
				}
				if (format == typeof(string))
				{
					return m_text;
				}
				return null;
			}

			/// <summary>
			/// String lookups recognise only "Bitmap" and DataFormats.Text; the autoConvert
			/// overloads below ignore that flag.
			/// </summary>
			public object GetData(string format)
			{
				if (format == "Bitmap")
				{
					return m_bmp;
				}
				if (format == DataFormats.Text)
				{
					return m_text;
				}
				return null;
			}

			public object GetData(string format, bool autoConvert)
			{
				return GetData(format);
			}

			public bool GetDataPresent(Type format)
			{
				return GetData(format) != null;
			}

			public bool GetDataPresent(string format)
			{
				return GetData(format) != null;
			}

			public bool GetDataPresent(string format, bool autoConvert)
			{
				return GetDataPresent(format);
			}

			public string[] GetFormats()
			{
				return new string[] { "Bitmap", DataFormats.Text };
			}

			public string[] GetFormats(bool autoConvert)
			{
				return GetFormats();
			}

			public void SetData(object data)
			{
				throw new NotSupportedException();
			}

			public void SetData(Type format, object data)
			{
				if (format == typeof(string))
				{
					m_text = data.ToString();
				}
				if (format == typeof(Bitmap))
				{
					m_bmp = (Bitmap)data;
				}
			}

			public void SetData(string format, object data)
			{
				throw new NotSupportedException();
			}

			public void SetData(string format, bool autoConvert, object data)
			{
				throw new NotSupportedException();
			}
		}
		#endregion
	}
}
