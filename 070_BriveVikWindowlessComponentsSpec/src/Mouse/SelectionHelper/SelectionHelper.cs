using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Properties;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;


namespace BriveVik.WindowlessComponents.Special.Mouse.SelectionHelper
{
    /// <summary>
    /// Statische Helferklasse für das Markieren von Objekten.
    /// </summary>
    public static class SelectionHelper
    {
        /// <summary>
        /// Liefert den Selektionsmodus des aktuellen Editors.
        /// </summary>
        /// <returns> Selektionsmodus</returns>
        public static SelectionModes GetSelectionMode()
        {
            // Only Ctrl alone counts as add mode; Ctrl combined with Shift or Alt compares unequal
            // and falls back to replacing the selection.
            bool addMode = Control.ModifierKeys == Keys.Control;
            if (addMode == false)
            {
                return SelectionModes.ReplaceSelection;
            }
            else
            {
                return SelectionModes.AppendSelection;
            }
        }

        /// <summary>
        /// Markiert alle Einzelobjekte in der übergebenen Maske und dessen Selektionsbehandlung.
        /// Das Invalidieren der entsprechenden Bereiche wird veranlasst.
        /// </summary>
        /// <param name="whc"> WindowlessComponent </param>
        /// <param name="maskPix"> PolygonF in Pixelkoordinaten. </param>
        /// <param name="selectionHandler"> Selektionsbehandlung für die übergebene Maske. </param>
        /// <param name="mode"> Selektionsmodus</param>
        /// <returns> Anzahl der tatsächlich markierten Elemente. </returns>
        public static int SelectInPolygon(WindowlessHostControl whc, PolygonF maskPix, WindowlessComponent.GetInPolygonHandler selectionHandler, SelectionModes mode)
        {
            // Passes a null reporter, so no progress events are raised on this path.
            return SelectInPolygon(whc, maskPix, selectionHandler, mode, (IProgressReporterEx)null);
        }

        /// <summary>
        /// Markiert alle Einzelobjekte in der übergebenen Maske und dessen Selektionsbehandlung.
        /// Das Invalidieren der entsprechenden Bereiche wird veranlasst.
        /// </summary>
        /// <param name="whc"> WindowlessComponent </param>
        /// <param name="maskPix"> PolygonF in Pixelkoordinaten. </param>
        /// <param name="selectionHandler"> Selektionsbehandlung für die übergebene Maske. </param>
        /// <param name="mode"> Selektionsmodus</param>
        /// <param name="prex"> ProgressReporter </param>
        /// <returns> Anzahl der tatsächlich markierten Elemente. </returns>
        public static int SelectInPolygon(WindowlessHostControl whc, PolygonF maskPix, WindowlessComponent.GetInPolygonHandler selectionHandler, SelectionModes mode, IProgressReporterEx prex)
        {
            // Wraps the single polygon as a poly-polygon so every overload ends in the same code
            // path.
            return SelectInPolygon(whc, (PolyPolygonF)maskPix, selectionHandler, mode, prex);
        }

        /// <summary>
        /// Markiert alle Einzelobjekte in der übergebenen Maske und dessen Selektionsbehandlung.
        /// Das Invalidieren der entsprechenden Bereiche wird veranlasst.
        /// </summary>
        /// <param name="whc"> WindowlessComponent </param>
        /// <param name="maskPix"> PolygonF in Pixelkoordinaten. </param>
        /// <param name="selectionHandler"> Selektionsbehandlung für die übergebene Maske. </param>
        /// <param name="prex"> ProgressReporter </param>
        /// <returns> Anzahl der tatsächlich markierten Elemente. </returns>
        public static int SelectInPolygon(WindowlessHostControl whc, PolygonF maskPix, WindowlessComponent.GetInPolygonHandler selectionHandler, IProgressReporterEx prex)
        {
            // The mode is read from the keyboard at call time, so Ctrl held down appends instead
            // of replacing.
            return SelectInPolygon(whc, (PolyPolygonF)maskPix, selectionHandler, GetSelectionMode(), prex);
        }

