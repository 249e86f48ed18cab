/*
 * Merges axis-aligned rectangles into outline polygons by sweeping them from top to bottom.
 * GetUnified sorts the rects by top edge. Each rect either starts a new intermediate polygon or
 * stacks under an active one whose current bottom equals its top and whose last row it overlaps;
 * when a rect spans several such polygons, they are joined. When the sweep reaches a new top,
 * polygons ending above it are closed and spliced, where possible, into a polygon with a
 * horizontal edge at their top. Each polygon is returned as a point array without vertical
 * midpoints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.ImportExport.Export.ImageFormat
{
	public class RectUnion
	{
		/// <summary>
		/// Holds an outline as an open chain: bottom-left corner, up the left side, across the top,
		/// down the right side to the bottom-right corner, with the bottom edge implied. A rect at
		/// (0,0) sized 10x5 gives (0,5),(0,0),(10,0),(10,5).
		/// </summary>
		[DebuggerDisplay("Count={CurrentPoints.Count}, CurrentLeft={CurrentLeft}, CurrentRight={CurrentRight}, CurrentBottom={CurrentBottom}")]
		private class Zwischenpoly
		{
			public LinkedList<PointF> CurrentPoints = new LinkedList<PointF>();

			/// <summary>
			/// Left, right and bottom describe only the rect added last, not the polygon's full
			/// extent, so CanAddRect tests the next row against that last row alone.
			/// </summary>
			public float CurrentBottom;

			public float CurrentLeft;

			public float CurrentRight;

			/// <summary>
			/// TopLeft and TopRight are the first rect's top corners; they stay fixed, and Add uses
			/// them to read this polygon's top edge and to split its chain when splicing it
			/// elsewhere.
			/// </summary>
			public LinkedListNode<PointF> TopLeft;

			public LinkedListNode<PointF> TopRight;

			public RectangleF BoundingBox = RectangleF.EmptyGstv;

			public Zwischenpoly(RectangleF frt)
			{
				CurrentPoints.AddLast(frt.BottomLeft());
				TopLeft = CurrentPoints.AddLast(frt.GetTopLeft());
				TopRight = CurrentPoints.AddLast(frt.TopRight());
				CurrentPoints.AddLast(frt.GetBottomRight());
				CurrentBottom = frt.Bottom;
				CurrentLeft = frt.Left;
				CurrentRight = frt.Right;
			}

			/// <summary>
			/// Yields the first and last points, plus each point between them unless its
			/// predecessor and successor share its X. The decision on point k-1 is made while the
			/// loop is at point k. Example: (0,10),(0,5),(0,0) drops (0,5); horizontal runs are
			/// kept.
			/// </summary>
			private IEnumerable<PointF> GetRelevants()
			{
				PointF ptVV = PointF.Empty;
				PointF ptV = PointF.Empty;
				int n = 0;
				foreach (var pt in CurrentPoints)
				{
					if (n == 0)
					{
						yield return pt;
					}

					if (n++ >= 2)
					{
						var andere = (ptV.X == ptVV.X) && ptV.X == pt.X;
						if (!andere)
						{
							yield return ptV;
						}
					}

					if (n == CurrentPoints.Count)
					{
						yield return pt;
					}

					ptVV = ptV;
					ptV = pt;
				}
			}

			public PointF[] ToPointArray()
			{
				return GetRelevants().ToArray();
			}

			/// <summary>
			/// Puts the new top-left and then the bottom-left at the front, and the top-right and
			/// bottom-right at the back, so the chain still starts and ends at bottom corners.
			/// Stacking (2,5,6,5) under (0,0,10,5) gives
			/// (2,10),(2,5),(0,5),(0,0),(10,0),(10,5),(8,5),(8,10), with left 2, right 8 and bottom
			/// 10.
			/// </summary>
			public void AddRect(RectangleF frt)
			{
				CurrentPoints.AddFirst(frt.GetTopLeft());
				CurrentPoints.AddFirst(frt.BottomLeft());
				CurrentLeft = frt.Left;
				CurrentPoints.AddLast(frt.TopRight());
				CurrentPoints.AddLast(frt.GetBottomRight());
				CurrentRight = frt.Right;
				CurrentBottom = frt.Bottom;

				BoundingBox.Insert(frt);
				Check();
			}

			/// <summary>
			/// The top must equal CurrentBottom exactly; an x-span that merely touches, with Right
			/// equal to CurrentLeft, still qualifies.
			/// </summary>
			public bool CanAddRect(RectangleF frt)
			{
				if (CurrentPoints.Count == 0)
				{
					return false;
				}

				if (frt.Top != CurrentBottom)
				{
					return false;
				}

				if (frt.Right < CurrentLeft)
				{
					return false;
				}

				if (frt.Left > CurrentRight)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Copies zp's whole chain, in order, ahead of the second-to-last node; right after
			/// AddRect, the last two nodes are the new rect's top-right and bottom-right corners.
			/// Chains shorter than four points are left unchanged.
			/// </summary>
			public void AddBeforeVorletzte(Zwischenpoly zp)
			{
				if (CurrentPoints.Count < 4)
				{
					return;
				}

				Check();

				var lln = CurrentPoints.Last.Previous;
				foreach (var pt in zp.CurrentPoints)
				{
					CurrentPoints.AddBefore(lln, pt);
				}
				BoundingBox.Insert(zp.BoundingBox);
				Check();
			}

			private void Check()
			{
			}

			/// <summary>
			/// True when x lies in the closed interval between a and b in either order; Zw(3, 5, 1)
			/// and Zw(5, 5, 1) are both true.
			/// </summary>
			private static bool Zw(float x, float a, float b)
			{
				return a <= x && x <= b
					|| (b <= x && x <= a);
			}

			/// <summary>
			/// Finds the first pair of consecutive points lying at zp's top Y whose x-span overlaps
			/// zp's top edge, and splices zp's outline between them. Returns false when zp is this
			/// polygon or no such edge exists.
			/// </summary>
			public bool Add(Zwischenpoly zp)
			{
				if (ReferenceEquals(zp, this))
				{
					return false;
				}

				var s = zp.TopLeft.Value.Y;
				var sx1 = zp.TopLeft.Value.X;
				var sx2 = zp.TopRight.Value.X;

				var pPrev = PointF.Empty;
				var node = CurrentPoints.First;
				while (node != null)
				{
					var pt = node.Value;

					var currentNode = node;

					var ptPrev = pPrev;
					pPrev = pt;
					var ptHier = currentNode;
					var ptDavor = currentNode.Previous;

					node = node.Next;

					if (pt.Y != s)
					{
						continue;
					}

					if (ptPrev.Y != s)
					{
						continue;
					}

					var x1 = pt.X;
					var x2 = ptPrev.X;

					var sameX1 = Zw(sx1, x1, x2) 
						|| Zw(sx2, x1, x2) 
						|| Zw(x1, sx1, sx2) 
						|| Zw(x2, sx1, sx2);
					if (!sameX1)
					{
						continue;
					}

					// The splice follows this edge's direction: one branch inserts TopLeft back to
					// First, then Last back to TopRight; the other inserts TopRight forward to
					// Last, then First to TopLeft.
					var andere = (x1 < x2) ^ (sx1 < sx2);
					if (andere)
					{
						Check();

						var ptaiter = zp.CurrentPoints.First;
						for (; ptaiter != null; ptaiter = ptaiter.Next)
						{
							// Repeated AddAfter on the same anchor reverses the inserted order,
							// while AddBefore keeps it.
							CurrentPoints.AddAfter(ptDavor, ptaiter.Value);
							if (ptaiter == zp.TopLeft)
							{
								break;
							}
						}

						ptaiter = zp.CurrentPoints.Last;
						for (; ptaiter != null; ptaiter = ptaiter.Previous)
						{
							CurrentPoints.AddBefore(ptHier, ptaiter.Value);
							if (ptaiter == zp.TopRight)
							{
								break;
							}
						}

						BoundingBox.Insert(zp.BoundingBox);
						Check();

						return true;
					}

					Check();

					var ptaiter2 = zp.CurrentPoints.First;
					for (; ptaiter2 != null; ptaiter2 = ptaiter2.Next)
					{
						CurrentPoints.AddBefore(ptHier, ptaiter2.Value);
						if (ptaiter2 == zp.TopLeft)
						{
							break;
						}
					}

					ptaiter2 = zp.CurrentPoints.Last;
					for (; ptaiter2 != null; ptaiter2 = ptaiter2.Previous)
					{
						CurrentPoints.AddAfter(ptDavor, ptaiter2.Value);
						if (ptaiter2 == zp.TopRight)
						{
							break;
						}
					}

					BoundingBox.Insert(zp.BoundingBox);
					Check();
					return true;
				}

				return false;
			}

			/// <summary>
			/// Stays active while CurrentBottom is at least y, so a rect starting exactly at the
			/// bottom can still stack.
			/// </summary>
			public bool IsAktivAt(float y)
			{
				return CurrentBottom >= y;
			}

			public static int CmpLeft(Zwischenpoly z1, Zwischenpoly z2)
			{
				return z1.CurrentLeft.CompareTo(z2.CurrentLeft);
			}
		}

		/// <summary>
		/// Top edge ascending; among equal tops, the negated comparison puts wider rects first.
		/// </summary>
		private static int CmpRect(RectangleF r1, RectangleF r2)
		{
			var cmp = r1.Y.CompareTo(r2.Y);
			if (cmp != 0)
			{
				return cmp;
			}

			return -r1.Width.CompareTo(r2.Width);
		}

		/// <summary>
		/// The snapshot of both lists is taken before removal. Each finished polygon becomes a
		/// separate closed one only if no polygon in it accepts the splice.
		/// </summary>
		private static void PolygoneAbschliessen(float currentY, List<Zwischenpoly> zwischenpoliesAktiv, List<Zwischenpoly> zwischenpoliesAbgeschlossen)
		{
			var finished = new List<Zwischenpoly>();
			var abgeschlossene = zwischenpoliesAktiv.Union(zwischenpoliesAbgeschlossen).ToArray();
			// Walks backwards so that RemoveAt doesn't shift indices still to be visited.
			for (var i = zwischenpoliesAktiv.Count - 1; i >= 0; i--)
			{
				if (!zwischenpoliesAktiv[i].IsAktivAt(currentY))
				{
					finished.Add(zwischenpoliesAktiv[i]);
					zwischenpoliesAktiv.RemoveAt(i);
				}
			}

			foreach (var zw in finished)
			{
				var added = false;
				foreach (var az in abgeschlossene)
				{
					if (az.Add(zw))
					{
						added = true;
						break;
					}
				}
				if (!added)
				{
					zwischenpoliesAbgeschlossen.Add(zw);
				}
			}
		}

		public static IEnumerable<PointF[]> GetUnified(IEnumerable<RectangleF> rects)
		{
			var zwischenpoliesAktiv = new List<Zwischenpoly>();
			var zwischenpoliesAbgeschlossen = new List<Zwischenpoly>();

			var sorted = new List<RectangleF>(rects);
			sorted.Sort(CmpRect);
			// Starting at float.MaxValue makes the first rect trigger a close pass over two empty
			// lists.
			var currentY = float.MaxValue;
			foreach (var frt in sorted)
			{
				if (frt.Y != currentY)
				{
					PolygoneAbschliessen(frt.Y, zwischenpoliesAktiv, zwischenpoliesAbgeschlossen);
				}
				currentY = frt.Y;

				var canAdds = new List<Zwischenpoly>();
				foreach (var zwischenPoly in zwischenpoliesAktiv)
				{
					if (zwischenPoly.CanAddRect(frt))
					{
						canAdds.Add(zwischenPoly);
					}
				}

				if (canAdds.Count == 1)
				{
					canAdds[0].AddRect(frt);
				}
				else if (canAdds.Count == 0)
				{
					zwischenpoliesAktiv.Add(new Zwischenpoly(frt));
				}
				else
				{
					// The first candidate's right edge is read before it takes the rect. Each
					// later candidate starting at or beyond the running right edge is spliced in
					// and dropped from the active list. Example: lefts 0 and 6 with rights 4 and 9
					// join, and the running right edge becomes 9.
					canAdds.Sort(Zwischenpoly.CmpLeft);

					var currentRight = float.MinValue;
					Zwischenpoly lastOne = null;
					for (var i = 0; i < canAdds.Count; ++i)
					{
						if (canAdds[i].CurrentLeft < currentRight)
						{
							continue;
						}

						if (i == 0)
						{
							currentRight = canAdds[0].CurrentRight;
							canAdds[0].AddRect(frt);
							lastOne = canAdds[0];
						}
						else if (lastOne != null)
						{
							currentRight = Math.Max(canAdds[i].CurrentRight, currentRight);
							lastOne.AddBeforeVorletzte(canAdds[i]);
							zwischenpoliesAktiv.Remove(canAdds[i]);
						}
					}

					continue;
				}
			}

			PolygoneAbschliessen(float.MaxValue, zwischenpoliesAktiv, zwischenpoliesAbgeschlossen);
			
			// Union removes duplicates by reference; the point arrays are rebuilt on each
			// enumeration.
			return zwischenpoliesAbgeschlossen.Union(zwischenpoliesAktiv).Select(zp => {
				return zp.ToPointArray();
			});
		}
	}
}
