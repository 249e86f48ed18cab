/*
 * Edits a PredefinedStructureHierarchy whose Strukturen list runs from the lowest level at index 0
 * to the top level at Count − 1. FillTree builds the nodes recursively from the top level through
 * KeysIn. Each node's Tag holds a ParentInfo, which maps it back to its district through
 * FindDistrict. Adding, removing and drag-and-drop first change KeysIn and DistrictStates in the
 * hierarchy. They then mirror the change in the nodes, but only when the hierarchy is the one on
 * display, and they raise StructureChanged. When owner drawing is active, each node asks the owner
 * for values and locks through events while it is drawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.References;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
	/// <summary>
	/// Baum einer vordefinierten Distrikthierarchie (<see cref="PredefinedStructureHierarchy"/>): oben die Distrikte
	/// der obersten Ebene, darunter jeweils die Distrikte der Ebene darunter (<see cref="PredefinedDistrict.KeysIn"/>).
	/// Distrikte können hinzugefügt, gelöscht und per Drag &amp; Drop einem anderen übergeordneten Distrikt
	/// zugewiesen werden; Werte und Sperren holt der Baum über Ereignisse beim Besitzer.
	/// Der Baum ändert die übergebene Hierarchie direkt.
	/// </summary>
	public class DefineDistrictsTree : TreeView
	{
		#region Argumente
		/// <summary>
		/// Ein Distrikt in der Kette vom verschobenen Distrikt bzw. Zielknoten bis zur obersten Ebene.
		/// </summary>
		public class ParentInfo
		{
			public object Key { get; set; }
			public int StrukturIndex { get; set; }
			/// <summary>
			/// This is the text when the node was created. Drawing appends values and the lock mark
			/// to it, so the node's own Text is left unchanged.
			/// </summary>
			public string NodeText { get; set; }
		}

		public class DataRequestedArgs : EventArgs
		{
			public PredefinedStructureHierarchy Hierarchie { get; internal set; }
			public int StrukturIndex { get; internal set; }
			public object DistrictKey { get; internal set; }
			public DistrictStates DistrictStates { get; internal set; }
			/// <summary>
			/// Handlers fill the current and new values and, optionally, a Converter. A node then
			/// reads, for example, "Nord: 120 → 150".
			/// </summary>
			public double? NewValue { get; set; }
			public double? NewMaxValue { get; set; }
			public double? CurrentValue { get; set; }
			public double? CurrentMaxValue { get; set; }
			public int CurrentAnzBausteine { get; set; }
			public TypeConverter Converter { get; set; }
		}

		public class LockRequestedArgs : EventArgs
		{
			public PredefinedStructureHierarchy Hierarchie { get; internal set; }
			public int StrukturIndex { get; internal set; }
			public object DistrictKey { get; internal set; }
			/// <summary>
			/// A district lock that prevents growing or shrinking, or a locked reference, marks the
			/// node with " (X)".
			/// </summary>
			public DistrictLockStates DistrictLock { get; set; }
			public ReferenceLockStates ReferenceLock { get; set; }
		}

		public class AllowAssignArgs : CancelEventArgs
		{
			public PredefinedStructureHierarchy Hierarchie { get; internal set; }
			/// <summary>Verschobener Distrikt an Index 0, dann seine übergeordneten Distrikte bis zur obersten Ebene.</summary>
			public List<ParentInfo> MovedDistrictParentInfos { get; internal set; }
			/// <summary>Neuer übergeordneter Distrikt an Index 0, dann dessen übergeordnete Distrikte.</summary>
			public List<ParentInfo> DestinationParentInfos { get; internal set; }
			/// <summary>
			/// True when the moved district was created in this tree, meaning it has the New state.
			/// </summary>
			public bool MovedDistrictIsNew { get; internal set; }
		}
		#endregion

		private PredefinedStructureHierarchy m_hierarchie;
		private ToolStripItem m_btnAdd;
		private ToolStripItem m_btnRemove;
		/// <summary>
		/// Counts up for the lifetime of the control and is never reset. Provisional keys "+1",
		/// "+2" and so on therefore stay unique even after districts are removed.
		/// </summary>
		private int m_newKeyCounter;

		public DefineDistrictsTree()
		{
			// With -1, no level is drawn in bold at the start.
			HighlightedStructureIndex = -1;
		}

		public event EventHandler StructureChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler<DataRequestedArgs> DataRequested;
		public event EventHandler<LockRequestedArgs> LockRequested;
		public event EventHandler<AllowAssignArgs> Assign;

		/// <summary>Strukturindex, dessen Knoten hervorgehoben gezeichnet werden; -1 für keinen.</summary>
		[DefaultValue(-1)]
		public int HighlightedStructureIndex
		{
			get { return m_highlighted; }
			set
			{
				if (m_highlighted == value) return;
				m_highlighted = value;
				Invalidate();
			}
		}
		private int m_highlighted = -1;

		/// <summary>Überschriftbereich über dem Baum; wird mit dem Baum neu gezeichnet.</summary>
		[DefaultValue(null)]
		public Control CtrlUeberschrift { get; set; }

		[DefaultValue(null)]
		public ToolStripItem ButtonAddDistrict
		{
			get { return m_btnAdd; }
			set
			{
				// The click handler moves from the old button to the new one, so only the button
				// currently assigned acts on the tree.
				if (m_btnAdd != null) m_btnAdd.Click -= BtnAdd_Click;
				m_btnAdd = value;
				if (m_btnAdd != null) m_btnAdd.Click += BtnAdd_Click;
				UpdateButtons();
			}
		}

		[DefaultValue(null)]
		public ToolStripItem ButtonRemoveDistrict
		{
			get { return m_btnRemove; }
			set
			{
				if (m_btnRemove != null) m_btnRemove.Click -= BtnRemove_Click;
				m_btnRemove = value;
				if (m_btnRemove != null) m_btnRemove.Click += BtnRemove_Click;
				UpdateButtons();
			}
		}

		#region Füllen
		public void FillTree(PredefinedStructureHierarchy psh)
		{
			m_hierarchie = psh;
			BeginUpdate();
			try
			{
				Nodes.Clear();
				// An empty hierarchy leaves the tree empty. The finally block still ends the
				// update on this early return.
				if (psh == null || psh.Strukturen.Count == 0) return;
				// Roots come from the top level. With three levels, that is Strukturen[2].
				int top = psh.Strukturen.Count - 1;
				foreach (var pd in psh.Strukturen[top].PredefinedDistricts)
				{
					// Deleted districts remain in the list with the Deleted state but are not
					// shown.
					if (pd.DistrictStates == DistrictStates.Deleted) continue;
					Nodes.Add(CreateNode(pd, top));
				}
				ExpandAll();
			}
			finally
			{
				EndUpdate();
			}
			UpdateButtons();
		}

		private TreeNode CreateNode(PredefinedDistrict pd, int strukturIndex)
		{
			var node = new TreeNode(GetNodeText(pd));
			// This ParentInfo is the only link from a node back to its district. Every lookup in
			// the rest of the class goes through it.
			node.Tag = new ParentInfo { Key = pd.Key, StrukturIndex = strukturIndex, NodeText = GetNodeText(pd) };
			// Level 0 is the lowest level, so its nodes have no children.
			if (strukturIndex > 0)
			{
				var below = m_hierarchie.Strukturen[strukturIndex - 1];
				foreach (object k in pd.KeysIn)
				{
					var child = FindDistrict(below, k);
					// Keys without a matching district, or whose district is deleted, are skipped
					// rather than shown empty.
					if (child == null || child.DistrictStates == DistrictStates.Deleted) continue;
					node.Nodes.Add(CreateNode(child, strukturIndex - 1));
				}
			}
			return node;
		}

		private static string GetNodeText(PredefinedDistrict pd)
		{
			// Districts without a description show their key. A district created here therefore
			// shows, for example, "+3".
			return string.IsNullOrEmpty(pd.Description) ? Convert.ToString(pd.Key) : pd.Description;
		}

		/// <summary>
		/// Übernimmt den Stand der Hierarchie: ist es eine andere als die angezeigte, wird der Baum neu gefüllt,
		/// sonst nur neu gezeichnet (der Baum ändert die Hierarchie direkt).
		/// </summary>
		public void UpdateDefinition(PredefinedStructureHierarchy psh)
		{
			if (!ReferenceEquals(psh, m_hierarchie))
			{
				FillTree(psh);
				return;
			}
			Invalidate();
		}
		#endregion

		#region Knoten
		public ParentInfo GetNodeInfo(TreeNode node)
		{
			return node == null ? null : node.Tag as ParentInfo;
		}

		public TreeNode FindNode(object key, PredefinedStructureHierarchy psh, int strukturIndex)
		{
			// Only the hierarchy on display has nodes, so any other hierarchy finds nothing.
			if (!ReferenceEquals(psh, m_hierarchie)) return null;
			return FindNode(Nodes, key, strukturIndex);
		}

		private TreeNode FindNode(TreeNodeCollection nodes, object key, int strukturIndex)
		{
			foreach (TreeNode n in nodes)
			{
				var pi = GetNodeInfo(n);
				if (pi != null && pi.StrukturIndex == strukturIndex && KeyEquals(pi.Key, key)) return n;
				// The search descends only into nodes above the level it looks for. Searching
				// level 0 in a three-level tree passes through levels 2 and 1 and does not go
				// deeper.
				if (pi != null && pi.StrukturIndex > strukturIndex)
				{
					var found = FindNode(n.Nodes, key, strukturIndex);
					if (found != null) return found;
				}
			}
			return null;
		}

		private static bool KeyEquals(object a, object b)
		{
			// Equals lets boxed keys with equal values match. NewDistrictKey does not override
			// Equals, so it matches only the same instance.
			return ReferenceEquals(a, b) || Equals(a, b);
		}

		private static PredefinedDistrict FindDistrict(PredefinedAggregationStructure pas, object key)
		{
			return pas.PredefinedDistricts.FirstOrDefault(pd => KeyEquals(pd.Key, key));
		}

		private List<ParentInfo> GetParentChain(TreeNode node)
		{
			var list = new List<ParentInfo>();
			// The chain starts with the node itself and ends with its root.
			for (var n = node; n != null; n = n.Parent)
			{
				var pi = GetNodeInfo(n);
				if (pi != null) list.Add(pi);
			}
			return list;
		}
		#endregion

		#region Hinzufügen und Entfernen
		/// <summary>
		/// Fügt unterhalb des Distrikts <paramref name="parentKey"/> der Ebene <paramref name="strukturIndex"/> einen
		/// neuen Distrikt (in der Ebene darunter) ein. FALSE für die unterste Ebene oder einen unbekannten Distrikt.
		/// </summary>
		public bool AddDistrictBelow(object parentKey, PredefinedStructureHierarchy psh, int strukturIndex, bool select)
		{
			// Only levels that have a level below them are valid, that is 1 to Count − 1.
			if (psh == null || strukturIndex < 1 || strukturIndex >= psh.Strukturen.Count) return false;
			var parent = FindDistrict(psh.Strukturen[strukturIndex], parentKey);
			if (parent == null || parent.DistrictStates == DistrictStates.Deleted) return false;

			var below = psh.Strukturen[strukturIndex - 1];
			var pd = new PredefinedDistrict();
			pd.Key = new NewDistrictKey(++m_newKeyCounter);
			// The description is the singular name of the lower level followed by the key, as in
			// "Name +2". Without a Struktur, Trim removes the leading space and leaves "+2".
			pd.Description = string.Format("{0} {1}", below.Struktur == null ? string.Empty : below.Struktur.GetEntityName(BriveVik.Maps.Providers.EntityNameArgs.Singular), pd.Key).Trim();
			pd.DistrictStates = DistrictStates.New;
			below.PredefinedDistricts.Add(pd);
			// The hierarchy is changed even when it is not the one displayed. Only the node update
			// below depends on the display.
			parent.KeysIn.Add(pd.Key);

			if (ReferenceEquals(psh, m_hierarchie))
			{
				var parentNode = FindNode(parentKey, psh, strukturIndex);
				if (parentNode != null)
				{
					var node = CreateNode(pd, strukturIndex - 1);
					parentNode.Nodes.Add(node);
					parentNode.Expand();
					if (select) SelectedNode = node;
				}
			}
			// Raised in every successful case, including for a hierarchy that is not displayed.
			OnStructureChanged();
			return true;
		}

		/// <summary>
		/// Entfernt unterhalb von <paramref name="parentKey"/> einen Distrikt (bevorzugt einen neuen, sonst den mit den
		/// wenigsten Bausteinen); dessen Inhalt geht an einen verbleibenden Geschwisterdistrikt. Mindestens ein Distrikt
		/// bleibt immer erhalten: dann FALSE.
		/// </summary>
		public bool RemoveDistrictBelow(object parentKey, PredefinedStructureHierarchy psh, int strukturIndex)
		{
			if (psh == null || strukturIndex < 1 || strukturIndex >= psh.Strukturen.Count) return false;
			var parent = FindDistrict(psh.Strukturen[strukturIndex], parentKey);
			if (parent == null) return false;
			var below = psh.Strukturen[strukturIndex - 1];
			var children = parent.KeysIn.Select(k => FindDistrict(below, k))
			                            .Where(pd => pd != null && pd.DistrictStates != DistrictStates.Deleted)
			                            .ToList();
			// At least two live children are needed, because one of them must remain.
			if (children.Count <= 1) return false;
			// The last New child is removed first, which is usually the most recently added one.
			// Otherwise the enabled child with the fewest KeysIn is removed: of children holding
			// 4, 1 and 3 entries, the one holding 1 goes.
			var victim = children.LastOrDefault(pd => pd.DistrictStates == DistrictStates.New) ??
			             children.Where(pd => pd.Enabled).OrderBy(pd => pd.KeysIn.Count).FirstOrDefault();
			// If there is no new child and every child is disabled, nothing is removed.
			if (victim == null) return false;
			return RemoveDistrict(psh, strukturIndex - 1, victim, parent);
		}

		private bool RemoveDistrict(PredefinedStructureHierarchy psh, int strukturIndex, PredefinedDistrict victim, PredefinedDistrict parent)
		{
			PredefinedDistrict heir = null;
			if (parent != null)
			{
				var level = psh.Strukturen[strukturIndex];
				// The heir is the first remaining live sibling in the parent's KeysIn order.
				heir = parent.KeysIn.Select(k => FindDistrict(level, k))
				                    .FirstOrDefault(pd => pd != null && pd != victim && pd.DistrictStates != DistrictStates.Deleted);
			}
			// A district with content is removed only when an heir can take the content. An empty
			// district, such as a root without a parent, may be removed without one.
			if (heir == null && victim.KeysIn.Count > 0) return false;

			if (heir != null)
			{
				heir.KeysIn.AddRange(victim.KeysIn);
				victim.KeysIn.Clear();
				if (ReferenceEquals(psh, m_hierarchie))
				{
					var heirNode = FindNode(heir.Key, psh, strukturIndex);
					var victimNode = FindNode(victim.Key, psh, strukturIndex);
					if (heirNode != null && victimNode != null)
					{
						// The child nodes are copied first, because removing them changes
						// victimNode.Nodes during the loop.
						foreach (TreeNode n in victimNode.Nodes.Cast<TreeNode>().ToArray())
						{
							n.Remove();
							heirNode.Nodes.Add(n);
						}
					}
				}
			}

			if (parent != null) parent.KeysIn.RemoveAll(k => KeyEquals(k, victim.Key));
			// A New district never existed outside this tree, so it is dropped from the list.
			// Other districts stay in the list as Deleted, which FillTree and CreateNode skip.
			if (victim.DistrictStates == DistrictStates.New)
				psh.Strukturen[strukturIndex].PredefinedDistricts.Remove(victim);
			else
				victim.DistrictStates = DistrictStates.Deleted;

			if (ReferenceEquals(psh, m_hierarchie))
			{
				// Looked up after the children have moved, so removing this node takes no content
				// with it.
				var node = FindNode(victim.Key, psh, strukturIndex);
				if (node != null) node.Remove();
			}
			OnStructureChanged();
			return true;
		}

		private void BtnAdd_Click(object sender, EventArgs e)
		{
			var pi = GetNodeInfo(SelectedNode);
			if (pi == null || m_hierarchie == null) return;
			AddDistrictBelow(pi.Key, m_hierarchie, pi.StrukturIndex, true);
		}

		private void BtnRemove_Click(object sender, EventArgs e)
		{
			var node = SelectedNode;
			var pi = GetNodeInfo(node);
			if (pi == null || m_hierarchie == null) return;
			// Unlike RemoveDistrictBelow, the button removes exactly the selected district.
			var victim = FindDistrict(m_hierarchie.Strukturen[pi.StrukturIndex], pi.Key);
			if (victim == null) return;
			var parentInfo = GetNodeInfo(node.Parent);
			// A root node has no parent, so parent is null. The removal then succeeds only if the
			// district is empty.
			PredefinedDistrict parent = parentInfo == null ? null : FindDistrict(m_hierarchie.Strukturen[parentInfo.StrukturIndex], parentInfo.Key);
			RemoveDistrict(m_hierarchie, pi.StrukturIndex, victim, parent);
		}

		private void UpdateButtons()
		{
			var pi = GetNodeInfo(SelectedNode);
			if (m_btnAdd != null) m_btnAdd.Enabled = pi != null && pi.StrukturIndex >= 1;
			// Remove is enabled only when the selected node has a sibling, which can act as heir
			// for its content.
			if (m_btnRemove != null) m_btnRemove.Enabled = pi != null && SelectedNode.Parent != null && SelectedNode.Parent.Nodes.Count > 1;
		}

		protected virtual void OnStructureChanged()
		{
			UpdateButtons();
			Invalidate();
			StructureChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			UpdateButtons();
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#region Drag & Drop
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			var node = e.Item as TreeNode;
			// Root nodes have no parent to leave, so they cannot be dragged.
			if (node != null && node.Parent != null)
				DoDragDrop(node, DragDropEffects.Move);
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);
			drgevent.Effect = GetDropTarget(drgevent) != null ? DragDropEffects.Move : DragDropEffects.None;
		}

		/// <summary>
		/// Ziel ist ein Knoten genau eine Ebene über dem gezogenen, der nicht schon sein übergeordneter ist.
		/// </summary>
		private TreeNode GetDropTarget(DragEventArgs e)
		{
			var moved = e.Data.GetData(typeof(TreeNode)) as TreeNode;
			// Only nodes of this same tree are accepted.
			if (moved == null || moved.TreeView != this) return null;
			var target = GetNodeAt(PointToClient(new System.Drawing.Point(e.X, e.Y)));
			var mi = GetNodeInfo(moved);
			var ti = GetNodeInfo(target);
			if (mi == null || ti == null) return null;
			// The target must be exactly one level above the dragged node: a level-0 node can be
			// dropped only on level-1 nodes. Its current parent is excluded, so a drop always
			// changes the parent.
			if (ti.StrukturIndex != mi.StrukturIndex + 1 || target == moved.Parent) return null;
			return target;
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);
			var target = GetDropTarget(drgevent);
			var moved = drgevent.Data.GetData(typeof(TreeNode)) as TreeNode;
			if (target == null || moved == null || m_hierarchie == null) return;

			var mi = GetNodeInfo(moved);
			var movedPd = FindDistrict(m_hierarchie.Strukturen[mi.StrukturIndex], mi.Key);
			if (movedPd == null) return;

			var args = new AllowAssignArgs
			{
				Hierarchie = m_hierarchie,
				MovedDistrictParentInfos = GetParentChain(moved),
				DestinationParentInfos = GetParentChain(target),
				MovedDistrictIsNew = movedPd.DistrictStates == DistrictStates.New,
			};
			// Assign handlers see both parent chains and can veto the move by setting Cancel.
			Assign?.Invoke(this, args);
			if (args.Cancel) return;

			var oldParentInfo = GetNodeInfo(moved.Parent);
			var ti = GetNodeInfo(target);
			// The dragged node always has a parent, since OnItemDrag refuses roots, so
			// oldParentInfo is set here.
			var oldParent = FindDistrict(m_hierarchie.Strukturen[oldParentInfo.StrukturIndex], oldParentInfo.Key);
			var newParent = FindDistrict(m_hierarchie.Strukturen[ti.StrukturIndex], ti.Key);
			if (oldParent == null || newParent == null) return;

			// The hierarchy is changed first, and then the node is moved to match.
			oldParent.KeysIn.RemoveAll(k => KeyEquals(k, movedPd.Key));
			newParent.KeysIn.Add(movedPd.Key);
			moved.Remove();
			target.Nodes.Add(moved);
			target.Expand();
			SelectedNode = moved;
			OnStructureChanged();
		}
		#endregion

		#region Zeichnen
		protected override void OnDrawNode(DrawTreeNodeEventArgs e)
		{
			var pi = GetNodeInfo(e.Node);
			if (pi == null || m_hierarchie == null || e.Bounds.IsEmpty)
			{
				// Nodes without district information are drawn by the TreeView itself.
				e.DrawDefault = true;
				base.OnDrawNode(e);
				return;
			}

			var pd = FindDistrict(m_hierarchie.Strukturen[pi.StrukturIndex], pi.Key);
			var data = new DataRequestedArgs
			{
				Hierarchie = m_hierarchie,
				StrukturIndex = pi.StrukturIndex,
				DistrictKey = pi.Key,
				DistrictStates = pd == null ? DistrictStates.Default : pd.DistrictStates,
			};
			DataRequested?.Invoke(this, data);
			var locks = new LockRequestedArgs { Hierarchie = m_hierarchie, StrukturIndex = pi.StrukturIndex, DistrictKey = pi.Key };
			LockRequested?.Invoke(this, locks);

			string text = pi.NodeText;
			string cur = FormatValue(data.CurrentValue, data.Converter);
			string neu = FormatValue(data.NewValue, data.Converter);
			if (cur != null || neu != null)
			{
				text += ": " + (cur ?? "-");
				// A missing current value shows as "-". The arrow and new value appear only when
				// the new value differs, as in "Nord: - → 80".
				if (neu != null && neu != cur) text += " \u2192 " + neu;
			}
			bool locked = (locks.DistrictLock != null && (locks.DistrictLock.PreventGrowing || locks.DistrictLock.PreventShrinking)) ||
			              (locks.ReferenceLock != null && locks.ReferenceLock.Locked);
			if (locked) text += " (X)";

			bool selected = (e.State & TreeNodeStates.Selected) != 0;
			// A bold font is created for each node of the highlighted level. The finally block
			// disposes only this created font, never the control's own Font.
			var font = pi.StrukturIndex == HighlightedStructureIndex ? new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) : Font;
			try
			{
				var color = selected ? System.Drawing.SystemColors.HighlightText :
				            (pd != null && pd.DistrictStates == DistrictStates.New ? System.Drawing.Color.DarkGreen : ForeColor);
				var size = TextRenderer.MeasureText(e.Graphics, text, font);
				// The rectangle is at least as wide as the text, so the selection highlight covers
				// long texts.
				var rect = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, Math.Max(e.Bounds.Width, size.Width), e.Bounds.Height);
				if (selected)
					e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Highlight, rect);
				// NoPrefix makes an "&" in a district name show literally instead of marking a
				// mnemonic.
				TextRenderer.DrawText(e.Graphics, text, font, rect, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
			}
			finally
			{
				if (!ReferenceEquals(font, Font)) font.Dispose();
			}
		}

		private static string FormatValue(double? value, TypeConverter converter)
		{
			if (!value.HasValue) return null;
			if (converter != null && converter.CanConvertTo(typeof(string)))
			{
				try
				{
					// Errors from the converter are ignored, and the value falls back to the plain
					// number format.
					return converter.ConvertToString(value.Value);
				}
				catch (Exception)
				{
				}
			}
			// The number is shown without decimals, with group separators of the current culture:
			// 1234.6 gives "1,235" in en-US.
			return value.Value.ToString("N0");
		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
			// The header is repainted together with the tree, so it stays consistent with
			// highlighted levels.
			if (CtrlUeberschrift != null) CtrlUeberschrift.Invalidate();
		}
		#endregion

		/// <summary>
		/// Vorläufiger Schlüssel eines im Baum neu angelegten Distrikts; beim Umsetzen der Hierarchie bekommt der
		/// Distrikt den nächsten freien Schlüssel seiner Ebene.
		/// </summary>
		private sealed class NewDistrictKey
		{
			private readonly int m_nr;
			public NewDistrictKey(int nr) { m_nr = nr; }
			/// <summary>
			/// Gives the provisional text "+" followed by the number, for example "+3", which is
			/// shown until a description is set.
			/// </summary>
			public override string ToString() { return "+" + m_nr; }
		}
	}
}