        /// <summary>
        /// Markiert alle Einzelobjekte in der übergebenen Maske und dessen Selektionsbehandlung.
        /// Das Invalidieren der entsprechenden Bereiche wird veranlasst.
        /// </summary>
        /// <param name="whc"> WindowlessComponent </param>
        /// <param name="maskPix"> PolyPolygonF in Pixelkoordinaten. </param>
        /// <param name="selectionHandler"> Selektionsbehandlung für die übergebene Maske. </param>
        /// <param name="mode"> Selektionsmodus</param>
        /// <param name="prex"> ProgressReporter </param>
        /// <returns> Anzahl der tatsächlich markierten Elemente. </returns>
        public static int SelectInPolygon(WindowlessHostControl whc, PolyPolygonF maskPix, WindowlessComponent.GetInPolygonHandler selectionHandler, SelectionModes mode, IProgressReporterEx prex)
        {
            if (whc == null)
            {
                throw new ArgumentNullException("171802072012");
            }
            if (maskPix == null)
            {
                throw new ArgumentNullException("171902072012");
            }
            WindowlessContainer selectionTarget = whc.SelectionTarget;
            if (selectionTarget == null)
            {
                // Without a selection target nothing is selectable; this returns zero rather than
                // throwing.
                return 0;
            }
            Matrix outerInv = selectionTarget.OuterInverseCompositeTransform;
            // The mask arrives in host pixel coordinates and must be moved into the target's own
            // space before hit testing, or children would be tested against the wrong positions.
            PolyPolygonF maskSelectionTargetCoords = PolyPolygonF.Transform(maskPix, outerInv);
            return SelectInPolygonDirect(selectionTarget, maskSelectionTargetCoords, selectionHandler, mode, prex);
        }

        /// <summary>
        /// Markiert alle Einzelobjekte in der übergebenen Maske und dessen Selektionsbehandlung.
        /// Das Invalidieren der entsprechenden Bereiche wird veranlasst.
        /// </summary>
        /// <param name="selectionTarget"> WindowlessComponent Container, der selektiert werden soll</param>
        /// <param name="maskSelectionTargetCoords"> PolyPolygonF in Pixelkoordinaten des Target-Containers. </param>
        /// <param name="selectionHandler"> Selektionsbehandlung für die übergebene Maske. </param>
        /// <param name="mode"> Selektionsmodus</param>
        /// <param name="prex"> ProgressReporter </param>
        /// <returns> Anzahl der tatsächlich markierten Elemente. </returns>
        public static int SelectInPolygonDirect(WindowlessContainer selectionTarget, PolyPolygonF maskSelectionTargetCoords, WindowlessComponent.GetInPolygonHandler selectionHandler, SelectionModes mode, IProgressReporterEx prex)
        {
            // Wenn SelectInPolygonDirect aufgerufen wird, muss ein unsichtbarer Container genauso behandelt werden, wie ein unsichtbares Element auch.
            if (selectionTarget.IsNullOrDeleted() || selectionTarget.Visible == false)
            {
                // Returning zero here also skips the deselect step, so a hidden target leaves the
                // existing selection untouched even in replace mode.
                return 0;
            }
            // The host may be absent; every later use of it is guarded, except in the error
            // handler.
            WindowlessHostControl whc = selectionTarget.Control as WindowlessHostControl;
            int selectedCount = 0;
            try
            {
                ProgressEventArgs pea = new ProgressEventArgs(null, Resources.Markieren);
                if (prex != null)
                {
                    prex.RaiseProgressChanged(pea);
                }
                // Hit testing is counted as the first 30 percent of progress.
                List<WindowlessComponent> childs = selectionTarget.GetChildsIn(selectionHandler, maskSelectionTargetCoords, HitTestAccuracy.Selection);
                pea.Percent = 30;
                if (prex != null)
                {
                    prex.RaiseProgressChanged(pea);
                }
                try
                {
                    if (mode == SelectionModes.ReplaceSelection)
                    {
                        if (whc != null)
                        {
                            // Deselecting happens after the hit test, so the old selection is
                            // still in place while the children are being found.
                            whc.DeselectAll();
                        }
                    }
                    WindowlessComponent affectedComponent = null;
                    for (int i = 0; i < childs.Count; i++)
                    {
                        // The loop fills the remaining 70 percent; with 4 children the values are
                        // 30, 47.5, 65 and 82.5, and the final 100 percent is signalled through
                        // Finished.
                        pea.Percent = 30f + i * 70f / childs.Count;
                        if (prex != null)
                        {
                            prex.RaiseProgressChanged(pea);
                        }
                        affectedComponent = childs[i];
                        // Only direct children are selected and counted; deeper hits returned by
                        // the query are skipped.
                        if (affectedComponent.Parent == selectionTarget)
                        {
                            // The Select call is wrapped in BeginInit and EndInit so each
                            // component handles its own change as one batch.
                            affectedComponent.BeginInit();
                            affectedComponent.Select(true);
                            affectedComponent.EndInit();
                            selectedCount++;
                        }
                    }
                    if (whc != null)
                    {
                        // Raised once for the whole batch and carries the last component visited,
                        // which may be a skipped one, or null when nothing was hit.
                        whc.RaiseSelectionStateChangedEvent(new SelectionStateChangedArgs { AffectedComponent = affectedComponent });
                    }
                }
                finally
                {
                    // Finished is set inside finally so the progress display always closes, even
                    // when selecting throws.
                    pea.Finished = true;
                    if (prex != null)
                    {
                        prex.RaiseProgressChanged(pea);
                    }
                }
                if (whc != null)
                {
                    whc.Invalidate();
                }
            }
            catch (Exception exception)
            {
                TraceHelper.DisplayError(whc.ToIWindow(), exception, null, true, true);
                // On any error the count is reported as zero, even if some components were already
                // selected.
                selectedCount = 0;
            }
            return selectedCount;
        }

