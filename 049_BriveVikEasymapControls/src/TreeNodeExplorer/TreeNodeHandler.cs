/*
 * Handles mouse, tooltip, label-edit and drag-and-drop events for grid column 1 of a node
 * explorer, and passes the resulting actions to the host. A mouse-down records whether the press
 * landed on the check box or on the label, then captures that cell. When a capturing handler is
 * present, the later click acts only on that captured cell and only if the pointer stayed within a
 * small distance: it toggles the check, selects the node, queues label editing or opens
 * properties. Mouse moves show one tooltip per row and turn a captured left press on the label
 * that travels past the drag size into a node drag.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer {
	public class TreeNodeHandler : NodeHandler {
		private Point _PtMouseDown;
		/// <summary>
		/// Press positions used to tell a click from a drag; Point.Empty means no press was
		/// recorded there.
		/// </summary>
		private Point _PtCheckboxMouseDown;
		private Point _PtLabelMouseDown;
		/// <summary>
		/// Click position that queued a label edit; the deferred edit action reads it, and
		/// ResetMouseDown(false) leaves it untouched so that action can still see it.
		/// </summary>
		private Point _PtStartEditing;

		/// <summary>
		/// Row whose tooltip is currently shown, or -1 when no row's tooltip is shown.
		/// </summary>
		private int _LastTooltipRow = -1;

		/// <summary>
		/// True when the pressed cell was already the grid's current cell, so a first click on a
		/// row selects it and a later click on the label can start editing.
		/// </summary>
		private bool _IsActiveCell;

		public TreeNodeHandler(NodeExplorer nodeExplorer) : base(nodeExplorer) {
			ColIndex = 1;
		}

		public override void DrawCell(OwnerDrawCellEventArgs e) {
			Row row = Grid.Rows[e.Row];
			var node = row.UserData as LTComponentNode;
			if (node != null) {
				node.Draw(e);
			}
		}

		/// <summary>
		/// Passing down=true also drops a pending edit position; click handlers pass false so their
		/// queued edit keeps its start point.
		/// </summary>
		protected void ResetMouseDown(bool down) {
			_PtMouseDown = Point.Empty;
			_PtLabelMouseDown = Point.Empty;
			_PtCheckboxMouseDown = Point.Empty;
			if (down) {
				_PtStartEditing = Point.Empty;
			}
		}

		public override void HandleMouseDown(HitTestInfo hitTest, BeforeMouseDownEventArgs mouse) {
			ResetMouseDown(true);

			NodeExplorer.HideToolTip();

			Column col = Grid.Cols[ColIndex];
			Row row = Grid.Rows[hitTest.Row];
			LTComponentNode lt_node = row.LTNode();
			if (lt_node == null) {
				return;
			}
			// Compared before the click changes the grid's current cell, so it reflects the state
			// from before this press.
			if (Grid.Row == hitTest.Row && Grid.Col == ColIndex) {
				_IsActiveCell = true;
			} else {
				_IsActiveCell = false;
			}

			Rectangle rect = Grid.GetCellDisplayRect(hitTest.Row, ColIndex);

			if (hitTest.Type == HitTestTypeEnum.Cell) {
				if (mouse.Button == MouseButtons.Left) {
					Point ptCellMouse = PointToCell(row, col, mouse.Location());

					// if on check box
					_PtMouseDown = mouse.Location();
					// The point is relative to the cell, and the check box is a CheckImageWidth
					// square at its top-left; with a width of 16, a press at (5, 8) hits the box.
					if (lt_node.GetCheckedState() != CheckEnum.None
						&& ptCellMouse.X > 0 && ptCellMouse.Y > 0
						&& ptCellMouse.X < LTComponentNode.CheckImageWidth
						&& ptCellMouse.Y < LTComponentNode.CheckImageWidth) {
						_PtCheckboxMouseDown = mouse.Location();
						CaptureCell(hitTest.Row, ColIndex);
					} else {
						// The label area starts after the check box only when one is shown, and a
						// negative row height falls back to the grid's default row size.
						if (ptCellMouse.X > (lt_node.GetCheckedState() == CheckEnum.None ? 0 : LTComponentNode.CheckImageWidth)
							&& ptCellMouse.X < rect.Width
							&& ptCellMouse.Y > 0) {
							if (ptCellMouse.Y < (row.Height < 0 ? Grid.Rows.DefaultSize : row.Height)) {
								_PtLabelMouseDown = mouse.Location();
								CaptureCell(hitTest.Row, ColIndex);
							}
						}
					}
				}
				if (mouse.Button == MouseButtons.Right) {
					Point ptCellMouse = PointToCell(row, col, mouse.Location());
					_PtMouseDown = mouse.Location();
					// For the right button, the first CheckImageWidth pixels are always excluded,
					// whether or not the node shows a check box.
					if (ptCellMouse.X > LTComponentNode.CheckImageWidth
						&& ptCellMouse.X < rect.Width
						&& ptCellMouse.Y > 0) {
						if (ptCellMouse.Y < (row.Height < 0 ? Grid.Rows.DefaultSize : row.Height)) {
							_PtLabelMouseDown = mouse.Location();
							CaptureCell(hitTest.Row, ColIndex);
						}
					}
				}
			}
		}

		public override void HandleMouseUp(HitTestInfo hitTest, MouseEventArgs mouse) {
			// Any button release clears the captured cell.
			CaptureCell(-1, -1);
		}

		public override void HandleDoubleClick(HitTestInfo hitTest, BeforeMouseDownEventArgs mouse) {
			try {
				// Cancelling keeps the grid from running its own handling of the double-click.
				mouse.Cancel = true;
				_PtStartEditing = Point.Empty;
				// The double-click reaches the host only when it lands within the drag size of the
				// recorded label press.
				if (_PtLabelMouseDown.Distance(mouse.Location()) <= HighDPIExtensionMethods.DragSize.Width) {
					Column col = Grid.Cols[ColIndex];
					Row row = Grid.Rows[hitTest.Row];
					LTComponentNode lt_node = row.LTNode();
					if (lt_node == null) {
						return;
					}
					Host.OnNodeDubbleClick(lt_node);
				}
			} finally {
				ResetMouseDown(false);
			}
		}

		public override void HandleMouseClick(HitTestInfo hitTest, MouseEventArgs mouse) {
			try {
				// The captured cell is copied into locals before the checks that follow.
				int capturedRow = CapturedRow;
				int capturedCol = CapturedCol;

				Column col = Grid.Cols[ColIndex];
				Row row = Grid.Rows[hitTest.Row];
				LTComponentNode lt_node = row.LTNode();
				if (lt_node == null) {
					return;
				}

				// Without a capturing handler the click is passed to the node itself and nothing
				// else happens.
				if (NodeExplorer.CaptureNodeHandler == null) {
					if (lt_node is IMouseHandlingNode n) {
						n.OnMouseClick(mouse);
					}
					return;
				}

				Keys modifierKeys = Control.ModifierKeys;
				// A click counts only on the same cell that was captured at mouse-down.
				if (capturedCol != ColIndex || capturedRow != hitTest.Row) {
					return;
				}

				Rectangle rect = Grid.GetCellDisplayRect(hitTest.Row, ColIndex);

				Point mousePoint = mouse.Location;

				if (hitTest.Type == HitTestTypeEnum.Cell) {
					if (mouse.Button == MouseButtons.Left) {
						Point ptCellMouse = PointToCell(row, col, mousePoint);

						CheckEnum checkState = lt_node.GetCheckedState();
						// if on check box
						if (checkState != CheckEnum.None
							&& ptCellMouse.X > 0 && ptCellMouse.Y > 0
							&& ptCellMouse.X < LTComponentNode.CheckImageWidth
							&& ptCellMouse.Y < LTComponentNode.CheckImageWidth) {
							// check click in check box
							if (mousePoint.Distance(_PtCheckboxMouseDown) <= LTComponentNode.CheckImageWidth) {
								// The check toggles only when the release is within
								// CheckImageWidth of the press on the box.
								Host.OnCheckChanged(lt_node);
							}
						} else {
							int xOffset = checkState == CheckEnum.None ? 0 : LTComponentNode.CheckImageWidth;
							if (ptCellMouse.X > xOffset
								&& ptCellMouse.X < rect.Width
								&& ptCellMouse.Y > 0) {
								if (ptCellMouse.Y < (row.Height < 0 ? Grid.Rows.DefaultSize : row.Height)) {
									if (mousePoint.Distance(_PtLabelMouseDown) <= HighDPIExtensionMethods.DragSize.Width) {
										// Editing needs an editable label, a cell that was already
										// current, and no modifier keys; otherwise the click
										// selects the node.
										if (lt_node.AllowLabelEdit && _IsActiveCell && modifierKeys == Keys.None) {
											int labelWidth = lt_node.MeasureLabelWidth(rect.Width) + xOffset;
											// if outside the label then return
											int buttonsWidth = LTComponentNode.CheckImageWidth;
											// For example, with a label width of 60 and a check
											// box of 16, xOffset gives 76, and a click at x = 100
											// is past 76 + 16 = 92, so it is ignored.
											if (ptCellMouse.X >= labelWidth + buttonsWidth) {
												return;
											}
											_PtStartEditing = mousePoint;

											// Editing is deferred and starts only if the cursor is
											// still within the drag size of the click when the
											// action runs; a later mouse-down or double-click
											// clears _PtStartEditing first.
											Deferrer.EnqueueDeferredAction(() => {
												var storedStartEditing = _PtStartEditing;
												var currentCursorPos = Grid.PointToClient(Control.MousePosition);
												_PtStartEditing = Point.Empty;
												if (storedStartEditing.Distance(currentCursorPos) <= HighDPIExtensionMethods.DragSize.Width) {
													NodeExplorer.StartEditing();
												}
											}, Deferrer.Priority.Normal);
										} else {
											if (lt_node.CanSelect) {
												Host.OnSelectNode(lt_node);
											}
											(lt_node as IMouseHandlingNode)?.OnMouseClick(mouse);
										}
									} else {
										(lt_node as IMouseHandlingNode)?.OnMouseClick(mouse);
									}
								}
							}
						}
					}

					if (mouse.Button == MouseButtons.Right) {
						Point ptCellMouse = PointToCell(row, col, mouse.Location);
						CheckEnum checkState = lt_node.GetCheckedState();
						// The right-click hit width is the label width plus the check box when
						// shown plus one more CheckImageWidth, for example 60 + 16 + 16 = 92.
						int labelWidth = lt_node.MeasureLabelWidth(rect.Width) + (checkState == CheckEnum.None ? 0 : LTComponentNode.CheckImageWidth) + LTComponentNode.CheckImageWidth;
						if (
							ptCellMouse.X > LTComponentNode.CheckImageWidth
							&& ptCellMouse.X < labelWidth
							&& ptCellMouse.Y > 0) {
							if (ptCellMouse.Y < (row.Height < 0 ? Grid.Rows.DefaultSize : row.Height)) {
								if (mousePoint.Distance(_PtLabelMouseDown) <= HighDPIExtensionMethods.DragSize.Width) {
									// Makes the row's cell current and repaints before the host
									// shows properties for the node.
									Grid.Select(hitTest.Row, ColIndex, false);
									Grid.Invalidate();
									Host.OnNodeProperties(mouse.Location, lt_node);
								}
							}
						}
					}
				}
			} finally {
				ResetMouseDown(false);
			}
		}

		public override void HideTooltip() {
			// Returns early when no tooltip is tracked, so it does not hide again.
			if (_LastTooltipRow < 0) {
				return;
			}
			_LastTooltipRow = -1;
			NodeExplorer.HideToolTip();
		}

		public override void HandleMouseMove(HitTestInfo hitTest, MouseEventArgs mouse) {
			LTComponentNode node = null;
			Row row = null;
			if (hitTest.Row >= 0 && hitTest.Column == ColIndex) {
				row = Grid.Rows[hitTest.Row];
				node = row.LTNode();
			}

			// Leaving the tooltip's row hides it before any new one is considered.
			if (_LastTooltipRow >= 0 && _LastTooltipRow != hitTest.Row) {
				_LastTooltipRow = -1;
				NodeExplorer.HideToolTip();
			}

			// A tooltip is shown once per row entry, only while no button is held, offset 10
			// pixels from the pointer; blank text shows nothing.
			if (mouse.Button == MouseButtons.None && hitTest.Row >= 0 && hitTest.Column == ColIndex && _LastTooltipRow != hitTest.Row) {
				// showing tooltip
				_LastTooltipRow = hitTest.Row;
				if (node != null) {
					string tooltipText = node.GetToolTipText();
					if (!string.IsNullOrWhiteSpace(tooltipText)) {
						NodeExplorer.ShowToolTip(tooltipText, new Point(hitTest.Point.X + 10, hitTest.Point.Y + 10));
					}
				} else {
					NodeExplorer.HideToolTip();
				}
			}

			// While a handler holds capture, moves only check for a drag start; otherwise they are
			// passed to the node.
			if (NodeExplorer.CaptureNodeHandler != null) {
				Keys modifierKeys = Control.ModifierKeys;
				int capturedRow = CapturedRow;
				if (capturedRow > -1 && CapturedCol > -1) {
					row = Grid.Rows[capturedRow];
					node = row.LTNode();
					if (node == null) {
						return;
					}
					// A drag needs a left press recorded on the label, movement past the drag
					// size, and the pointer still within the label's horizontal extent.
					if (mouse.Button == MouseButtons.Left && !_PtLabelMouseDown.IsEmpty) {
						if (mouse.Location.Distance(_PtLabelMouseDown) > HighDPIExtensionMethods.DragSize.Width) {
							// start dragging
							CheckEnum checkState = node.GetCheckedState();
							Point ptCellMouse = PointToCell(row, Grid.Cols[CapturedCol], mouse.Location);
							int labelWidth = node.MeasureLabelWidth(DisplayWidth);
							if (ptCellMouse.X < labelWidth + (checkState == CheckEnum.None ? 0 : LTComponentNode.CheckImageWidth)) {
								// Releasing capture and clearing the press points first keeps a
								// later click or move from acting on this press.
								CaptureCell(-1, -1);
								ResetMouseDown(true);
								Host.StartDragNode(node);
								HandleDragLeave(EventArgs.Empty);
							}
						}
					}
				}
			} else {
				(node as IMouseHandlingNode)?.OnMouseMove(mouse);
			}
		}

		private LTComponentNode GetComponentNode(int rowIndex) {
			LTComponentNode node = null;
			// Guards a missing grid and row indexes past the end; such calls return null.
			if (Grid != null && rowIndex < Grid.Rows.Count) {
				node = Grid.Rows[rowIndex].LTNode();
			}
			return node;
		}

		private LTComponentNode GetComponentNode(RowColEventArgs args) {
			return GetComponentNode(args.Row);
		}

		private WindowlessComponentNode GetWindowlessComponentNode(int rowIndex) {
			return GetComponentNode(rowIndex) as WindowlessComponentNode;
		}

		private WindowlessComponentNode GetWindowlessComponentNode(RowColEventArgs args) {
			return GetWindowlessComponentNode(args.Row);
		}

		/// <summary>
		/// Only windowless nodes get highlighting, and nodes that handle the mouse also get enter
		/// and leave calls.
		/// </summary>
		public override void HandleMouseCellEnter(RowColEventArgs args) {
			var node = GetComponentNode(args);
			(node as WindowlessComponentNode)?.SetHighlight(true);
			(node as IMouseHandlingNode)?.OnMouseEnter();
		}

		public override void HandleMouseCellLeave(RowColEventArgs args) {
			var node = GetComponentNode(args);
			(node as WindowlessComponentNode)?.SetHighlight(false);
			(node as IMouseHandlingNode)?.OnMouseLeave();
		}

		public override void SetupEditor(RowColEventArgs e) {
			TextBoxBase textbox = Grid.Editor as TextBoxBase;
			if (textbox != null) {
				textbox.BorderStyle = BorderStyle.FixedSingle;
			}
		}

		public override void StartEdit(RowColEventArgs e) {
			LTComponentNode node = GetComponentNode(e);
			if (node == null) {
				return;
			}
			// Non-editable labels cancel the edit; otherwise the cell is filled with the item's
			// caption as the editor's starting text.
			e.Cancel = !node.AllowLabelEdit;

			if (!e.Cancel) {
				Grid.Rows[e.Row][ColIndex] = node.Item.Caption;
			}
		}

		public override void ValidateEdit(ValidateEditEventArgs e) {
			LTComponentNode node = GetComponentNode(e.Row);
			if (node == null) {
				return;
			}
			// Text is trimmed, and empty or whitespace-only input leaves the caption unchanged.
			string caption = Grid.Editor?.Text.Trim();
			if (string.IsNullOrEmpty(caption)) {
				return;
			}
			// The new caption is written to both the item and the node data so they stay the same.
			node.Item.Caption = caption;
			node.Node.Data = caption;
		}

		public override void HandleDragOver(HitTestInfo hitTest, DragEventArgs args) {
			// -2 marks no accepted target; the row is recorded only when the host leaves an effect
			// other than None, and only windowless nodes are offered.
			Host.LastDragOverRow = -2;

			LTComponentNode node = null;
			if (hitTest.Row > -1) {
				node = GetWindowlessComponentNode(hitTest.Row);
			}
			if (node != null) {
				Host.OnDragOverNode(args, node);
			}
			if (args.Effect != DragDropEffects.None) {
				Host.LastDragOverRow = hitTest.Row;
			}
		}

		public override void HandleDragDrop(HitTestInfo hitTest, DragEventArgs args) {
			Host.LastDragOverRow = -2;

			LTComponentNode node = null;
			if (hitTest.Row > -1) {
				node = GetWindowlessComponentNode(hitTest.Row);
			}
			// Drops outside a windowless node just clear the last drag-over row.
			if (node != null) { // otherwise just fire and forget
				Host.OnDragDropNode(args, node);
			}
		}

		public override void HandleDragLeave(EventArgs args) {
			// Clears the recorded drag-over row, also called after a drag starts from this
			// handler.
			Host.LastDragOverRow = -2;
		}
	}
}
