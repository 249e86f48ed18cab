/*
 * Adds convenience methods for any IWindowlessContainer. Reordering calls are passed straight to
 * its Childs collection. The GetChildsIn overloads turn a rectangle into a parallelogram and then
 * into a polygon, and use the default polygon handler. A PaintArgs helper reads the container
 * state on top of the paint stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.WindowlessComponents.Events;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;

namespace BriveVik.WindowlessComponents
{
    public static class WindowlessContainerExtensionMethods
    {
        #region Childs

        public static IEnumerable<WindowlessComponent> ChildsReversed(this IWindowlessContainer container)
        {
            // Last child first, which is also the topmost drawn child and the order the hit tests
            // use.
            return container.Childs.Cast<WindowlessComponent>().Reverse();
        }

        public static void MoveUpChild(this IWindowlessContainer container, WindowlessComponent child)
        {
            container.Childs.MoveUp(child);
        }

        public static void MoveDownChild(this IWindowlessContainer container, WindowlessComponent child)
        {
            container.Childs.MoveDown(child);
        }

        public static void MoveFirstChild(this IWindowlessContainer container, WindowlessComponent child)
        {
            container.Childs.MoveToBegin(child);
        }

        public static void MoveLastChild(this IWindowlessContainer container, WindowlessComponent child)
        {
            container.Childs.MoveToEnd(child);
        }

        public static void MoveChildTo(this IWindowlessContainer container, WindowlessComponent child, Int32 position)
        {
            container.Childs.MoveChildTo(child, position);
        }

        #endregion

        #region GetChildsIn

        public static List<WindowlessComponent> GetChildsIn(this IWindowlessContainer container, PolyPolygonF poly, HitTestAccuracy accuracy)
        {
            // Uses the component-wide CurrentPolygonHandler, so callers do not need to pass one.
            return container.GetChildsIn(WindowlessComponent.CurrentPolygonHandler, poly, accuracy);
        }

        public static List<WindowlessComponent> GetChildsIn(this IWindowlessContainer container, ParallelogramF par, HitTestAccuracy accuracy)
        {
            // The parallelogram's corners form a single polygon for the hit test.
            return container.GetChildsIn(new PolygonF(par.Corners), accuracy);
        }

        /// <summary>
        /// The children in a rectangle, hit-tested simply.
        /// </summary>
        public static List<WindowlessComponent> GetChildsIn(this IWindowlessContainer container, RectangleF rect)
        {
            return container.GetChildsIn(new ParallelogramF(rect), HitTestAccuracy.Simple);
        }
        #endregion

        public static PaintContainerState GetContainerState(this PaintArgs paintArgs)
        {
            // Null args give null. Otherwise the result is the state pushed by the innermost
            // container currently in BeginState.
            if (paintArgs == null) return null;
            return paintArgs.State.Containers.Peek();
        }
    }
}