        /// <summary>
        /// Erzeugt eine  PolygonF in Hit-Test-Größe, um die Mitte des übergebenen Punktes. Die Größe der Hit-Test-Bounds
        /// ist abhängig von der Property Mouse.Component.HitTest.Correction. Markiert dann alle Komponenten der Presentation.
        /// Das Invalidieren der entsprechenden Bereiche wird veranlasst.
        /// </summary>
        /// <param name="whc"> WindowlessComponent </param>
        /// <param name="pt">Position</param>
        /// <param name="mode">Selektionsmodus</param>
        /// <param name="prex"> Wird diese Schnittstelle angegeben, kann ein ProgressBalken angesteuert werden </param>
        /// <returns> Anzahl der ausgewählten Elemente. </returns>
        public static int SelectAt(WindowlessHostControl whc, PointF pt, SelectionModes mode, IProgressReporterEx prex)
        {
            if (whc == null)
            {
                throw new ArgumentNullException("171702072012");
            }
            // The default point (0,0) counts as empty and is rejected, so the top-left pixel
            // cannot be used as a hit position.
            if (pt.IsEmpty)
            {
                throw new ArgumentNullException("171602072012");
            }
            // let all components know that the mouse is hovering
            MouseEventArgsF e = new MouseEventArgsF(new MouseEventArgs(MouseButtons.Left, 0, (int)pt.X, (int)pt.Y, 0), pt, false, false);
            // A mouse-move message is sent first so components update their hover state before the
            // hit test runs.
            whc.SendMessage(MessageTypes.MouseMove, e, pt);
            WindowlessContainer selectionTarget = whc.SelectionTarget;
            if (selectionTarget == null)
            {
                return 0;
            }
            // transform the coordinates into the selection target
            HitTestArgs hitArgs = new HitTestArgs(pt, HitTestAccuracy.Selection);
            // Converts the host point and the hit tolerance into the selection target's coordinate
            // space.
            hitArgs.Transform(selectionTarget, TransformMethod.Calculate);
            return SelectAtDirect(selectionTarget, hitArgs, mode, prex);
        }

        /// <summary>
        /// Erzeugt eine  PolygonF in Hit-Test-Größe, um die Mitte des übergebenen Punktes. Die Größe der Hit-Test-Bounds
        /// ist abhängig von der Property Mouse.Component.HitTest.Correction. Markiert dann alle Komponenten der Presentation.
        /// Das Invalidieren der entsprechenden Bereiche wird veranlasst.
        /// </summary>
        /// <param name="selectionTarget"> WindowlessComponent Container, der selektiert werden soll</param>
        /// <param name="hitArgs">Position</param>
        /// <param name="mode">Selektionsmodus</param>
        /// <param name="prex"> Wird diese Schnittstelle angegeben, kann ein ProgressBalken angesteuert werden </param>
        /// <returns> Anzahl der ausgewählten Elemente. </returns>
        public static int SelectAtDirect(WindowlessContainer selectionTarget, HitTestArgs hitArgs, SelectionModes mode, IProgressReporterEx prex)
        {
            // Wenn SelectAtDirect aufgerufen wird, muss ein unsichtbarer Container genauso behandelt werden, wie ein unsichtbares Element auch.
            if (selectionTarget.IsNullOrDeleted() || selectionTarget.Visible == false)
            {
                return 0;
            }
            WindowlessHostControl whc = selectionTarget.Control as WindowlessHostControl;
            int selectedCount = 0;
            try
            {
                ProgressEventArgs pea = new ProgressEventArgs(null, Resources.Markieren);
                if (prex != null)
                {
                    prex.RaiseProgressChanged(pea);
                }
                // find all childs at the given hit location
                List<WindowlessComponent> childsAt = selectionTarget.GetChildsAt(hitArgs);
                pea.Percent = 30;
                if (prex != null)
                {
                    prex.RaiseProgressChanged(pea);
                }
                try
                {
                    // if we are in ReplaceSelection-Mode we deselect all at first
                    if (mode == SelectionModes.ReplaceSelection)
                    {
                        if (whc != null)
                        {
                            whc.DeselectAll();
                        }
                    }
                    // select all elements that are hit
                    WindowlessComponent affectedComponent = null;
                    for (int i = 0; i < childsAt.Count; i++)
                    {
                        // Same progress split as the polygon path: 30 percent for the hit query,
                        // 70 percent across the loop.
                        pea.Percent = 30f + i * 70f / childsAt.Count;
                        if (prex != null)
                        {
                            prex.RaiseProgressChanged(pea);
                        }
                        affectedComponent = childsAt[i];
                        // Only direct children of the target are selected; nested hits are
                        // ignored.
                        if (affectedComponent.Parent == selectionTarget)
                        {
                            affectedComponent.BeginInit();
                            affectedComponent.Select(true);
                            affectedComponent.EndInit();
                            selectedCount++;
                        }
                    }
                    if (whc != null)
                    {
                        // Raised once per call with the last hit component, or null when nothing
                        // was hit.
                        whc.RaiseSelectionStateChangedEvent(new SelectionStateChangedArgs { AffectedComponent = affectedComponent });
                    }
                }
                finally
                {
                    pea.Finished = true;
                    if (prex != null)
                    {
                        prex.RaiseProgressChanged(pea);
                    }
                }
                if (whc != null)
                {
                    whc.Invalidate();
                }
            }
            catch (Exception exception)
            {
                // Counts as no selection after any failure, even if some items were already
                // marked.
                TraceHelper.DisplayError(whc.ToIWindow(), exception, null, true, true);
                selectedCount = 0;
            }
            return selectedCount;
        }

