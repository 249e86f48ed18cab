/*
 * Paints column 2 of the node explorer grid as a scale bar showing the visibility ranges of each
 * row's item, and turns mouse gestures on that bar into scale changes. A press records in instance
 * fields which drag, if any, has started: resizing the column at index Grid.Cols.Fixed, moving the
 * map's current scale marker, or moving the max or min edge of a selected item's range. Moves
 * update the cursor, the splitter state and tooltips, and the release converts the final x
 * position into a scale that goes to Host.OnScaleChanged. ResetMouseDown clears that state on
 * every press, so a drag only takes effect when HandleMouseDown ran before the matching move and
 * up events. Clicks, double clicks and drag-and-drop events are forwarded to the Host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;

using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
	/// <summary>
	/// Node handler for the scale column; gestures are tracked across calls through the point
	/// fields below, where Point.Empty means that gesture is not active.
	/// </summary>
	internal class MapScaleNodeHandler : NodeHandler
	{
		/// <summary>
		/// Shared by all instances and created on first use by CursorColResize.
		/// </summary>
		private static Cursor _CursorColResize;
		/// <summary>
		/// Left-button press location, reset at the start of every press.
		/// </summary>
		private Point _PtMouseDown;
		/// <summary>
		/// Press location inside the cell; click and double-click are only accepted within 6 pixels
		/// of it.
		/// </summary>
		private Point _PtLabelMouseDown;
		private bool _IsActiveCell;
		private Point _LastTooltipPosition;
		/// <summary>
		/// Non-empty while a scale marker or range edge drag is in progress; _LastMoveScaleMode
		/// says which edge, None meaning the map's current scale.
		/// </summary>
		private Point _PtCurrentScaleDown;
		/// <summary>
		/// Non-empty while the column resize drag is in progress.
		/// </summary>
		private Point _PtColResize;
		/// <summary>
		/// Last x passed to DrawSplitterLine, or -1 when none is recorded.
		/// </summary>
		private int _LastSplitterPt = -1;
		private Point _LastMovePt;
		private MoveScaleMode _LastMoveScaleMode;

		/// <summary>
		/// Left is the edge at the range's ScaleDenominatorMax and Right the edge at
		/// ScaleDenominatorMin, as HitsMapScaleRange tests them.
		/// </summary>
		private enum MapScaleRangeHitMode
		{
			None,
			Left,
			Right,
			Interior,
		}

		public MapScaleNodeHandler(NodeExplorer nodeExplorer)
			: base(nodeExplorer)
		{
			// This handler serves grid column 2; all cell rectangles below are taken for this
			// index.
			ColIndex = 2;
		}

		/// <summary>
		/// Both helpers return a double; callers either round it with ToIntScale or truncate it
		/// with an int cast.
		/// </summary>
		private double GetCurrentMapScale(GeographicArea ga)
		{
			return BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.GetCurrentMapScale(ga);
		}

		private double GetCurrentScale(GeographicArea ga)
		{
			return BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.GetCurrentDisplayScale(ga);
		}

		/// <summary>
		/// The result is compared with an x offset from bounds.X in HitsCurrentScale, so it is used
		/// as a pixel offset into the bar.
		/// </summary>
		private int PercentToPixel(Rectangle bounds, double percent)
		{
			return MaßstabsbereichPainter.PercentToPixel(bounds.FromGDI(), percent);
		}

		/// <summary>
		/// Appends the visibility ranges of one component to list. If the component has
		/// scale-dependent styles, one range is added per style whose Category matches
		/// filterCategory (None matches all), so a filter matching no style adds nothing. Without
		/// styles the component's own range is added, except for a CompoundLayer, which then adds
		/// nothing. A null component or one whose visibility controller is not DisplayRangeSettings
		/// adds nothing.
		/// </summary>
		public static void GetRangesRecursive(MapScale scale, List<MapScaleRange> list, WindowlessComponent wc, ScaleDependentStyleCategories filterCategory = ScaleDependentStyleCategories.None)
		{
			if (wc == null)
			{
				return;
			}
			var customVisibility = wc.CustomVisibilityController as WindowlessComponents.DisplayRangeSettings;
			if (customVisibility == null)
			{
				return;
			}

			var range = customVisibility.GetMapScaleRange();

			if (range == null)
			{
				// No range configured: fall back to the whole span of the scale setup, with -1 as
				// the first argument.
				range = new MapScaleRange(-1, scale.ScaleMin, scale.ScaleMax);
			}
            // Materialized so the count can decide between the style branch and the component
            // branch.
            var styles = WindowlessComponentNode.GetScaleDependentStyles(wc).ToList();
			if (styles.Count > 0)
			{
				foreach (var s in styles)
				{
					if (filterCategory == ScaleDependentStyleCategories.None || s.Category == filterCategory)
					{
						list.Add(s.GetMapScaleRange());
					}
				}
			}
			else if (!(wc is CompoundLayer))
			{
				list.Add(range);
			}
		}

		/// <summary>
		/// Paints background and border first, then the row color, a left separator, and finally
		/// the scale bar through MaßstabsbereichPainter, with a focus rectangle on top.
		/// </summary>
		public override void DrawCell(OwnerDrawCellEventArgs e)
		{
			if (NodeExplorer == null || NodeExplorer.IsDisposed)
			{
				return;
			}

			e.DrawCell(DrawCellFlags.Background);
			e.DrawCell(DrawCellFlags.Border);

			Row row = Grid.Rows[e.Row];
			LTComponentNode ltNode = row.LTNode();
			if (ltNode == null)
			{
				return;
			}

			if (ltNode.Item.IsNullOrDeleted() || ltNode.Item.IsDisposed)
			{
				return;
			}

			// Only the row is compared, so the focus rectangle is drawn whenever the grid's
			// current row is this one.
			bool focusedCell = e.Row == NodeExplorer.Grid.Row;

			CheckEnum checkedState = ltNode.GetCheckedState();

			LTComponentNode.RowColor rowColor = LTComponentNode.GetRowColor(NodeExplorer, ltNode, checkedState, e.Style);
			// A transparent row color keeps the grid's own background.
			if (rowColor.BackColor != Color.Transparent)
			{
				using (SolidBrush brush = new SolidBrush(rowColor.BackColor))
				{
					e.Graphics.FillRectangle(brush, e.Bounds);
				}
			}

			using (Pen pen = new Pen(SystemBrushes.ActiveBorder, 1.0f))
			{
				e.Graphics.DrawLine(pen, e.Bounds.X, e.Bounds.Y, e.Bounds.X, e.Bounds.Y + e.Bounds.Height);
			}
			var ga = ltNode.FindGeographicArea();

			// Without a geographic area there is no scale setup, so only background and separator
			// stay visible.
			if (ga == null)
			{
				return;
			}

			int currentScale = GetCurrentScale(ga).ToIntScale();
			int currentMapScale = GetCurrentMapScale(ga).ToIntScale();

			MapScale scaleSetup = ga.GetMapScaleRanges();

			MaßstabsbereichPainterArgs args = new MaßstabsbereichPainterArgs(scaleSetup, e.Graphics.FromGDI(), e.Bounds.FromGDI(), NodeExplorer.BackColor.FromGDI(), NodeExplorer.ForeColor.FromGDI());
			args.CurrentScale = currentScale;
			args.CurrentMapScale = currentMapScale;
			// The current scale marker is highlighted only on the area's own row.
			args.HighlightCurrentScale = ltNode.Item == ga;

			List<MapScaleRange> list = new List<MapScaleRange>();
			// The painter receives the same list object, so the ranges added below are the ones it
			// draws.
			args.Ranges = list;

			var item = ltNode.Item;
			if (item != null)
			{
				if (item is WindowlessComponent)
				{
					GetRangesRecursive(scaleSetup, list, (WindowlessComponent)item);
				}
				else if (item is StyleNode.StyleComponent)
				{
					StyleNode.StyleComponent styleComponent = (StyleNode.StyleComponent)item;
					list.Add(styleComponent.Style.GetMapScaleRange());
				}
				else if (item is StyleGroupNode.GroupComponent)
				{
					GetRangesRecursive(scaleSetup, list, ((StyleGroupNode.GroupComponent)item).Parent, ((StyleGroupNode.GroupComponent)item).Category);
				}
			}

			// Items that stand for several ranges (components with scale-dependent styles, style
			// groups, compound layers) are drawn in the multiple-range color.
			if ((item is WindowlessComponent && item is IHasScaleDependentStyles && ((IHasScaleDependentStyles)item).HasScaleDependentStyles()) ||
				(item is StyleGroupNode.GroupComponent || item is CompoundLayer))
			{
				args.ColorSingle = args.ColorMultiple;
			}

			// An expanded multi-range row with children draws no ranges, because each child row
			// draws its own.
			if (args.ColorSingle == args.ColorMultiple && ltNode.Node.Expanded && ltNode.Node.Children > 0)
			{
				list.Clear();
			}

			// Border framing: the area row gets a left border, plus a right one when it shows no
			// children; otherwise the last visible row below the area closes the frame on the
			// right.
			if (item is GeographicArea)
			{
				if (ltNode.Node.Collapsed || ltNode.Node.Children == 0)
				{
					args.PaintBorderMode = PaintBorderMode.LeftRight;
				}
				else
				{
					args.PaintBorderMode = PaintBorderMode.Left;
				}
			}
			else
			{
				if (IsLastMapItem(ltNode, ga))
				{
					args.PaintBorderMode = PaintBorderMode.Right;
				}
			}



			MaßstabsbereichPainter.DrawMaßstabsbereich(args);

			if (focusedCell)
			{
				Rectangle rc = e.Bounds;
				// Inset by 2 pixels horizontally so the focus rectangle stays inside the left
				// separator line.
				rc.Inflate(-2, 0);
				ControlPaint.DrawFocusRectangle(e.Graphics, rc);
			}
		}

		/// <summary>
		/// True when no visible row follows this one inside the area: the node must be collapsed or
		/// childless, and every node on the way up to the area must be the last of its siblings.
		/// Reaching the area, or running out of parents, gives true.
		/// </summary>
		private bool IsLastMapItem(LTComponentNode node, GeographicArea ga)
		{
			// The body returns on its first pass, so this behaves as a single test.
			while (node.Node.Expanded && node.Node.Children > 0)
			{
				return false;
			}

			// Jetzt weiter nach oben bis zur Karte hangeln
			do
			{
				if (node.Item == ga)
				{
					return true;
				}
				// Sibling identity is decided by comparing grid node Keys.
				if ((node.Node.LastSibling as Node).Key != node.Node.Key)
				{
					return false;
				}
				node = node.Node.Parent.LTNode();
			} while (node != null);

			return true;
		}

		public static Cursor CursorColResize
		{
			get
			{
				if (_CursorColResize != null)
				{
					return _CursorColResize;
				}
				// Built once from the ResizeCol resource bytes and kept in the static field for
				// later calls.
				_CursorColResize = new Cursor(new MemoryStream(Easymap.Controls.Properties.Resources.ResizeCol));
				return _CursorColResize;
			}
		}

		/// <summary>
		/// Clears all drag and press state; _IsActiveCell and _LastTooltipPosition are not touched.
		/// </summary>
		protected void ResetMouseDown()
		{
			_PtMouseDown = Point.Empty;
			_PtLabelMouseDown = Point.Empty;
			_PtCurrentScaleDown = Point.Empty;
			_LastMovePt = Point.Empty;
			_LastMoveScaleMode = MoveScaleMode.None;
			_PtColResize = Point.Empty;
			_LastSplitterPt = -1;
		}

		public override void HandleMouseDown(HitTestInfo hitTest, BeforeMouseDownEventArgs mouse)
		{
			// Cleared first so state from an earlier gesture can't turn this press into a drag.
			ResetMouseDown();

			Column col = Grid.Cols[ColIndex];
			Row row = Grid.Rows[hitTest.Row];
			LTComponentNode ltNode = row.LTNode();
			if (ltNode == null)
			{
				return;
			}

			var scaleFactor = Grid.GetAutoScaleFactor();



			// Width of the column-resize grab zone, scaled by the grid's auto-scale factor.
			float dx = SystemInformation.VerticalResizeBorderThickness * scaleFactor.Width;

			_IsActiveCell = Grid.Row == hitTest.Row && Grid.Col == ColIndex;

			Rectangle boundsCell = Grid.GetCellDisplayRect(hitTest.Row, ColIndex);

			if (hitTest.Type == HitTestTypeEnum.Cell)
			{
				if (mouse.Button == MouseButtons.Left)
				{
					Point ptCell = PointToCell(row, col, mouse.Location());

					_PtMouseDown = mouse.Location();

					// The bar is the cell inset by 5 pixels on each side; move and up use the same
					// inset so percentages agree. Example: cell X=100, Width=200 gives bar X=105,
					// Width=190.
					Rectangle bounds = boundsCell;
					bounds.X += 5;
					bounds.Width -= 10;

					{
						// Grab zone just left of the bar: with bar X=105 and dx=4, x must be above
						// 100 and below 104, i.e. 101 to 103.
						if (_PtMouseDown.X > (bounds.X - dx - 1) && _PtMouseDown.X < bounds.X - 1)
						{
							if (Grid.Cursor != CursorColResize)
							{
								Grid.Cursor = CursorColResize;
							}
							_PtColResize = mouse.Location();
							// Capturing routes the following move and up events to this cell even
							// when the pointer leaves it.
							CaptureCell(hitTest.Row, ColIndex);
							return;
						}

						if (ptCell.X > 0 && ptCell.X < boundsCell.Width && ptCell.Y > 0)
						{
							// A negative row height means the row uses the grid's default size.
							if (ptCell.Y < (row.Height < 0 ? Grid.Rows.DefaultSize : row.Height))
							{
								_PtLabelMouseDown = mouse.Location();
								// The press is captured even if no drag starts, so a later click
								// or double click can be matched to it.
								CaptureCell(hitTest.Row, ColIndex);

								MapScale scale = ltNode.GetMapScale();
								if (scale == null)
								{
									return;
								}

								MapScaleRange simpleVisibility;
								if (ltNode.Item is GeographicArea)
								{
									GeographicArea ga = (GeographicArea)ltNode.Item;
									double currentScale = GetCurrentScale(ga);
									// On the area row, a press within 4 pixels of the current
									// display scale marker starts a marker drag with
									// MoveScaleMode.None.
									if (HitsCurrentScale(scale, bounds, (int)currentScale, new Point(hitTest.X, hitTest.Y)))
									{
										_PtCurrentScaleDown = mouse.Location();
										_LastMovePt = Point.Empty;
									}
									else
									{
										_PtCurrentScaleDown = Point.Empty;
									}
								}

								simpleVisibility = GetScaleBoundsForItem(ltNode);
								if (simpleVisibility != null)
								{
									// Fraction across the bar: with bar X=105, Width=190 and
									// hitTest.X=200, percent is 0.5.
									double percent = (double)(hitTest.X - bounds.X) / (double)bounds.Width;
									int scaleHit = scale.GetScaleFromPercent(percent);
									// Grabbing the max-denominator edge sets mode Max, the
									// min-denominator edge sets Min; interior or missing hits
									// start no drag.
									switch (HitsMapScaleRange(scale, bounds, scaleHit, simpleVisibility, new Point(hitTest.X, hitTest.Y)))
									{
										case MapScaleRangeHitMode.Left:
											// Edges can only be dragged on selected nodes;
											// otherwise the press stays a plain label press.
											if (!NodeExplorer.SelectedNodes.Contains(ltNode))
											{
												return;
											}
											_PtCurrentScaleDown = mouse.Location();
											_LastMovePt = Point.Empty;
											_LastMoveScaleMode = MoveScaleMode.Max;
											break;
										case MapScaleRangeHitMode.Right:
											if (!NodeExplorer.SelectedNodes.Contains(ltNode))
											{
												return;
											}
											_PtCurrentScaleDown = mouse.Location();
											_LastMovePt = Point.Empty;
											_LastMoveScaleMode = MoveScaleMode.Min;
											break;
									}
								}
							}
						}
					}
				}

				// A right press only records the location and captures the cell, so
				// HandleMouseClick can open scale properties.
				if (mouse.Button == MouseButtons.Right)
				{
					Point ptCell = PointToCell(row, col, mouse.Location());

					_PtMouseDown = mouse.Location();

					{
						if (ptCell.X > 0 && ptCell.X < boundsCell.Width && ptCell.Y > 0)
						{
							if (ptCell.Y < (row.Height < 0 ? Grid.Rows.DefaultSize : row.Height))
							{
								_PtLabelMouseDown = mouse.Location();
								CaptureCell(hitTest.Row, ColIndex);
							}
						}
					}
				}
			}
		}

		public override void HandleMouseUp(HitTestInfo hitTest, MouseEventArgs mouse)
		{
			// Captured row and column are read before the capture is released.
			int capturedRow = CapturedRow;
			int capturedCol = CapturedCol;
			CaptureCell(-1, -1);
			// Without a capture there was no press in this column to finish.
			if (capturedRow < 0 || capturedCol < 0)
			{
				return;
			}

			Column col = Grid.Cols[capturedCol];
			Row row = Grid.Rows[capturedRow];

			LTComponentNode ltNode = row.LTNode();
			if (ltNode == null)
			{
				return;
			}

			_IsActiveCell = Grid.Row == hitTest.Row && Grid.Col == ColIndex;

			Rectangle boundsCell = Grid.GetCellDisplayRect(capturedRow, ColIndex);

			// Finishing a column resize: the width of the column at index Grid.Cols.Fixed changes
			// by the horizontal mouse travel, e.g. press at 102 and release at 152 widens it by
			// 50.
			if (!_PtColResize.IsEmpty)
			{
				Point ptColParent = _PtColResize;
				_PtColResize = Point.Empty;
				if (Grid.Cursor == CursorColResize)
				{
					Grid.Cursor = Cursors.Default;
				}

				// -1 ends the splitter tracking and refreshes the grid.
				DrawSplitterLine(-1);

				int diff = mouse.Location.X - ptColParent.X;

				var boundsFixed = Grid.GetCellDisplayRect(hitTest.Row, Grid.Cols.Fixed);
				Grid.Cols[Grid.Cols.Fixed].Width = boundsFixed.Width + diff;

				Grid.Invalidate();

				return;
			}

			// Finishing a scale marker or range edge drag.
			if (!_PtCurrentScaleDown.IsEmpty)
			{
				if (Grid.Cursor == Cursors.VSplit)
				{
					Grid.Cursor = Cursors.Default;
				}

				Rectangle clip = Grid.RectangleToScreen(Grid.ClientRectangle);

				DrawSplitterLine(-1);


				Rectangle bounds = boundsCell;
				bounds.X += 5;
				bounds.Width -= 10;

				// Clamped to the bar so a release outside it maps to percent 0 or 1.
				int pos = mouse.Location.X - bounds.X;
				if (pos < 0)
				{
					pos = 0;
				}
				if (pos > bounds.Width)
				{
					pos = bounds.Width;
				}

				double percent = (double)pos / (double)bounds.Width;

				MapScale scale = ltNode.GetMapScale();
				// The mode is copied before the drag state is cleared below.
				var moveScaleMode = _LastMoveScaleMode;

				// Drag state and tooltip are cleared before the null check, so the drag ends even
				// when no scale is available.
				_PtCurrentScaleDown = Point.Empty;
				_LastMoveScaleMode = MoveScaleMode.None;
				NodeExplorer.HideToolTip();
				Grid.Invalidate();
				if (scale == null)
				{
					return;
				}

				int newScale = scale.GetScaleFromPercent(percent);

				// The area row reports a new current scale; other rows report a new range edge in
				// the mode chosen at mouse down.
				if (ltNode.Item is GeographicArea)
				{
					Host.OnScaleChanged(new ScaleChangedArgs()
					{
						Node = ltNode,
						NewScale = newScale,
						Mode = MoveScaleMode.None
					});
				}
				else
				{
					MapScaleRange visibility = GetScaleBoundsForItem(ltNode);
					if (visibility != null)
					{
						Host.OnScaleChanged(new ScaleChangedArgs()
						{
							Node = ltNode,
							NewScale = newScale,
							Mode = moveScaleMode
						});
					}
				}
			}
		}

		public override void HandleDoubleClick(HitTestInfo hitTest, BeforeMouseDownEventArgs mouse)
		{
			// Grid default double-click handling is always suppressed for this column.
			mouse.Cancel = true;

			// Ignored while a scale drag is pending.
			if (!_PtCurrentScaleDown.IsEmpty)
			{
				return;
			}

			// Accepted only within 6 pixels of the press location recorded in HandleMouseDown.
			if (_PtLabelMouseDown.Distance(mouse.Location()) <= 6)
			{
				Column col = Grid.Cols[ColIndex];
				Row row = Grid.Rows[hitTest.Row];
				LTComponentNode ltNode = row.LTNode();
				if (ltNode == null)
				{
					return;
				}

				Host.OnNodeDubbleClick(ltNode);
				return;
			}
		}

		public override void HandleMouseClick(HitTestInfo hitTest, MouseEventArgs mouse)
		{
			// Without any capturing handler the click is ignored.
			if (NodeExplorer.CaptureNodeHandler == null)
			{
				return;
			}

			int row = CapturedRow;
			int col = CapturedCol;


			Column colCell = Grid.Cols[ColIndex];

			Row rowCell = Grid.Rows[hitTest.Row];
			LTComponentNode ltNode = rowCell.LTNode();
			if (ltNode == null)
			{
				return;
			}
			Keys keyData = Control.ModifierKeys;

			// The click must be in the captured cell of this column, and not part of a scale drag.
			if (col != ColIndex || row != hitTest.Row || !_PtCurrentScaleDown.IsEmpty)
			{
				return;
			}

			Rectangle boundsCell = Grid.GetCellDisplayRect(hitTest.Row, ColIndex);

			Point ptEffective = mouse.Location;

			if (hitTest.Type == HitTestTypeEnum.Cell)
			{
				if (mouse.Button == MouseButtons.Left)
				{
					Point ptCell = PointToCell(rowCell, colCell, ptEffective);

					if (ptCell.X > 0 && ptCell.X < boundsCell.Width && ptCell.Y > 0)
					{
						// Left click near the press location selects the node.
						if (ptCell.Y < (rowCell.Height < 0 ? Grid.Rows.DefaultSize : rowCell.Height) && ptEffective.Distance(_PtLabelMouseDown) <= 6)
						{
							Host.OnSelectNode(ltNode);
						}
					}
				}
				if (mouse.Button == MouseButtons.Right)
				{
					Point ptCell = PointToCell(rowCell, colCell, ptEffective);

					if (ptCell.X > 0 && ptCell.X < boundsCell.Width && ptCell.Y > 0)
					{
						if (ptCell.Y < (rowCell.Height < 0 ? Grid.Rows.DefaultSize : rowCell.Height) && ptEffective.Distance(_PtLabelMouseDown) <= 6)
						{
							// Right click near the press location selects the cell, repaints, and
							// opens scale properties at the pointer.
							Grid.Select(hitTest.Row, ColIndex, false);
							int y = Grid.Row;
							Grid.Invalidate();
							Host.OnScaleProperties(ptEffective, ltNode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts the scale to a percent and then to a pixel offset, and compares it with the
		/// point's x offset from the bar's left edge; a hit needs them less than 4 pixels apart.
		/// Points at or left of the left edge (offset below 1) never hit.
		/// </summary>
		private bool HitsCurrentScale(MapScale scale, Rectangle boundsCell, int currentScale, Point ptTest)
		{
			double currentScalePercent = scale.GetPercentFromScale(currentScale);
			int pixelY = PercentToPixel(boundsCell, currentScalePercent);

			int diff = ptTest.X - boundsCell.X;
			if (diff < 1)
			{
				return false;
			}
			int dist = pixelY.Distance(diff);
			return dist < 4;
		}

		/// <summary>
		/// Edges are tested before the interior, and the max edge before the min edge, so a point
		/// near both counts as Left. Interior needs currentScale strictly between the range's min
		/// and max.
		/// </summary>
		private MapScaleRangeHitMode HitsMapScaleRange(MapScale scale, Rectangle bounds, int currentScale, MapScaleRange range, Point ptTest)
		{
			if (HitsCurrentScale(scale, bounds, range.ScaleDenominatorMax, ptTest))
			{
				return MapScaleRangeHitMode.Left;
			}
			if (HitsCurrentScale(scale, bounds, range.ScaleDenominatorMin, ptTest))
			{
				return MapScaleRangeHitMode.Right;
			}
			if (currentScale > range.ScaleDenominatorMin && currentScale < range.ScaleDenominatorMax)
			{
				return MapScaleRangeHitMode.Interior;
			}
			return MapScaleRangeHitMode.None;
		}

		private MapScaleRange GetScaleBoundsForItem(LTComponentNode node)
		{
			if (node == null)
			{
				return null;
			}

			return node.GetScaleRange();
		}

		/// <summary>
		/// Records px as the splitter position. The grid is refreshed when no earlier position was
		/// recorded and again when px is negative, which also leaves -1 as the recorded position.
		/// </summary>
		private void DrawSplitterLine(int px)
		{
			Rectangle clip = Grid.RectangleToScreen(Grid.ClientRectangle);
			Point ptSplitBematg = Point.Empty;
			if (_LastSplitterPt > -1)
			{
				ptSplitBematg = Grid.PointToScreen(new Point(_LastSplitterPt, 0));
				_LastSplitterPt = -1;
			}
			else
			{
				Grid.Refresh();
			}

			_LastSplitterPt = px;
			if (px < 0)
			{
				Grid.Refresh();
				return;
			}


			ptSplitBematg = Grid.PointToScreen(new Point(_LastSplitterPt, 0));
		}

		/// <summary>
		/// Drives both hover feedback and active drags; while a cell is captured, the captured row
		/// and column are used instead of the hit-tested ones, so a drag continues outside its
		/// cell.
		/// </summary>
		public override void HandleMouseMove(HitTestInfo hitTest, MouseEventArgs mouse)
		{
			Keys keyData = Control.ModifierKeys;
			int row = CapturedRow;
			int col = CapturedCol;

			Row rowCell = Grid.Rows[row >= 0 ? row : hitTest.Row];
			LTComponentNode ltNode = rowCell.LTNode();
			if (ltNode == null)
			{
				return;
			}

			var scaleFactor = Grid.GetAutoScaleFactor();

			float dx = SystemInformation.VerticalResizeBorderThickness * scaleFactor.Width;


			Column colCell = Grid.Cols[col >= 0 ? col : hitTest.Column];

			Rectangle boundsCell = Grid.GetCellDisplayRect(row >= 0 ? row : hitTest.Row, col >= 0 ? col : hitTest.Column);
			Rectangle bounds = boundsCell;
			bounds.X += 5;
			bounds.Width -= 10;

			MapScale scale = ltNode.GetMapScale();

			Point ptMove = mouse.Location;

			if (!_PtCurrentScaleDown.IsEmpty)
			{
				// Capture was lost, so the marker drag is abandoned.
				if (row < 0 || col < 0)
				{
					_PtCurrentScaleDown = Point.Empty;
					return;
				}
				if (Grid.Cursor != Cursors.VSplit)
				{
					Grid.Cursor = Cursors.VSplit;
				}

				// The splitter position is clamped to the bar.
				Point newLocation = mouse.Location;
				if (newLocation.X < bounds.X)
				{
					newLocation.X = bounds.X;
				}
				if (newLocation.X > bounds.Right)
				{
					newLocation.X = bounds.Right;
				}

				DrawSplitterLine(newLocation.X);

				// Tooltips are refreshed only when the pointer moved more than 1 pixel since the
				// last one.
				if (_LastTooltipPosition.Distance(ptMove) > 1)
				{
					_LastTooltipPosition = ptMove;

					double percent = (double)(hitTest.X - bounds.X) / (double)bounds.Width;
					int newScale = scale.GetScaleFromPercent(percent);


					Point pointMapScale = new Point(hitTest.Point.X + 10, hitTest.Point.Y + 10);
					string msg = string.Format(NodeExplorer_Resources.TooltipScale, newScale);
					NodeExplorer.ShowToolTip(msg, pointMapScale);
				}

				return;
			}

			if (!_PtColResize.IsEmpty)
			{
				// Capture was lost, so the column resize is abandoned.
				if (row < 0 || col < 0)
				{
					_PtColResize = Point.Empty;
					return;
				}
				if (Grid.Cursor != CursorColResize)
				{
					Grid.Cursor = CursorColResize;
				}
				Point newLocation = mouse.Location;

				DrawSplitterLine(newLocation.X);

				return;
			}

			// Hover without buttons: cursor and tooltip feedback only.
			if (mouse.Button == MouseButtons.None)
			{
				// Same grab zone as in HandleMouseDown.
				if (mouse.Location.X > bounds.X - dx - 1 && mouse.Location.X < bounds.X - 1)
				{
					{
						if (Grid.Cursor != CursorColResize)
						{
							Grid.Cursor = CursorColResize;
						}
					}
					return;
				}

				// On the area row, the display scale marker gets the VSplit cursor, while the map
				// scale marker only gets a tooltip.
				if (ltNode.Item is GeographicArea)
				{
					GeographicArea ga = (GeographicArea)ltNode.Item;

					double currentScale = GetCurrentScale(ga);
					double currentMapScale = GetCurrentMapScale(ga);

					bool newCursor = false;
					bool newCursor2 = false;
					var drawCurrentScale = HitsCurrentScale(scale, bounds, (int)currentScale, new Point(hitTest.X, hitTest.Y));
					if (drawCurrentScale)
					{
						newCursor = true;
						if (Grid.Cursor != Cursors.VSplit)
						{
							Grid.Cursor = Cursors.VSplit;
						}
					}
					else if (Grid.Cursor == Cursors.VSplit)
					{
						Grid.Cursor = Cursors.Default;
					}

					var drawCurrentMapScale = HitsCurrentScale(scale, bounds, (int)currentMapScale, new Point(hitTest.X, hitTest.Y));
					if (drawCurrentMapScale)
					{
						newCursor2 = true;
					}

					if (_LastTooltipPosition.Distance(ptMove) > 1)
					{
						_LastTooltipPosition = ptMove;
						Point pt = new Point(hitTest.Point.X + 10, hitTest.Point.Y + 10);

						double percent = (double)(hitTest.X - bounds.X) / (double)bounds.Width;

						// If the display marker also lies on a zoom-level boundary of the range
						// under the pointer, the tooltip names that level: the min boundary shows
						// Zoomlevel + 1, the max boundary Zoomlevel.
						if (newCursor)
						{
							var range = scale.GetRangeFromPercent(percent);
							string msg = string.Format(NodeExplorer_Resources.TooltipCurrentScale, currentScale);

							if (HitsCurrentScale(scale, bounds, range.ScaleDenominatorMin, new Point(hitTest.X, hitTest.Y)))
							{
								msg = string.Format(NodeExplorer_Resources.TooltipZoomstufe, range.Zoomlevel + 1, currentScale);
							}
							else if (HitsCurrentScale(scale, bounds, range.ScaleDenominatorMax, new Point(hitTest.X, hitTest.Y)))
							{
								msg = string.Format(NodeExplorer_Resources.TooltipZoomstufe, range.Zoomlevel, currentScale);
							}
							NodeExplorer.ShowToolTip(msg, pt);
							return;
						}
						else if (newCursor2)
						{
							string msg = string.Format(NodeExplorer_Resources.TooltipCurrentMapScale, currentMapScale);

							NodeExplorer.ShowToolTip(msg, pt);
							return;
						}
						else if (hitTest.X >= bounds.X && hitTest.X <= bounds.Right)
						{
							int newScale = scale.GetScaleFromPercent(percent);
							var range = scale.GetRangeFromPercent(percent);

							string msg = String.Empty;
							if (range != null)
							{
								if (HitsCurrentScale(scale, bounds, range.ScaleDenominatorMin, new Point(hitTest.X, hitTest.Y)))
								{
									msg = string.Format(NodeExplorer_Resources.TooltipZoomstufe, range.Zoomlevel + 1, range.ScaleDenominatorMin);
								}
								else if (HitsCurrentScale(scale, bounds, range.ScaleDenominatorMax, new Point(hitTest.X, hitTest.Y)))
								{
									msg = string.Format(NodeExplorer_Resources.TooltipZoomstufe, range.Zoomlevel, range.ScaleDenominatorMax);
								}
							}
							if (String.IsNullOrEmpty(msg))
							{
								msg = string.Format(NodeExplorer_Resources.TooltipScale, newScale);
							}
							if (!String.IsNullOrEmpty(msg))
							{
								NodeExplorer.ShowToolTip(msg, pt);
							}
						}
					}
					return;
				}

				// Other rows: edges show VSplit only for selected nodes, matching the rule in
				// HandleMouseDown.
				var simpleVisibility = GetScaleBoundsForItem(ltNode);
				if (simpleVisibility != null)
				{
					double percent = (double)(hitTest.X - bounds.X) / (double)bounds.Width;
					int newScale = scale.GetScaleFromPercent(percent);
					switch (HitsMapScaleRange(scale, bounds, newScale, simpleVisibility, new Point(hitTest.X, hitTest.Y)))
					{
						case MapScaleRangeHitMode.Left:
						case MapScaleRangeHitMode.Right:
							if (NodeExplorer.SelectedNodes.Contains(ltNode))
							{
								if (Grid.Cursor != Cursors.VSplit)
								{
									Grid.Cursor = Cursors.VSplit;
								}
							}
							break;
						case MapScaleRangeHitMode.Interior:
							if (_LastTooltipPosition.Distance(ptMove) > 1)
							{
								_LastTooltipPosition = ptMove;
								Point pt = new Point(hitTest.Point.X + 10, hitTest.Point.Y + 10);

								// maxRange is the zoom range containing the item's min
								// denominator, minRange the one containing its max denominator.
								var maxRange = scale.GetRangeFromPercent(scale.GetPercentFromScale(simpleVisibility.ScaleDenominatorMin));
								var minRange = scale.GetRangeFromPercent(scale.GetPercentFromScale(simpleVisibility.ScaleDenominatorMax));

								int minZoom = 0;
								int maxZoom = 0;

								// Zoom levels are given only when both ranges exist and differ;
								// the upper level gets +1 unless the item's max denominator
								// reaches that zoom range's max.
								if (minRange != null && maxRange != null && minRange != maxRange)
								{
									minZoom = maxRange.Zoomlevel;
									if (simpleVisibility.ScaleDenominatorMax >= minRange.ScaleDenominatorMax)
									{
										maxZoom = minRange.Zoomlevel;
									}
									else
									{
										maxZoom = minRange.Zoomlevel + 1;
									}
								}

								// Prüfen wir auch die Zoomstufe
								string msgScale = simpleVisibility.ScaleDenominatorMax == int.MaxValue ?
									"..." :
									string.Format(NodeExplorer_Resources.ScaleFormat, simpleVisibility.ScaleDenominatorMax);

								string msgScale2 = simpleVisibility.ScaleDenominatorMin <= 0 ?
									"..." :
									string.Format(NodeExplorer_Resources.ScaleFormat, simpleVisibility.ScaleDenominatorMin);

								string msg = string.Format(NodeExplorer_Resources.TooltipRangeMaßstab, msgScale, msgScale2);
								// The zoom level line is appended only when minZoom is above 0.
								if (minZoom > 0)
								{
									msg += "\r\n" + string.Format(NodeExplorer_Resources.TooltipRangeZoomstufe, maxZoom, minZoom);
								}
								NodeExplorer.ShowToolTip(msg, pt);
							}
							if (Grid.Cursor != Cursors.Default)
							{
								Grid.Cursor = Cursors.Default;
							}
							break;
						case MapScaleRangeHitMode.None:
							if (Grid.Cursor != Cursors.Default)
							{
								Grid.Cursor = Cursors.Default;
							}
							NodeExplorer.HideToolTip();
							break;
					}
					return;
				}
			}
			else
			{
				NodeExplorer.HideToolTip();
			}

			// Every path that reaches here ends with the default cursor.
			if (Grid.Cursor != Cursors.Default)
			{
				Grid.Cursor = Cursors.Default;
			}

			_LastMovePt = ptMove;
		}

		public override void HideTooltip()
		{
			NodeExplorer.HideToolTip();
		}

		public override void HandleMouseCellEnter(RowColEventArgs args)
		{
		}

		/// <summary>
		/// Leaving the cell drops the hover cursor and tooltip.
		/// </summary>
		public override void HandleMouseCellLeave(RowColEventArgs args)
		{
			if (Grid.Cursor != Cursors.Default)
			{
				Grid.Cursor = Cursors.Default;
			}
			NodeExplorer.HideToolTip();
		}

		public override void StartEdit(RowColEventArgs e)
		{
			// Cells in this column are never edited in place.
			e.Cancel = true;
		}

		public override void ValidateEdit(ValidateEditEventArgs e)
		{
		}

		public override void SetupEditor(RowColEventArgs e)
		{
		}

		public override void HandleDragOver(HitTestInfo hitTest, DragEventArgs args)
		{
			// Reset to -2 first; it is set to the row only when the host accepts the drag.
			Host.LastDragOverRow = -2;
			LTComponentNode ltNode = null;
			// A negative row means no grid row is under the pointer, so the host gets a null node.
			if (hitTest.Row > -1)
			{
				ltNode = Grid.Rows[hitTest.Row].LTNode();
			}
			Host.OnDragOverNode(args, ltNode);
			if (args.Effect != DragDropEffects.None)
			{
				Host.LastDragOverRow = hitTest.Row;
			}
		}

		public override void HandleDragDrop(HitTestInfo hitTest, DragEventArgs args)
		{
			// The drop ends the drag-over state before the host handles the drop.
			Host.LastDragOverRow = -2;
			LTComponentNode ltNode = null;
			if (hitTest.Row > -1)
			{
				ltNode = Grid.Rows[hitTest.Row].LTNode();
			}
			Host.OnDragDropNode(args, ltNode);
		}

		public override void HandleDragLeave(EventArgs args)
		{
			Host.LastDragOverRow = -2;
		}
	}
}
