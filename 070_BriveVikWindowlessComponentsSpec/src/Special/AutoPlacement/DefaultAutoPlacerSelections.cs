/*
 * Decides which components auto-placement works on. If the container is the control's selection
 * target and something is selected, that selection is used; otherwise all of the container's own
 * items are. There is one overload each for plain containers, geographic layers and layers with
 * virtual children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Common.Collections.GenericBinaryTree;
using BriveVik.Maps.Providers;
using BriveVik.Geometry;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.WindowlessComponents.Special.Special.AutoPlacement
{
	public static class DefaultAutoPlacerSelections
	{
		/// <summary>
		/// Zum zwingenden Einsatz, da manche Programme auf der WindowlessComponents-Ebene nicht verpflichtende Interfaces bereitstellen
		/// </summary>
		public static IEnumerable<WindowlessComponent> GetSelection(WindowlessContainer wc)
		{
			if (wc == null)
			{
				throw new ArgumentNullException();
			}

			if (wc == wc.Control.SelectionTarget && wc.Control.SelectedObjects.Count > 0)
			{
				return wc.Control.SelectedObjects;
			}
			return wc.Childs;
		}

		public static IEnumerable<Predefined.MapObjectWrapper> GetSelection(Predefined.GeographicLayer gl)
		{
			if (gl == null)
			{
				throw new ArgumentNullException();
			}

			if (gl == gl.Control.SelectionTarget && gl.Control.SelectedObjects.Count > 0)
			{
				// The cast to MapObjectWrapper is deferred, so it runs only when the result is
				// enumerated.
				return ((IEnumerable<WindowlessComponent>)gl.Control.SelectedObjects).Cast<Predefined.MapObjectWrapper>();
			}


			// With no selection, one wrapper per element of the logical layer is looked up by the
			// element's key, and the array is built at once.
			Predefined.MapObjectWrapper[] elements = gl.LogicalLayer.Elements.Cast<ILayerElement>().Select(_lel => gl.GetChild(_lel.Key)).ToArray();
			return elements;
		}

		public static IEnumerable<IWindowlessComponent> GetSelection(Predefined.IVirtualChildProvidingLayer vcpl)
		{
			// Throws ArgumentNullException both for null and for a provider that is not a
			// WindowlessContainer.
			WindowlessContainer wc = vcpl as WindowlessContainer;
			if (wc == null)
			{
				throw new ArgumentNullException();
			}

			if (wc == wc.Control.SelectionTarget && wc.Control.SelectedObjects.Count > 0)
			{
				return wc.Control.SelectedObjects;
			}


			Predefined.IVirtualChild[] elements = vcpl.EnumerateVChilds().ToArray();
			return elements;
		}
	}
}
