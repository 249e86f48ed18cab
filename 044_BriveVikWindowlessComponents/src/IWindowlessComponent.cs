using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using System.Xml.Serialization;

namespace BriveVik.WindowlessComponents
{
		/// <summary>
		/// Interface defining the base component for windowless components.
		/// </summary>
		public interface IWindowlessComponent : ILTComponent, IXmlSerializable
		{
			/// <summary>
			/// Gets the <see cref="IWindowlessHost"/> the component belongs to.
			/// </summary>
			/// <value>The control.</value>
			IWindowlessHost Control { get; }

			/// <summary>
			/// Gets or sets the parent of this <see cref="IWindowlessComponent"/>  instance.
			/// </summary>
			/// <value>The parent.</value>
			IWindowlessContainer Parent { get; set; }

			/// <summary>
			/// Gets the path string of the component. The path string is a list of child indices seperated by '/'.
			/// </summary>
			/// <value>The path.</value>
			string Path { get; }

			/// <summary>
			/// Occurs when [location changed].
			/// </summary>
			event EventHandler LocationChanged;

			/// <summary>
			/// Gets or sets the location.
			/// </summary>
			/// <value>The location.</value>
			ParallelogramF Location { get; set; }

			/// <summary>
			/// Gets or sets the scaled location.
			/// </summary>
			/// <value>The scaled location.</value>
			ParallelogramF ScaledLocation { get; set; }

			/// <summary>
			/// Gets or sets the anchor.
			/// </summary>
			/// <value>The anchor.</value>
			Anchor Anchor { get; set; }

			/// <summary>
			/// Gets the composite transform.
			/// </summary>
			/// <value>The composite transform.</value>
			Matrix CompositeTransform { get; }

			/// <summary>
			/// Gets the inverse composite transform.
			/// </summary>
			/// <value>The inverse composite transform.</value>
			Matrix InverseCompositeTransform { get; }

			/// <summary>
			/// Gets the outer composite transform.
			/// </summary>
			/// <value>The outer composite transform.</value>
			Matrix OuterCompositeTransform { get; }

			/// <summary>
			/// Gets the outer inverse composite transform.
			/// </summary>
			/// <value>The outer inverse composite transform.</value>
			Matrix OuterInverseCompositeTransform { get; }

			/// <summary>
			/// Gets or sets a value indicating whether this <see cref="IWindowlessComponent"/> is visible.
			/// </summary>
			/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
			bool Visible { get; set; }

			/// <summary>
			/// Gets a value indicating whether this component and all parents are visible.
			/// </summary>
			/// <value><c>true</c> if effective visible; otherwise, <c>false</c>.</value>
			bool EffectiveVisible { get; }

			/// <summary>
			/// Gets or sets the border pen.
			/// </summary>
			/// <value>The border.</value>
			Pen Border { get; set; }

			/// <summary>
			/// Gets or sets the fill brush.
			/// </summary>
			/// <value>The fill.</value>
			Brush Fill { get; set; }

			/// <summary>
			/// Gets or sets the shadow pen.
			/// </summary>
			/// <value>The shadow.</value>
			Pen Shadow { get; set; }

			/// <summary>
			/// Gets or sets the comment.
			/// </summary>
			/// <value>The comment.</value>
			string Comment { get; set; }

			/// <summary>
			/// Gets a value indicating whether this component can focus.
			/// </summary>
			/// <value><c>true</c> if this instance can focus; otherwise, <c>false</c>.</value>
			bool CanFocus { get; }

			/// <summary>
			/// Gets a value indicating whether this component can be selected.
			/// </summary>
			/// <value><c>true</c> if this instance can select; otherwise, <c>false</c>.</value>
			bool CanSelect { get; }

			/// <summary>
			/// Gets a value indicating whether this component can be dragged.
			/// </summary>
			/// <value><c>true</c> if this instance can drag; otherwise, <c>false</c>.</value>
			bool CanDrag { get; }

			/// <summary>
			/// Sets the focus to this component. Calls <see cref="IWindowlessHost.SetFocus"/>. See this methods remarks.
			/// </summary>
			void Focus();

			/// <summary>
			/// Gets a value indicating whether this instance has focus.
			/// </summary>
			/// <value><c>true</c> if this instance has focus; otherwise, <c>false</c>.</value>
			bool HasFocus { get; }

			/// <summary>
			/// Draws the component.
			/// </summary>
			/// <param name="e">The painting arguments.</param>
			void Draw(PaintArgs e);

