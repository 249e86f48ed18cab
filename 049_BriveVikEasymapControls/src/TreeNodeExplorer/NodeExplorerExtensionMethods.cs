/*
 * Helper extensions for the node explorer. They find the LTComponentNode stored in a grid row's
 * UserData, either from the row or from a tree node through its Row. They also measure distances,
 * read the mouse position from a grid mouse-down event, and move the scale denominator bounds of a
 * scale-dependent style. For float and double scales they clamp the value before handing it to
 * DefaultScaleVisibilityController.ToIntScale. The null checks make node.LTNode() and row.LTNode()
 * return null instead of throwing on a null receiver.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Easymap.Controls.FlexGrid;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Drawing;
using System.Linq;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer {
    public static class NodeExplorerExtensionMethods {
        public static LTComponentNode LTNode(this Row row) {
            if (row == null) {
                return null;
            }
            // The "as" cast yields null when UserData holds anything other than an
            // LTComponentNode, so callers must check the result.
            return row.UserData as LTComponentNode;
        }

        public static LTComponentNode LTNode(this Node node) {
            if (node == null) {
                return null;
            }
            return LTNode(node.Row);
        }

        /// <summary>
        /// This is the larger of the X and Y gaps: (3,5) to (7,6) gives max(4,1) = 4. A point at
        /// the origin counts as empty and yields Int32.MaxValue, so it always loses a nearest-point
        /// comparison.
        /// </summary>
        public static int Distance(this Point pt1, Point pt2) {
            if (pt1.IsEmpty || pt2.IsEmpty) {
                return Int32.MaxValue;
            }
            return Math.Max(Math.Abs(pt1.X - pt2.X), Math.Abs(pt1.Y - pt2.Y));
        }

        public static int Distance(this int x1, int x2) {
            return Math.Abs(x1 - x2);
        }

        public static double Distance(this double x1, double x2) {
            return Math.Abs(x1 - x2);
        }

        /// <summary>
        /// Null args give Point.Empty, which Distance treats as infinitely far away.
        /// </summary>
        public static Point Location(this BeforeMouseDownEventArgs args) {
            if (args == null) {
                return Point.Empty;
            }
            return new Point(args.X, args.Y);
        }

        /// <summary>
        /// When min equals max, newScale widens whichever side it falls on, ignoring mode: with
        /// min=max=5000, 10000 sets max and 2000 sets min. Otherwise mode picks the bound to move,
        /// and the other bound is dragged along so min never exceeds max.
        /// </summary>
        public static void SetScale(this BriveVik.Maps.Providers.SpecialSupports.IScaleDependentStyle style, BriveVik.Maps.Providers.SpecialSupports.MapScale mapScale, MoveScaleMode mode, int newScale) {
            if (style == null) {
                return;
            }
            if (style.ScaleDenominatorMax == style.ScaleDenominatorMin) {
                if (newScale > style.ScaleDenominatorMax) {
                    style.ScaleDenominatorMax = newScale;
                } else {
                    style.ScaleDenominatorMin = newScale;
                }
            } else {
                if (mode == MoveScaleMode.Min) {
                    style.ScaleDenominatorMin = newScale;
                    if (style.ScaleDenominatorMax < style.ScaleDenominatorMin) {
                        style.ScaleDenominatorMax = style.ScaleDenominatorMin;
                    }
                }
                if (mode == MoveScaleMode.Max) {
                    style.ScaleDenominatorMax = newScale;
                    if (style.ScaleDenominatorMin > style.ScaleDenominatorMax) {
                        style.ScaleDenominatorMin = style.ScaleDenominatorMax;
                    }
                }
                // Bounds that reach the map's limits are opened up: max at or above ScaleMax
                // becomes Int32.MaxValue, and min at or below ScaleMin becomes 0. This happens
                // only in this branch.
                if (style.ScaleDenominatorMax >= mapScale.ScaleMax) {
                    style.ScaleDenominatorMax = Int32.MaxValue;
                }
                if (style.ScaleDenominatorMin <= mapScale.ScaleMin) {
                    style.ScaleDenominatorMin = 0;
                }
            }
        }

        /// <summary>
        /// Infinity and NaN become 0, and values outside the int range clamp to its limits. Only
        /// finite in-range values reach the controller's conversion.
        /// </summary>
        public static int ToIntScale(this float scale) {
            if (float.IsInfinity(scale))  return 0;
            if (float.IsNaN(scale)) return 0;
            if (scale > Int32.MaxValue) return Int32.MaxValue;
            if (scale < Int32.MinValue) return Int32.MinValue;
            return BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.ToIntScale(scale);
        }

        public static int ToIntScale(this double scale) {
            if (double.IsInfinity(scale)) return 0;
            if (double.IsNaN(scale)) return 0;
            if (scale > Int32.MaxValue) return Int32.MaxValue;
            if (scale < Int32.MinValue) return Int32.MinValue;
            return BriveVik.WindowlessComponents.Special.Special.Skalierung.DefaultScaleVisibilityController.ToIntScale(scale);
        }

        /// <summary>
        /// Follows Parent links to the topmost node. Null input, or any exception while walking,
        /// yields null, and DebuggerHidden keeps the debugger from stepping in.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public static Node Root(this Node node) {
            try {
                while (node != null) {
                    if (node.Parent == null) {
                        return node;
                    }
                    node = node.Parent;
                }
            } catch {
            }
            return null;
        }

        /// <summary>
        /// Returns null for a null node, because the resulting exception is caught, and also when
        /// the Parent getter throws.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public static Node Parent(this Node node) {
            try {
                return node.Parent;
            } catch {
            }
            return null;
        }
    }
}
