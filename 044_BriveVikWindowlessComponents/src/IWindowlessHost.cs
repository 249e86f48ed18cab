using System;
using System.Collections;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using System.Xml.Serialization;

namespace BriveVik.WindowlessComponents
{
	/// <summary>
	/// Defines the behaviour of a control hosting windowless components.
	/// </summary>
	public interface IWindowlessHost : IDisposable, ILTContainer, IXmlSerializable, IHasDrawingFactory
	{
		/// <summary>
		/// Gets or sets the measurement target.
		/// </summary>
		/// <value>The measurement target.</value>
		IMeasurementComponent MeasurementTarget
		{
			// Component that measurement input is routed to; may be replaced at run time.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the factory for creating new components.
		/// </summary>
		/// <value>The factory.</value>
		WindowlessComponentFactory Factory
		{
			// New components are created through this factory, so swapping it changes what later
			// creations produce.
			get;
			set;
		}

		/// <summary>
		/// Gets the root.
		/// </summary>
		/// <value>The root.</value>
		WindowlessRoot Root
		{
			// Top of the component tree; every component's Path is built downward from here.
			get;
		}

		/// <summary>
		/// Gets the bounds.
		/// </summary>
		/// <value>The bounds.</value>
		Rectangle Bounds
		{
			get;
			set;
		}

		/// <summary>
		/// Creates this instance of IGraphics.
		/// </summary>
		/// <returns> A new <see cref="IGraphics"/> for creating pens.</returns>
		IGraphics CreateGraphics();

		/// <summary>
		/// Gets the output resolution.
		/// </summary>
		/// <returns></returns>
		SizeF GetOutputResolution();

		/// <summary>
		/// Raised after selection or highlight sets change; the overload with arguments lets
		/// callers say what changed.
		/// </summary>
		event EventHandler SelectionStateChanged;
		void RaiseSelectionStateChangedEvent();
		void RaiseSelectionStateChangedEvent(SelectionStateChangedArgs args);

		/// <summary>
		/// Gets the selected objects.
		/// </summary>
		/// <value>The selected objects.</value>
		SelectedObjectsCollection SelectedObjects
		{
			get;
		}

		/// <summary>
		/// Gets the highlighted objects.
		/// </summary>
		/// <value>The highlighted objects.</value>
		SelectedObjectsCollection HighlightedObjects
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether multi select is allowed.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if allows multi select; otherwise, <c>false</c>.
		/// </value>
		bool AllowMultiHighlight
		{
			get;
		}

		/// <summary>
		/// While true, Select and Highlight act on SelectionTarget rather than on the component
		/// that was hit.
		/// </summary>
		bool LockSelectionTarget
		{
			get;
			set;
		}

		/// <summary>
		/// Container that selection and highlighting are redirected to while LockSelectionTarget is
		/// set.
		/// </summary>
		WindowlessContainer SelectionTarget
		{
			get;
			set;
		}

		/// <summary>
		/// Unselects all components.
		/// </summary>
		void DeselectAll();

		/// <summary>
		/// Selects the specified components.
		/// </summary>
		/// <param name="range">The components to select.</param>
		void SelectRange(WindowlessComponent[] range);

		/// <summary>
		/// Same as the array overload for any sequence of components.
		/// </summary>
		void SelectRange(IEnumerable<WindowlessComponent> range);


		/// <summary>
		/// Marks the layout stale; ShouldPerformLayout reports it and DoPerformLayout carries it
		/// out.
		/// </summary>
		void InvalidateLayout();

		/// <summary>
		/// Returns whether a layout pass actually ran.
		/// </summary>
		bool DoPerformLayout();

		bool ShouldPerformLayout
		{
			get;
		}

		/// <summary>
		/// True during a layout pass, so code triggered by the pass can avoid starting another one.
		/// </summary>
		bool IsPerformingLayout
		{
			get;
		}



		/// <summary>
		/// Gives the host a chance to release temporary objects it no longer needs.
		/// </summary>
		void CheckReleaseTemporaryObjects();

		/// <summary>
		/// Converts a screen point into client coordinates of the hosting window.
		/// </summary>
		System.Drawing.Point PointToClient(System.Drawing.Point p);

		/// <summary>
		/// Converts a client point of the hosting window into screen coordinates.
		/// </summary>
		System.Drawing.Point PointToScreen(System.Drawing.Point p);
	}

}