			/// <summary>
			/// Draws the selection of the component. This method is automatically called in <see cref="Draw"/> if the component <see cref="Selected"/>.
			/// </summary>
			/// <param name="e">The painting arguments.</param>
			void DrawSelection(PaintArgs e);

			/// <summary>
			/// Marks the specified area to be needed to be cleared. Only callable from within <see cref="Draw(PaintArgs)"/> and <see cref="DrawSelection(PaintArgs)"/>
			/// </summary>
			/// <param name="p">The Parallelogram of pending invalidated area.</param>
			void Invalidate(ParallelogramF p);

			/// <summary>
			/// Marks the whole component to be needed to be cleared. Only callable from within <see cref="Draw(PaintArgs)"/> and <see cref="DrawSelection(PaintArgs)"/>
			/// </summary>
			void Invalidate();

			/// <summary>
			/// Gets a value indicating whether this component hits the outsite location (e.g. for editing activation range).
			/// </summary>
			/// <value>
			/// 	<c>true</c> if hits outsite location; otherwise, <c>false</c>.
			/// </value>
			bool HitsOutsiteLocation
			{
				// Implementations decide whether a hit outside Location still counts; callers such
				// as editor activation rely on it to widen the clickable range.
				get;
			}

			/// <summary>
			/// Checks a hit test for the component. 
			/// </summary>
			/// <param name="args">The hit test arguments.</param>
			/// <returns>
			/// 	<c>true</c> if [contains] [the specified point]; otherwise, <c>false</c>.
			/// </returns>
			bool HitTest(HitTestArgs args);

			/// <summary>
			/// Gets a value indicating whether this component is selected.
			/// <see cref="LockSelectionTarget"/>
			/// </summary>
			/// <value>	<c>true</c> if selected; otherwise, <c>false</c>.</value>
			bool Selected
			{
				// Read-only here; selection state changes only through Select and UnSelect so the
				// host's SelectedObjects stays in step.
				get;
			}

			/// <summary>
			/// Selects this component or its <see cref="IWindowlessHost.SelectionTarget"/> and adds the component to <see cref="IWindowlessHost.SelectedObjects"/>.
			/// </summary>
			/// <param name="multiselect">If set to <c>true</c> the component is added to <see cref="IWindowlessHost.SelectedObjects"/> collection without deselecting others,
			/// otherwise  <see cref="IWindowlessHost.DeselectAll() "/> is called before.</param>
			/// <returns>False in case of error.</returns>
			bool Select(bool multiselect);

			/// <summary>
			/// UnSelects this component or its <see cref="IWindowlessHost.SelectionTarget"/> and removes the component from <see cref="IWindowlessHost.SelectedObjects"/>.
			/// </summary>
			/// <returns>False in case of error</returns>
			bool UnSelect();

			/// <summary>
			/// Gets a value indicationg whether the selection of this object should be displayed in <see cref="Draw"/>.
			/// </summary>
			/// <value><c>true</c> if hide selection; otherwise, <c>false</c>.</value>
			bool HideSelection
			{
				// When true, Draw skips DrawSelection even while Selected is true.
				get;
			}

			/// <summary>
			/// Gets a value indicating whether this instance is highlighted.
			/// <see cref="LockSelectionTarget"/>
			/// </summary>
			/// <value><c>true</c> if highlighted; otherwise, <c>false</c>.</value>
			bool Highlighted
			{
				// Read-only here; highlight state changes only through Highlight so the host's
				// HighlightedObjects stays in step.
				get;
			}

			/// <summary>
			/// Highlights this instance or its <see cref="IWindowlessContainer.SelectionTarget"/> and adds/removes the component to/from <see cref="IWindowlessHost.HighlightedObjects"/>.
			/// </summary>
			/// <param name="value">if set to <c>true</c> the component is added to <see cref="IWindowlessHost.HighlightedObjects"/> collection, otherwise  it is removed.</param>
			/// <param name="multiselect">If <c>value</c> is <c>false</c> and  <c>multiselect</c>  is <c>false</c> all other components are unhighlighted before.</param>
			void Highlight(bool value, bool multiselect);

			/// <summary>
			/// Gets the size mode of this component. 
			/// </summary>
			/// <value>The size mode.</value>
			BriveVik.Common.Interfaces.ControlBehaviour.SizeMode SizeMode
			{
				// Host editing behaviour reads this to decide how the component may be resized.
				get;
			}

			/// <summary>
			/// Gets the move mode of this component.
			/// </summary>
			/// <value>The move mode.</value>
			BriveVik.Common.Interfaces.ControlBehaviour.MoveMode MoveMode
			{
				// Host editing behaviour reads this to decide how the component may be moved.
				get;
			}
		}
}
