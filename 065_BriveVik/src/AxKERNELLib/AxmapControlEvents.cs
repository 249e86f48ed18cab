/*
 * Connects the native map control's event interface to .NET events. The multicaster implements
 * KERNELLib.IMapControlEvents. For each callback it packs the arguments into the matching
 * event-argument object and passes it, with the owning AxmapControl as sender, to one of that
 * control's RaiseOnOn methods. The argument classes are plain mutable field holders, one per
 * callback, and the delegates at the end give each event's handlers their signature. Where a
 * callback has a ref parameter (fContinue, lActCommand), that field is read back from the argument
 * object after the raise call, so the value left there becomes the value returned to the caller.
 */
using AxKERNELLib;
using KERNELLib;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Projection;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using BriveVik.Common.Graphics;

#pragma warning disable CS1591

namespace AxKERNELLib
{
	/// <summary>
	/// Event for the OnBeginPaintEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnBeginPaintEvent
	{
		/// <summary>
		/// The fields are public and writable, but OnBeginPaint copies nothing back after raising,
		/// so changes made here are seen only by later handlers of the same object.
		/// </summary>
		public KERNELLib.mapControl mapControl;
		public int hDC;
		public int hDCInfo;
		public bool fPrinting;

		/// <summary>
		/// Each argument is copied into the field of the same name without checks, so a null
		/// mapControl is stored as is.
		/// </summary>
		public IMapControlEvents_OnBeginPaintEvent(KERNELLib.mapControl mapControl, int hDC, int hDCInfo, bool fPrinting)
		{
			this.mapControl = mapControl;
			this.hDC = hDC;
			this.hDCInfo = hDCInfo;
			this.fPrinting = fPrinting;
		}
	}

	/// <summary>
	/// Event for the OnContinuePaintEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnContinuePaintEvent
	{
		public KERNELLib.mapControl mapControl;
		public int hDC;
		public int hDCInfo;
		public bool fPrinting;
		/// <summary>
		/// Starts as the caller's value. OnContinuePaint writes it back into the caller's ref
		/// parameter after the raise, so setting it here is how a handler's answer reaches the
		/// caller.
		/// </summary>
		public bool fContinue;

		public IMapControlEvents_OnContinuePaintEvent(KERNELLib.mapControl mapControl, int hDC, int hDCInfo, bool fPrinting, bool fContinue)
		{
			this.mapControl = mapControl;
			this.hDC = hDC;
			this.hDCInfo = hDCInfo;
			this.fPrinting = fPrinting;
			this.fContinue = fContinue;
		}
	}

	/// <summary>
	/// Event for the OnNextLayerPaintEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnNextLayerPaintEvent
	{
		public KERNELLib.mapControl mapControl;
		public KERNELLib.ILayer layer;
		public int lPriority;
		public int hDC;
		public int hDCInfo;
		public bool fPrinting;
		/// <summary>
		/// Written back to the caller by OnNextLayerPaint in the same way as in the continue-paint
		/// event; the other fields here are input only.
		/// </summary>
		public bool fContinue;

		public IMapControlEvents_OnNextLayerPaintEvent(KERNELLib.mapControl mapControl, KERNELLib.ILayer layer, int lPriority, int hDC, int hDCInfo, bool fPrinting, bool fContinue)
		{
			this.mapControl = mapControl;
			this.layer = layer;
			this.lPriority = lPriority;
			this.hDC = hDC;
			this.hDCInfo = hDCInfo;
			this.fPrinting = fPrinting;
			this.fContinue = fContinue;
		}
	}

	/// <summary>
	/// Event for the OnEndPaintEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnEndPaintEvent
	{
		public KERNELLib.mapControl mapControl;
		public int hDC;
		public int hDCInfo;
		public bool fPrinting;
		/// <summary>
		/// Input only: OnEndPaint reads nothing back from this object after raising.
		/// </summary>
		public bool fAborted;

		public IMapControlEvents_OnEndPaintEvent(KERNELLib.mapControl mapControl, int hDC, int hDCInfo, bool fPrinting, bool fAborted)
		{
			this.mapControl = mapControl;
			this.hDC = hDC;
			this.hDCInfo = hDCInfo;
			this.fPrinting = fPrinting;
			this.fAborted = fAborted;
		}
	}