        /// <summary>
        /// Liefert die Schlüssel aller markierten Kartenobjekte des übergebenen Layers.
        /// </summary>
        /// <param name="geographicLayer"> Geografischer Layer </param>
        /// <returns> Schlüssel der markierten Kartenobjekte. </returns>
        private static List<object> GetGeographicLayerSelection(GeographicLayer geographicLayer)
        {
            List<object> selection = new List<object>();
            // The cast in foreach assumes every child of a geographic layer is a MapObjectWrapper;
            // any other child type throws.
            foreach (MapObjectWrapper mapObject in geographicLayer.Childs)
            {
                if (mapObject.Selected)
                {
                    selection.Add(mapObject.ElementKey);
                }
            }
            return selection;
        }

        /// <summary>
        /// Ersetzt die Markierung durch alle Einzelobjekte des Zielcontainers, die in der Maske des übergebenen Maskenlieferanten liegen.
        /// </summary>
        /// <param name="target"> Eingefügter Container, in dem markiert werden soll. </param>
        /// <param name="mp"> Maskenlieferant </param>
        public static void SelectFromSource(WindowlessContainer target, IMaskProvider mp)
        {
            if (target.IsNullOrDeleted() || target.Visible == false)
            {
                return;
            }
            IMask mask = null;
            GeographicLayer geographicLayer = mp as GeographicLayer;
            if (geographicLayer != null)
            {
                // A geographic layer builds its mask only from its selected map objects; other
                // providers are given null.
                mask = mp.GetMask(GetGeographicLayerSelection(geographicLayer));
            }
            else
            {
                mask = mp.GetMask((IEnumerable)null);
            }
            // The mask is fetched before this check, so the provider is still queried for a target
            // that is not inserted.
            if (target.Control == null)
            {
                throw new ArgumentException("Muss ein eingefügtes Element sein.", "target");
            }
            // Always replaces the selection and retargets the control, even when the mask turns
            // out empty or infinite.
            target.Control.DeselectAll();
            target.Control.SelectionTarget = target;
            if (mask == null || mask.IsInfinite)
            {
                // A missing or infinite mask leaves the selection empty but still switched to this
                // target, and no change event is raised.
                return;
            }
            List<WindowlessComponent> childs = target.GetChildsIn(mask.Mask, HitTestAccuracy.Selection);
            WindowlessComponent affectedComponent = null;
            foreach (WindowlessComponent child in childs)
            {
                child.BeginInit();
                child.Select(true);
                child.EndInit();
                affectedComponent = child;
            }
            // Raised even when nothing was selected, in which case the affected component is null.
            target.Control.RaiseSelectionStateChangedEvent(new SelectionStateChangedArgs { AffectedComponent = affectedComponent });
        }

        /// <summary>
        /// Selektionsmodi
        /// </summary>
        public enum SelectionModes
        {
            ReplaceSelection = 0,
            AppendSelection = 1,
        }
    }
}
