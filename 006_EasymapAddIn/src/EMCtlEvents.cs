/*
 * Republishes the control's DocumentChanged event as a COM event source: the first subscriber
 * hooks a single forwarding handler onto the control, removing the last subscriber unhooks it, and
 * the forwarder re-raises the event with this object as the sender.
 */
using System;
using BriveVik.Common.Logging;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common;

namespace Easymap.AddIn
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComDefaultInterface(typeof(IEMCtlEvents))]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(_IECtlEvents))]
	public sealed class EMCtlEvents : System.Runtime.InteropServices.StandardOleMarshalObject, IEMCtlEvents
	{
		EasymapControl _Control;
		EventHandler DocumentChangedHandler;

		internal EMCtlEvents(EasymapControl control)
		{
			_Control = control;
		}

		public event EventHandler DocumentChanged
		{
			add
			{
				if (DocumentChangedHandler == null)
				{
					_Control.DocumentChanged += new EventHandler(_Control_DocumentChanged);
				}
				DocumentChangedHandler += value;
			}

			remove
			{
				DocumentChangedHandler -= value;

				if (DocumentChangedHandler == null)
				{
					_Control.DocumentChanged -= new EventHandler(_Control_DocumentChanged);
				}
			}
		}

		void _Control_DocumentChanged(object sender, EventArgs e)
		{
			// Any exception thrown by a subscriber is traced here rather than passed back into the
			// control that raised the event.
			try
			{
				if (DocumentChangedHandler != null)
				{
					DocumentChangedHandler(this, e);
				}
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}
	}
}