	/// <summary>
	/// Event for the OnLayerInsertedEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnLayerInsertedEvent
	{
		public KERNELLib.mapControl mapControl;
		public KERNELLib.ILayer layer;

		public IMapControlEvents_OnLayerInsertedEvent(KERNELLib.mapControl mapControl, KERNELLib.ILayer layer)
		{
			this.mapControl = mapControl;
			this.layer = layer;
		}
	}

	/// <summary>
	/// Event for the OnLayerRemovedEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnLayerRemovedEvent
	{
		public KERNELLib.mapControl mapControl;
		public KERNELLib.ILayer layer;

		public IMapControlEvents_OnLayerRemovedEvent(KERNELLib.mapControl mapControl, KERNELLib.ILayer layer)
		{
			this.mapControl = mapControl;
			this.layer = layer;
		}
	}

	/// <summary>
	/// Event for the OnLogicalRectChangedEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnLogicalRectChangedEvent
	{
		public KERNELLib.mapControl mapControl;
		/// <summary>
		/// The four edges are passed through exactly as received, with no ordering or normalising,
		/// so a right smaller than left reaches handlers unchanged.
		/// </summary>
		public int left;
		public int top;
		public int right;
		public int bottom;

		public IMapControlEvents_OnLogicalRectChangedEvent(KERNELLib.mapControl mapControl, int left, int top, int right, int bottom)
		{
			this.mapControl = mapControl;
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}

	/// <summary>
	/// Event for the OnNavigationChangedEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnNavigationChangedEvent
	{
		/// <summary>
		/// Carries only the control; handlers must query it for the new state themselves.
		/// </summary>
		public KERNELLib.mapControl mapControl;

		public IMapControlEvents_OnNavigationChangedEvent(KERNELLib.mapControl mapControl)
		{
			this.mapControl = mapControl;
		}
	}

	/// <summary>
	/// Event for the OnPopupMenuCreatedEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnPopupMenuCreatedEvent
	{
		public KERNELLib.mapControl mapControl;
		public int lMenu;
		/// <summary>
		/// OnPopupMenuCreated copies this value back into the caller's ref parameter after raising;
		/// lMenu is never read back.
		/// </summary>
		public int lActCommand;

		public IMapControlEvents_OnPopupMenuCreatedEvent(KERNELLib.mapControl mapControl, int lMenu, int lActCommand)
		{
			this.mapControl = mapControl;
			this.lMenu = lMenu;
			this.lActCommand = lActCommand;
		}
	}

	/// <summary>
	/// Event for the OnPopupMenuCommandEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnPopupMenuCommandEvent
	{
		public KERNELLib.mapControl mapControl;
		public int lMenu;
		/// <summary>
		/// Both values are input only, because OnPopupMenuCommand has no ref parameter to return
		/// them through.
		/// </summary>
		public int lCommand;

		public IMapControlEvents_OnPopupMenuCommandEvent(KERNELLib.mapControl mapControl, int lMenu, int lCommand)
		{
			this.mapControl = mapControl;
			this.lMenu = lMenu;
			this.lCommand = lCommand;
		}
	}

	/// <summary>
	/// Event for the OnMouseActionEvent, part of the IMapControlEvents interface
	/// </summary>
	public class IMapControlEvents_OnMouseActionEvent
	{
		public KERNELLib.mapControl mapControl;
		public KERNELLib.EMouseAction action;
		public KERNELLib.EPressedButton button;
		public bool fShiftKeyPressed;
		public bool fCtrlKeyPressed;
		public bool fAltKeyPressed;
		/// <summary>
		/// Like the key flags and the coordinates, this is only reported to handlers and is not
		/// copied back.
		/// </summary>
		public bool fBeforeInteractors;
		public int x;
		public int y;
		/// <summary>
		/// The only field OnMouseAction writes back to the caller after raising; changing x, y or
		/// the button here has no effect outside the handlers.
		/// </summary>
		public bool fContinue;

		public IMapControlEvents_OnMouseActionEvent(KERNELLib.mapControl mapControl, KERNELLib.EMouseAction action, KERNELLib.EPressedButton button, bool fShiftKeyPressed, bool fCtrlKeyPressed, bool fAltKeyPressed, bool fBeforeInteractors, int x, int y, bool fContinue)
		{
			this.mapControl = mapControl;
			this.action = action;
			this.button = button;
			this.fShiftKeyPressed = fShiftKeyPressed;
			this.fCtrlKeyPressed = fCtrlKeyPressed;
			this.fAltKeyPressed = fAltKeyPressed;
			this.fBeforeInteractors = fBeforeInteractors;
			this.x = x;
			this.y = y;
			this.fContinue = fContinue;
		}
	}

	/// <summary>
	/// Handler for the eventMulticaster that is passed to mapControl
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class AxmapControlEventMulticaster : KERNELLib.IMapControlEvents
	{
		/// <summary>
		/// Used both as the target of every raise call and as the sender argument. It is set once
		/// in the constructor and never checked, so a null parent makes every callback throw
		/// NullReferenceException.
		/// </summary>
		private AxmapControl parent;

		public AxmapControlEventMulticaster(AxmapControl parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// Has no ref parameters, so the raise is fire-and-forget from the caller's point of view.
		/// </summary>
		public virtual void OnBeginPaint(KERNELLib.mapControl mapControl, int hDC, int hDCInfo, bool fPrinting)
		{
			IMapControlEvents_OnBeginPaintEvent tmp = new IMapControlEvents_OnBeginPaintEvent(mapControl, hDC, hDCInfo, fPrinting);
			this.parent.RaiseOnOnBeginPaint(parent, tmp);
		}

		/// <summary>
		/// The order matters: build the argument object from the incoming value, raise, then copy
		/// the field back. For example, the caller passes true, a handler sets the field to false,
		/// and the ref parameter comes back false. If the raise call throws, the copy-back line is
		/// not reached.
		/// </summary>
		public virtual void OnContinuePaint(KERNELLib.mapControl mapControl, int hDC, int hDCInfo, bool fPrinting, ref bool fContinue)
		{
			IMapControlEvents_OnContinuePaintEvent tmp = new IMapControlEvents_OnContinuePaintEvent(mapControl, hDC, hDCInfo, fPrinting, fContinue);
			this.parent.RaiseOnOnContinuePaint(parent, tmp);
			fContinue = tmp.fContinue;
		}

		/// <summary>
		/// Uses the same build, raise and copy-back order as OnContinuePaint. layer and lPriority
		/// are passed through untouched, and only fContinue is returned.
		/// </summary>
		public virtual void OnNextLayerPaint(KERNELLib.mapControl mapControl, KERNELLib.ILayer layer, int lPriority, int hDC, int hDCInfo, bool fPrinting, ref bool fContinue)
		{
			IMapControlEvents_OnNextLayerPaintEvent tmp = new IMapControlEvents_OnNextLayerPaintEvent(mapControl, layer, lPriority, hDC, hDCInfo, fPrinting, fContinue);
			this.parent.RaiseOnOnNextLayerPaint(parent, tmp);
			fContinue = tmp.fContinue;
		}

		/// <summary>
		/// fAborted is forwarded but has no way back, since this method takes no ref parameter.
		/// </summary>
		public virtual void OnEndPaint(KERNELLib.mapControl mapControl, int hDC, int hDCInfo, bool fPrinting, bool fAborted)
		{
			IMapControlEvents_OnEndPaintEvent tmp = new IMapControlEvents_OnEndPaintEvent(mapControl, hDC, hDCInfo, fPrinting, fAborted);
			this.parent.RaiseOnOnEndPaint(parent, tmp);
		}

		/// <summary>
		/// Shares the same two-argument shape as OnLayerRemoved. Both forward the layer reference
		/// exactly as the caller supplies it.
		/// </summary>
		public virtual void OnLayerInserted(KERNELLib.mapControl mapControl, KERNELLib.ILayer layer)
		{
			IMapControlEvents_OnLayerInsertedEvent tmp = new IMapControlEvents_OnLayerInsertedEvent(mapControl, layer);
			this.parent.RaiseOnOnLayerInserted(parent, tmp);
		}

		public virtual void OnLayerRemoved(KERNELLib.mapControl mapControl, KERNELLib.ILayer layer)
		{
			IMapControlEvents_OnLayerRemovedEvent tmp = new IMapControlEvents_OnLayerRemovedEvent(mapControl, layer);
			this.parent.RaiseOnOnLayerRemoved(parent, tmp);
		}

		/// <summary>
		/// Forwards the four edges without any conversion.
		/// </summary>
		public virtual void OnLogicalRectChanged(KERNELLib.mapControl mapControl, int left, int top, int right, int bottom)
		{
			IMapControlEvents_OnLogicalRectChangedEvent tmp = new IMapControlEvents_OnLogicalRectChangedEvent(mapControl, left, top, right, bottom);
			this.parent.RaiseOnOnLogicalRectChanged(parent, tmp);
		}

		public virtual void OnNavigationChanged(KERNELLib.mapControl mapControl)
		{
			IMapControlEvents_OnNavigationChangedEvent tmp = new IMapControlEvents_OnNavigationChangedEvent(mapControl);
			this.parent.RaiseOnOnNavigationChanged(parent, tmp);
		}

		/// <summary>
		/// lActCommand follows the same build, raise and copy-back pattern. For example, with an
		/// incoming 5, if a handler stores 7 in the field, the caller receives 7.
		/// </summary>
		public virtual void OnPopupMenuCreated(KERNELLib.mapControl mapControl, int lMenu, ref int lActCommand)
		{
			IMapControlEvents_OnPopupMenuCreatedEvent tmp = new IMapControlEvents_OnPopupMenuCreatedEvent(mapControl, lMenu, lActCommand);
			this.parent.RaiseOnOnPopupMenuCreated(parent, tmp);
			lActCommand = tmp.lActCommand;
		}

		/// <summary>
		/// Like OnPopupMenuCreated, it forwards lMenu, but nothing is read back from the argument
		/// object afterwards.
		/// </summary>
		public virtual void OnPopupMenuCommand(KERNELLib.mapControl mapControl, int lMenu, int lCommand)
		{
			IMapControlEvents_OnPopupMenuCommandEvent tmp = new IMapControlEvents_OnPopupMenuCommandEvent(mapControl, lMenu, lCommand);
			this.parent.RaiseOnOnPopupMenuCommand(parent, tmp);
		}

		/// <summary>
		/// All ten callback arguments go into the argument object, but only fContinue is copied
		/// back after the raise. A handler can therefore only influence the caller's continuation
		/// decision, not the reported position or buttons.
		/// </summary>
		public virtual void OnMouseAction(KERNELLib.mapControl mapControl, KERNELLib.EMouseAction action, KERNELLib.EPressedButton button, bool fShiftKeyPressed, bool fCtrlKeyPressed, bool fAltKeyPressed, bool fBeforeInteractors, int x, int y, ref bool fContinue)
		{
			IMapControlEvents_OnMouseActionEvent tmp = new IMapControlEvents_OnMouseActionEvent(mapControl, action, button, fShiftKeyPressed, fCtrlKeyPressed, fAltKeyPressed, fBeforeInteractors, x, y, fContinue);
			this.parent.RaiseOnOnMouseAction(parent, tmp);
			fContinue = tmp.fContinue;
		}
	}

	/// <summary>
	/// Each delegate pairs an object sender with one argument class above. The multicaster always
	/// supplies its parent AxmapControl as the sender.
	/// </summary>
	public delegate void IMapControlEvents_OnBeginPaintEventHandler(object sender, IMapControlEvents_OnBeginPaintEvent e);
	public delegate void IMapControlEvents_OnContinuePaintEventHandler(object sender, IMapControlEvents_OnContinuePaintEvent e);
	public delegate void IMapControlEvents_OnNextLayerPaintEventHandler(object sender, IMapControlEvents_OnNextLayerPaintEvent e);
	public delegate void IMapControlEvents_OnEndPaintEventHandler(object sender, IMapControlEvents_OnEndPaintEvent e);
	public delegate void IMapControlEvents_OnLayerInsertedEventHandler(object sender, IMapControlEvents_OnLayerInsertedEvent e);
	public delegate void IMapControlEvents_OnLayerRemovedEventHandler(object sender, IMapControlEvents_OnLayerRemovedEvent e);
	public delegate void IMapControlEvents_OnLogicalRectChangedEventHandler(object sender, IMapControlEvents_OnLogicalRectChangedEvent e);
	public delegate void IMapControlEvents_OnNavigationChangedEventHandler(object sender, IMapControlEvents_OnNavigationChangedEvent e);
	public delegate void IMapControlEvents_OnPopupMenuCreatedEventHandler(object sender, IMapControlEvents_OnPopupMenuCreatedEvent e);
	public delegate void IMapControlEvents_OnPopupMenuCommandEventHandler(object sender, IMapControlEvents_OnPopupMenuCommandEvent e);
	public delegate void IMapControlEvents_OnMouseActionEventHandler(object sender, IMapControlEvents_OnMouseActionEvent e);
}
