/*
 * Declares the contract of an interactive host for windowless components. It combines hosting,
 * container, XML serialization, service lookup, drawing factory and property-change notification.
 * Its members fall into groups: component actions that are opened and then ended or cancelled,
 * dirty marking and invalidation by area, and drawing of content, selections and highlights.
 * Others track the active, captured and drag-drop target components, dispatch messages through a
 * handler list, and start drag-and-drop.
 */
using System;

using System.Collections.Generic;

using System.Collections;



using System.Xml.Serialization;

using BriveVik.Geometry;

using System.ComponentModel;



using lt= BriveVik;



using lwc= BriveVik.WindowlessComponents;
using BriveVik.Drawing;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.EventHandlers;
using BriveVik.WindowlessComponents.Events;
using WF = System.Windows.Forms;

namespace BriveVik.WindowlessComponents {
	public interface IInteractiveWindowlessHost : IWindowlessHost, IDisposable, ILTContainer, IXmlSerializable, ILTComponent, IServiceProvider, INotifyPropertyChanging, INotifyPropertyChanged, IHasDrawingFactory {

		event EventHandler StructureChanged;

		event LTComponentChangedEventHandler ComponentChanged;

		event ComponentActionEventHandler ComponentActionStarted;

		/// <summary>
		/// Takes a description for the action; EndComponentAction and CancelComponentAction are the
		/// two parameterless ways to close it.
		/// </summary>
		void BeginComponentAction(string description);

		void CancelComponentAction();
		void EndComponentAction();

		WindowlessZoomableContainer  ZoomTarget{ get; set; }
		WindowlessZoomableContainer DefaultZoomTarget { get;  }

		void SetDirty();

		/// <summary>
		/// The area overloads take a ParallelogramF, while Invalidate(Rectangle) takes an
		/// axis-aligned Rectangle.
		/// </summary>
		void SetDirty( ParallelogramF par );

		void InvalidateExtra( ParallelogramF par );

		void Invalidate();
		void Invalidate( Rectangle rect );

		void Draw( PaintArgs e );

		bool DrawSelection { get; set; }
		/// <summary>
		/// Zeichne die Selection.
		/// PErformancehinweis: Beim HG wird ggf. ein neue Transformmatrix erstellt, die sehr teuer ist.
		/// D.h., daß ein Loop um diese Funktion herum und bestehender Transform ein Brüller ist...
		/// </summary>
		void DrawSelections(PaintArgs e );
		bool DrawHighlight { get; set; }
		void DrawHighlights(PaintArgs e );
		event PaintEventHandlerF CustomPaint;

		bool EnablePaint {
			get;
			set;
		}


		void Refresh();

		void Refresh( bool sofort );

		Pen HighlightPen { get; set; }

		void ResetHighlighting();
		WindowlessComponent ActiveComponent { get; set; }

		WindowlessComponent CapturedComponent {
			get;
			set;
		}

		WindowlessComponent CurrentDragDropTarget {
			get;
			set;
		}

		/// <summary>
		/// Returns void, so any result has to come back through e.
		/// </summary>
		void GetAt( WindowlessContainer container, GetAtEventArgs e );

		/// <summary>
		/// Exposed as a mutable List, so callers can add or remove handlers directly.
		/// </summary>
		List<lwc.ProcessMessageHandler> MessageHandlers { get; }
		void SendMessage( WindowlessComponent target, MessageTypes messageType, WindowlessComponentEventArgs e );
		/// <summary>
		/// Unlike the overload above, this one names no target component and takes a point instead.
		/// </summary>
		void SendMessage( MessageTypes messageType, WindowlessComponentEventArgs e, PointF pt );

		/// <summary>
		/// getOffsetSize supplies a size for each dragged component, and the result reports the
		/// drag-drop effects.
		/// </summary>
		WF.DragDropEffects DoDragDrop(IEnumerable<WindowlessComponent> wcs, Func<WindowlessComponent, SizeF> getOffsetSize );


		bool ShowWorkspace { get; set; }
	}
}
