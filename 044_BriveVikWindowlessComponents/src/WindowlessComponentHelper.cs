/*
 * Static helpers that move a component under another container, query the component's custom
 * signature-scaling controller, and derive the factor that converts lengths between two
 * components' coordinate systems. Reparenting removes the component from its old parent, maps the
 * requested root-space location into the new container's coordinates and adds it there. All of
 * this runs inside BeginInit/EndInit and, when the host is interactive, inside a component action.
 */
using System;
using System.ComponentModel;

using BriveVik.Common.ComponentModel;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Logging;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Stellt allgemeine Methoden für die Arbeit mit WindowlessComponent.
    /// </summary>
    public static class WindowlessComponentHelper
    {
        /// <summary>
        /// Verschiebt das gegebene WindowlessComponent in die Hieracrchie eines angegebenen Containers.
        /// </summary>
        /// <param name="newContainer">Container, in den das WindowlessComponent verschoben wird.</param>
        /// <param name="wc">Das zu verschiebende WindowlessComponent.</param>
        /// <param name="parRoot">Position des neuen WindowlessComponent in der Root-Matrix.</param>
        /// <returns></returns>
        static public bool MoveWindowlessComponentToNewParent(WindowlessContainer newContainer, WindowlessComponent wc, ParallelogramF parRoot)
        {
            // False for null arguments or when either the container or the component refuses the
            // insertion; nothing is changed in those cases.
            if (wc == null || newContainer == null)
            {
                return false;
            }

            if (newContainer.CanInsertObject(wc) == false || wc.CanInsertInto(newContainer) == false)
            {
                return false;
            }

            var interactiveHost = newContainer.Control as IInteractiveWindowlessHost;
            // Already a child of this container: succeeds without opening an action or using
            // parRoot.
            if (wc.Parent == newContainer)
            {
                return true;    // alles erledigt
            }

            if (interactiveHost != null)
            {
                interactiveHost.BeginComponentAction("Einfügen");
            }

            // Everything after BeginInit sits in try/finally, so EndInit, Invalidate and closing
            // the host action happen even when removing or adding throws.
            wc.BeginInit();
            try
            {
                // Aus dem bisherigen Container entfernen
                if (wc.Parent != null)
                {
                    wc.Parent.RemoveChild(wc);
                }

                // Converts the root-space target into the container's own coordinates and
                // normalizes it before it is used.
                ParallelogramF parInner = parRoot.Transform(newContainer.InverseCompositeTransform);
                parInner.Normalize();
                // Components without their own control that are not temporary get a Location
                // change raised on the new container, with the old location, or a replacement when
                // it is null, as the old value.
                if (wc.Control == null && !wc.IsTemporaryComponent())
                {
                    var locationOld = wc.Location != null
                        ? wc.Location
                        : GetNullLocationReplacement(parInner, newContainer);
                    LTComponentForeignPropertyChangedEventArgs args = new LTComponentForeignPropertyChangedEventArgs(
                        wc, "Location", locationOld, parInner);
                    newContainer.RaiseChangedExternal(args);
                }
                newContainer.AddChild(wc, parInner);
            }
            finally
            {
                wc.EndInit();
                wc.Invalidate();
                if (interactiveHost != null)
                {
                    interactiveHost.EndComponentAction();
                }
            }

            return true;
        }


        /// <summary>
        /// Replacement old value: the new location shifted by minus one hundredth of the parent
        /// viewport's size, e.g. a 200 by 100 viewport gives a shift of (-2, -1). Without a
        /// viewport the location is returned unchanged, and a null location gives null.
        /// </summary>
        static ParallelogramF GetNullLocationReplacement(ParallelogramF location, WindowlessContainer parent)
        {
            var parentViewport = parent?.Viewport;
            if (parentViewport == null)
            {
                return location;
            }
            if (location != null)
            {
                return location.Translate(
                    -parentViewport.Width / 100,
                    -parentViewport.Height / 100);
            }
            return null;
        }


        static public float GetSignatureScaleAdaption(this WindowlessComponent wc)
        {
            // Without a component or a controller the adaption is neutral, 1.
            if (wc == null)
            {
                return 1;
            }
            if (wc.CustomSignatureScalingController == null)
            {
                return 1;
            }
            return wc.CustomSignatureScalingController.GetSignatureScaleAdaption(wc);
        }


        public static float GetSignatureScaleAdaptionScaledFactor(this WindowlessComponent wc, float faktor,
            bool identityIfMapBound)
        {
            // Returns the given factor unchanged when there is no component or controller.
            if (wc == null)
            {
                return faktor;
            }
            if (wc.CustomSignatureScalingController == null)
            {
                return faktor;
            }
            return wc.CustomSignatureScalingController.GetAdaptedScalingFactor(faktor, identityIfMapBound);
        }



        static float GetScaleByMatrix(Matrix m)
        {
            // Picks a power-of-ten probe length from the larger absolute value of the first two
            // matrix elements, transforms it and divides back. E.g. elements 0.002 and 0: log10 is
            // about -2.7, the floor of 2.7 is 2, so the probe is 100; a log10 above 0 uses a probe
            // of 1.
            float log10 = (float)Math.Log10(Math.Max(Math.Abs(m.Elements[0]), Math.Abs(m.Elements[1])));
            float factor = log10 > 0 ? 1 : (float)Math.Pow(10, Math.Floor(-log10));
            return m.TransformSize(factor) / factor;
        }



        /// <summary>
        /// Calculates the transform factor that is needed to transfer a coordinate
        /// from the coordinates of wcFrom into the coordinates of wcTo.
        /// </summary>
        /// <param name="wcFrom">From</param>
        /// <param name="wcTo">To</param>
        /// <returns>Multiplicatiion factor to transform a length from 
        /// the coordinates of wcFrom to the coordinates of wcTo.</returns>
        public static float GetCoordinateTransformFactor(WindowlessComponent wcFrom,
            WindowlessContainer wcTo)
        {

            // When wcFrom lies below wcTo, the composite transform between them gives the factor
            // directly; otherwise wcFrom's inverse composite is combined with wcTo's composite by
            // prepending, and the reciprocal of that scale is returned.
            if (wcFrom.IsChildOf(wcTo))
            {
                var cm = wcFrom.GetCompositeTransform(wcTo);
                return GetScaleByMatrix(cm);
            }
            else
            {
                var m1 = wcFrom.InverseCompositeTransform;
                var m2 = wcTo.CompositeTransform;
                m1.Multiply(m2, MatrixOrder.Prepend);
                return 1 / GetScaleByMatrix(m1);
            }
        }



    }
}
